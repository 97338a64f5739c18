// Stand-in for the game engine's assets and built-in components (materials, textures with a real PNG
// encoder, text assets, renderer, animation, camera, particles) and for WWW, a real HTTP call made when it is constructed.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;

		public Material()
		{
		}

		public Material( Material source )
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D( int width, int height )
		{
			Resize( width, height );
		}

		public Texture2D( int width, int height, TextureFormat format, bool mipmap ) : this( width, height )
		{
		}

		public bool Resize( int width, int height )
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			return true;
		}

		// There is no renderer here: the pixels read stay blank.
		public void ReadPixels( Rect source, int destX, int destY )
		{
		}

		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for( int y = height - 1; y >= 0; y-- )
			{
				raw.WriteByte( 0 );
				for( int x = 0; x < width; x++ )
				{
					Color c = pixels[y * width + x];
					raw.WriteByte( (byte)( Mathf.Clamp01( c.r ) * 255 ) );
					raw.WriteByte( (byte)( Mathf.Clamp01( c.g ) * 255 ) );
					raw.WriteByte( (byte)( Mathf.Clamp01( c.b ) * 255 ) );
					raw.WriteByte( (byte)( Mathf.Clamp01( c.a ) * 255 ) );
				}
			}
			MemoryStream zipped = new MemoryStream();
			using( ZLibStream z = new ZLibStream( zipped, CompressionLevel.Optimal, true ) )
				raw.WriteTo( z );
			MemoryStream png = new MemoryStream();
			png.Write( new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8 );
			byte[] header = new byte[13];
			WriteInt( header, 0, width );
			WriteInt( header, 4, height );
			header[8] = 8;
			header[9] = 6;
			WriteChunk( png, "IHDR", header );
			WriteChunk( png, "IDAT", zipped.ToArray() );
			WriteChunk( png, "IEND", new byte[0] );
			return png.ToArray();
		}

		// Reads the size from a PNG's header; the pixels stay blank.
		public bool LoadImage( byte[] data )
		{
			// Only PNG data passes this check; Unity's LoadImage also decodes JPG data, which here
			// gives false and leaves the texture as it was.
			if( data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G' )
				return false;
			Resize( ReadInt( data, 16 ), ReadInt( data, 20 ) );
			return true;
		}

		static void WriteChunk( Stream s, string type, byte[] data )
		{
			byte[] len = new byte[4];
			WriteInt( len, 0, data.Length );
			s.Write( len, 0, 4 );
			byte[] body = Encoding.ASCII.GetBytes( type ).Concat( data ).ToArray();
			s.Write( body, 0, body.Length );
			byte[] crc = new byte[4];
			WriteInt( crc, 0, (int)Crc32( body ) );
			s.Write( crc, 0, 4 );
		}

		static uint Crc32( byte[] data )
		{
			uint crc = 0xFFFFFFFF;
			foreach( byte b in data )
			{
				crc ^= b;
				for( int k = 0; k < 8; k++ )
					crc = ( crc & 1 ) != 0 ? ( crc >> 1 ) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}

		static void WriteInt( byte[] b, int at, int v )
		{
			b[at] = (byte)( v >> 24 );
			b[at + 1] = (byte)( v >> 16 );
			b[at + 2] = (byte)( v >> 8 );
			b[at + 3] = (byte)v;
		}

		static int ReadInt( byte[] b, int at )
		{
			return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		public TextAsset( byte[] bytes )
		{
			_bytes = bytes;
		}

		public byte[] bytes { get { return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString( _bytes ); } }
	}

	public class Renderer : Component
	{
		Material _material;
		bool _instanced;

		public bool enabled = true;

		public Material sharedMaterial
		{
			get { return _material; }
			set
			{
				_material = value;
				_instanced = false;
			}
		}

		// As in the engine, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if( !_instanced )
				{
					_material = _material == null ? new Material() : new Material( _material );
					_instanced = true;
				}
				return _material;
			}
			set
			{
				_material = value;
				_instanced = true;
			}
		}

		public Material[] sharedMaterials
		{
			get { return new[] { sharedMaterial ?? material }; }
			set { sharedMaterial = value.FirstOrDefault(); }
		}

		public Bounds bounds
		{
			// These bounds are just the transform's position and scale; in Unity they come from
			// the rendered mesh, so sizes can differ.
			get { return new Bounds( transform.position, transform.lossyScale ); }
		}

		internal override void CopyFrom( Component original )
		{
			Renderer r = (Renderer)original;
			enabled = r.enabled;
			_material = r._material;
		}
	}

	public class Animation : Behaviour
	{
		public string clip = string.Empty;

		public bool Play()
		{
			return Play( clip );
		}

		public bool Play( string name )
		{
			// Nothing plays: every name gives true, where Unity returns false when the clip cannot
			// be played.
			Debug.Log( "Animation.Play " + gameObject.name + " " + name );
			return true;
		}

		internal override void CopyFrom( Component original )
		{
			clip = ( (Animation)original ).clip;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				Camera[] all = Object.FindObjectsOfType( typeof( Camera ) ).Cast<Camera>().ToArray();
				// With no camera tagged MainCamera this falls back to the first camera found,
				// where Unity returns null.
				return all.FirstOrDefault( c => c.tag == "MainCamera" ) ?? all.FirstOrDefault();
			}
		}

		internal override void CopyFrom( Component original )
		{
			orthographicSize = ( (Camera)original ).orthographicSize;
		}
	}

	public class ParticleSystem : Component
	{
		public int emitted;

		public void Emit( int count )
		{
			// Only the count grows; no particles exist, unlike Unity's Emit.
			emitted += count;
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField( string fieldName, string value )
		{
			fields.Add( new KeyValuePair<string, string>( fieldName, value ) );
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds( 10 ) };

		public readonly string url;
		public ThreadPriority threadPriority;
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; }
		readonly int madeInFrame;

		// The call is made at once, but as in the engine it reads as done from the next frame on.
		public bool isDone { get { return EngineHost.frameCount > madeInFrame; } }

		public WWW( string url ) : this( url, (WWWForm)null )
		{
		}

		// The request is made here; isDone turns true from the next frame on.
		public WWW( string url, WWWForm form )
		{
			this.url = url;
			madeInFrame = EngineHost.frameCount;
			bytes = new byte[0];
			responseHeaders = new Dictionary<string, string>();
			try
			{
				HttpResponseMessage response = form == null
					? client.GetAsync( url ).GetAwaiter().GetResult()
					: client.PostAsync( url, new FormUrlEncodedContent( form.fields ) ).GetAwaiter().GetResult();
				bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				foreach( var h in response.Headers.Concat( response.Content.Headers ) )
					responseHeaders[h.Key.ToUpperInvariant()] = string.Join( ",", h.Value );
				responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
				if( !response.IsSuccessStatusCode )
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch( Exception e )
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public string text { get { return Encoding.UTF8.GetString( bytes ); } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D( 0, 0 );
				return tex.LoadImage( bytes ) ? tex : null;
			}
		}

		public void LoadImageIntoTexture( Texture2D tex )
		{
			tex.LoadImage( bytes );
		}

		public static string EscapeURL( string s )
		{
			return System.Net.WebUtility.UrlEncode( s );
		}

		public void Dispose()
		{
		}
	}
}
