// Stand-in for the game engine's value types and math helpers (vectors, colours, rects, Mathf, Random, curves).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2( 0, 0 ); } }
		public static Vector2 one { get { return new Vector2( 1, 1 ); } }

		public override string ToString()
		{
			return "(" + x.ToString( "F1" ) + ", " + y.ToString( "F1" ) + ")";
		}
	}

	[Serializable]
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }

		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }

		public static Vector3 Scale( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z );
		}

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static bool operator ==( Vector3 a, Vector3 b ) { return ( a - b ).magnitude < 1e-5f; }
		public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }

		public override bool Equals( object other )
		{
			return other is Vector3 && this == (Vector3)other;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
		}

		public override string ToString()
		{
			return "(" + x.ToString( "F1" ) + ", " + y.ToString( "F1" ) + ", " + z.ToString( "F1" ) + ")";
		}
	}

	[Serializable]
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion( float x, float y, float z, float w )
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion( 0, 0, 0, 1 ); } }
	}

	[Serializable]
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color( float r, float g, float b, float a )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color( 1, 0, 0, 1 ); } }
		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
		public static Color black { get { return new Color( 0, 0, 0, 1 ); } }
		public static Color gray { get { return new Color( 0.5f, 0.5f, 0.5f, 1 ); } }
		public static Color clear { get { return new Color( 0, 0, 0, 0 ); } }

		public static Color Lerp( Color a, Color b, float t )
		{
			t = Mathf.Clamp01( t );
			return new Color( a.r + ( b.r - a.r ) * t, a.g + ( b.g - a.g ) * t, a.b + ( b.b - a.b ) * t, a.a + ( b.a - a.a ) * t );
		}

		/// <summary>
		/// This stub compares each channel exactly, whereas Unity compares the colours with a small
		/// tolerance.
		/// </summary>
		public static bool operator ==( Color x, Color y ) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=( Color x, Color y ) { return !( x == y ); }

		public override bool Equals( object other )
		{
			return other is Color && this == (Color)other;
		}

		public override int GetHashCode()
		{
			return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1;
		}

		public override string ToString()
		{
			return "RGBA(" + r.ToString( "F3" ) + ", " + g.ToString( "F3" ) + ", " + b.ToString( "F3" ) + ", " + a.ToString( "F3" ) + ")";
		}
	}

	[Serializable]
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect( float x, float y, float width, float height )
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds( Vector3 center, Vector3 size )
		{
			this.center = center;
			this.size = size;
		}
	}

	public static class Mathf
	{
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static int Min( int a, int b ) { return Math.Min( a, b ); }
		public static float Clamp( float v, float min, float max ) { return v < min ? min : v > max ? max : v; }
		public static int Clamp( int v, int min, int max ) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01( float v ) { return Clamp( v, 0f, 1f ); }
		public static float Lerp( float a, float b, float t ) { return a + ( b - a ) * Clamp01( t ); }
		public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
		public static int RoundToInt( float f ) { return (int)Math.Round( f, MidpointRounding.ToEven ); }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>Host side: a seed makes runs repeatable.</summary>
		public static int seed
		{
			set { generator = new System.Random( value ); }
		}

		public static int Range( int min, int max )
		{
			return max <= min ? min : generator.Next( min, max );
		}

		public static float Range( float min, float max )
		{
			// The maximum is never returned here because NextDouble stays below 1, whereas Unity's
			// float Range can return it.
			return min + (float)generator.NextDouble() * ( max - min );
		}
	}

	// A curve through keys (time, value), evaluated by straight lines between them.
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		/// <summary>
		/// Unity blends between keys using each key's tangents, so eased curves give values other
		/// than these straight segments.
		/// </summary>
		public float Evaluate( float time )
		{
			if( keys.Length == 0 )
				return 0f;
			if( time <= keys[0].time )
				return keys[0].value;
			for( int i = 1; i < keys.Length; i++ )
			{
				if( time <= keys[i].time )
				{
					float t = ( time - keys[i - 1].time ) / ( keys[i].time - keys[i - 1].time );
					return keys[i - 1].value + ( keys[i].value - keys[i - 1].value ) * t;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
	}

	public enum KeyCode
	{
		Escape
	}

	public enum SystemLanguage
	{
		English
	}

	public enum ThreadPriority
	{
		BelowNormal
	}

	public enum TextureFormat
	{
		ARGB32,
		RGB24
	}

	public enum TextureWrapMode
	{
		Clamp
	}
}
