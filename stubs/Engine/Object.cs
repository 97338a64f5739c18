// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): plain objects driven by EngineHost's simulated frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = string.Empty;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public static implicit operator bool( Object o )
		{
			return !ReferenceEquals( o, null ) && !o.destroyed;
		}

		public static bool operator ==( Object a, Object b )
		{
			bool aNull = !a;
			bool bNull = !b;
			if( aNull || bNull )
				return aNull && bNull;
			return ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b )
		{
			return !( a == b );
		}

		public override bool Equals( object other )
		{
			// By reference, so lists and tables keep destroyed objects apart; a destroyed object equals null.
			return ReferenceEquals( this, other ) || ( other == null && destroyed );
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode( this );
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy( Object obj )
		{
			EngineHost.QueueDestroy( obj );
		}

		public static void DestroyObject( Object obj )
		{
			EngineHost.QueueDestroy( obj );
		}

		public static void DestroyImmediate( Object obj )
		{
			EngineHost.DestroyNow( obj );
		}

		public static void DontDestroyOnLoad( Object target )
		{
			GameObject go = target as GameObject ?? ( target as Component ).gameObject;
			go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object Instantiate( Object original )
		{
			return EngineHost.Clone( original, null );
		}

		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation )
		{
			// The rotation is not used in this stub, whereas Unity applies it to the copy; only
			// the position is passed on.
			return EngineHost.Clone( original, position );
		}

		public static T Instantiate<T>( T original ) where T : Object
		{
			return (T)EngineHost.Clone( original, null );
		}

		public static Object FindObjectOfType( Type type )
		{
			return EngineHost.FindObjectsOfType( type ).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType( typeof( T ) );
		}

		public static Object[] FindObjectsOfType( Type type )
		{
			return EngineHost.FindObjectsOfType( type ).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		internal bool isAsset;
		bool _activeSelf = true;

		public string tag = "Untagged";

		public GameObject() : this( "New Game Object" )
		{
		}

		public GameObject( string name )
		{
			this.name = name;
			isAsset = EngineHost.buildingAsset;
			components.Add( new Transform { gameObject = this } );
			EngineHost.Register( this );
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return !destroyed && _activeSelf && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
		}

		public void SetActive( bool value )
		{
			if( value == _activeSelf )
				return;
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if( wasActive != activeInHierarchy )
				EngineHost.ActivationChanged( this, activeInHierarchy );
		}

		public Component AddComponent( Type type )
		{
			Component c = (Component)Activator.CreateInstance( type );
			c.gameObject = this;
			components.Add( c );
			if( activeInHierarchy )
				EngineHost.Wake( c );
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent( typeof( T ) );
		}

		public Component GetComponent( Type type )
		{
			return components.FirstOrDefault( c => type.IsInstanceOfType( c ) && !c.destroyed );
		}

		public T GetComponent<T>()
		{
			return (T)(object)components.FirstOrDefault( c => c is T && !c.destroyed );
		}

		public Component GetComponent( string type )
		{
			return components.FirstOrDefault( c => c.GetType().Name == type && !c.destroyed );
		}

		public T[] GetComponents<T>()
		{
			return components.Where( c => c is T && !c.destroyed ).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>( false ).FirstOrDefault();
		}

		public Component GetComponentInChildren( Type type )
		{
			return EngineHost.Subtree( this ).Where( g => g.activeInHierarchy ).Select( g => g.GetComponent( type ) ).FirstOrDefault( c => c != null );
		}

		public T[] GetComponentsInChildren<T>( bool includeInactive = false )
		{
			return EngineHost.Subtree( this ).Where( g => includeInactive || g.activeInHierarchy ).SelectMany( g => g.GetComponents<T>() ).ToArray();
		}

		public void SendMessage( string methodName )
		{
			SendMessage( methodName, null, SendMessageOptions.RequireReceiver );
		}

		public void SendMessage( string methodName, object value )
		{
			SendMessage( methodName, value, SendMessageOptions.RequireReceiver );
		}

		public void SendMessage( string methodName, object value, SendMessageOptions options )
		{
			bool received = false;
			foreach( Component c in components.ToArray() )
			{
				if( c is MonoBehaviour && !c.destroyed )
					received |= EngineHost.Invoke( c, methodName, value );
			}
			if( !received && options == SendMessageOptions.RequireReceiver )
				Debug.LogError( "SendMessage " + methodName + " has no receiver!" );
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public static GameObject Find( string name )
		{
			// This stub also matches inactive objects, whereas Unity's GameObject.Find returns
			// only active ones.
			return EngineHost.SceneObjects().FirstOrDefault( g => g.name == name );
		}

		public static GameObject[] FindGameObjectsWithTag( string tag )
		{
			// A tag that is not defined gives an empty array in this stub, whereas Unity throws.
			return EngineHost.SceneObjects().Where( g => g.tag == tag && g.activeInHierarchy ).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Camera camera { get { return gameObject.camera; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponentInChildren( Type type ) { return gameObject.GetComponentInChildren( type ); }
		public T[] GetComponentsInChildren<T>( bool includeInactive = false ) { return gameObject.GetComponentsInChildren<T>( includeInactive ); }
		public void SendMessage( string methodName ) { gameObject.SendMessage( methodName ); }
		public void SendMessage( string methodName, object value ) { gameObject.SendMessage( methodName, value ); }

		// Engine-made components copy their state here when a GameObject is cloned.
		internal virtual void CopyFrom( Component original )
		{
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if( _enabled == value )
					return;
				_enabled = value;
				if( gameObject.activeInHierarchy && awakened )
					EngineHost.Invoke( this, value ? "OnEnable" : "OnDisable", null );
			}
		}

		internal bool awakened;
		internal bool started;

		internal bool enabledSilently
		{
			set { _enabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine( IEnumerator routine )
		{
			return EngineHost.StartCoroutine( this, routine, null );
		}

		public Coroutine StartCoroutine( string methodName )
		{
			return StartCoroutine( methodName, null );
		}

		public Coroutine StartCoroutine( string methodName, object value )
		{
			IEnumerator routine = (IEnumerator)EngineHost.Call( this, methodName, value );
			return EngineHost.StartCoroutine( this, routine, methodName );
		}

		public void StopCoroutine( string methodName )
		{
			EngineHost.StopCoroutines( this, methodName );
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopCoroutines( this, null );
		}

		public void Invoke( string methodName, float time )
		{
			EngineHost.ScheduleInvoke( this, methodName, time );
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 world = position;
				bool wasActive = gameObject.activeInHierarchy;
				if( _parent != null )
					_parent.children.Remove( this );
				_parent = value;
				if( _parent != null )
					_parent.children.Add( this );
				position = world;
				if( wasActive != gameObject.activeInHierarchy )
					EngineHost.ActivationChanged( gameObject, gameObject.activeInHierarchy );
			}
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale( _parent.lossyScale, localScale ); }
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale( _parent.lossyScale, localPosition ); }
			set
			{
				if( _parent == null )
				{
					localPosition = value;
					return;
				}
				Vector3 scale = _parent.lossyScale;
				Vector3 offset = value - _parent.position;
				localPosition = new Vector3( scale.x == 0 ? 0 : offset.x / scale.x, scale.y == 0 ? 0 : offset.y / scale.y, scale.z == 0 ? 0 : offset.z / scale.z );
			}
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild( int index )
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}

		internal override void CopyFrom( Component original )
		{
			Transform t = (Transform)original;
			localPosition = t.localPosition;
			localScale = t.localScale;
		}
	}

	[AttributeUsage( AttributeTargets.Class )]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu( string menuName )
		{
		}
	}

	[AttributeUsage( AttributeTargets.Class )]
	public class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage( AttributeTargets.Field )]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage( AttributeTargets.Field )]
	public class SerializeField : Attribute
	{
	}

	public class ScriptableObject : Object
	{
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
