// Stand-in for the game engine's player loop: the host side registers scenes and prefabs, loads a scene
// and runs simulated frames; messages, coroutines, invokes, destruction and level loads happen here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 30f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
		static readonly List<InvokeState> invokes = new List<InvokeState>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		internal static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
		internal static readonly List<KeyCode> keysDown = new List<KeyCode>();
		static string pendingLevel;
		static List<GameObject> deferred;

		internal static bool buildingAsset;

		public static bool quitRequested { get; internal set; }
		public static string loadedLevelName { get; private set; }
		public static int frameCount { get; private set; }

		/// <summary>Starts afresh: every object, scene, prefab, timer and key is dropped and PlayerPrefs reloaded from its file.</summary>
		public static void Reset()
		{
			// Objects that scripts make while being torn down go the same way.
			for( int round = 0; round < 10 && objects.Count > 0; round++ )
			{
				foreach( GameObject go in objects.ToList() )
					DestroyNow( go );
			}
			objects.Clear();
			scenes.Clear();
			prefabs.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			queuedKeys.Clear();
			keysDown.Clear();
			pendingLevel = null;
			loadedLevelName = null;
			quitRequested = false;
			frameCount = 0;
			Debug.lines.Clear();
			Time.Reset();
			PlayerPrefs.Reload();
		}

		public static void RegisterScene( string name, Action build )
		{
			scenes[name] = build;
		}

		/// <summary>Builds a prefab (an asset outside the scene: no messages) and registers it for Resources.Load when named.</summary>
		public static GameObject Prefab( string name, Action<GameObject> build )
		{
			bool was = buildingAsset;
			buildingAsset = true;
			GameObject root = new GameObject( name );
			try
			{
				build( root );
			}
			finally
			{
				buildingAsset = was;
			}
			if( name != null )
				prefabs[name] = root;
			return root;
		}

		/// <summary>Loads a registered scene at once, as a level load does at the end of a frame.</summary>
		public static void LoadScene( string name )
		{
			Action build;
			if( !scenes.TryGetValue( name, out build ) )
				throw new ArgumentException( "Scene '" + name + "' is not registered" );
			foreach( GameObject go in objects.Where( g => g.transform.parent == null && !g.keptOnLoad ).ToList() )
				DestroyNow( go );
			loadedLevelName = name;
			Debug.Log( "Loading level " + name );
			deferred = new List<GameObject>();
			List<GameObject> built;
			try
			{
				build();
			}
			finally
			{
				built = deferred;
				deferred = null;
			}
			foreach( GameObject go in built )
			{
				if( go.activeInHierarchy )
					WakeObject( go );
			}
		}

		public static void Frame()
		{
			if( quitRequested )
				return;
			frameCount++;
			keysDown.Clear();
			keysDown.AddRange( queuedKeys );
			queuedKeys.Clear();
			Time.Advance( FrameTime );

			// Unlike Unity, this loop never sends FixedUpdate or OnGUI; scripts get Start, Update,
			// due invokes, coroutine steps and LateUpdate, in that order.
			foreach( Behaviour b in ActiveBehaviours().Where( b => !b.started ) )
			{
				if( b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy || b.started )
					continue;
				b.started = true;
				Invoke( b, "Start", null );
			}
			foreach( Behaviour b in ActiveBehaviours().Where( b => b.started ) )
			{
				if( !b.destroyed && b.enabled && b.gameObject.activeInHierarchy )
					Invoke( b, "Update", null );
			}
			foreach( InvokeState inv in invokes.Where( i => i.at <= Time.time ).ToList() )
			{
				invokes.Remove( inv );
				if( !inv.owner.destroyed )
					Call( inv.owner, inv.method, null );
			}
			foreach( CoroutineState co in coroutines.ToList() )
			{
				if( coroutines.Contains( co ) && co.Ready() )
					Step( co );
			}
			foreach( Behaviour b in ActiveBehaviours().Where( b => b.started ) )
			{
				if( !b.destroyed && b.enabled && b.gameObject.activeInHierarchy )
					Invoke( b, "LateUpdate", null );
			}
			EndOfFrame();
		}

		public static void RunFrames( int count )
		{
			for( int i = 0; i < count && !quitRequested; i++ )
				Frame();
		}

		/// <summary>Runs frames for this many seconds of real (unscaled) time.</summary>
		public static void RunSeconds( float seconds )
		{
			RunFrames( (int)Math.Ceiling( seconds / FrameTime ) );
		}

		/// <summary>Runs frames until the condition holds; false if it didn't within maxFrames.</summary>
		public static bool RunUntil( Func<bool> condition, int maxFrames = 3000 )
		{
			for( int i = 0; i < maxFrames; i++ )
			{
				if( condition() )
					return true;
				if( quitRequested )
					return false;
				Frame();
			}
			return condition();
		}

		/// <summary>A key press that Input reports in the next frame.</summary>
		public static void PressKey( KeyCode key )
		{
			queuedKeys.Add( key );
		}

		/// <summary>Sends OnApplicationPause to every active behaviour, as the platform does on leaving or resuming.</summary>
		public static void Pause( bool pause )
		{
			foreach( Behaviour b in ActiveBehaviours() )
				Invoke( b, "OnApplicationPause", pause );
		}

		public static T Find<T>() where T : Object
		{
			return Object.FindObjectOfType<T>();
		}

		internal static void RequestLevel( string name )
		{
			pendingLevel = name;
		}

		static void EndOfFrame()
		{
			foreach( Object d in destroyQueue.ToList() )
			{
				destroyQueue.Remove( d );
				DestroyNow( d );
			}
			if( pendingLevel != null )
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene( level );
			}
		}

		internal static void Register( GameObject go )
		{
			if( go.isAsset )
				return;
			objects.Add( go );
			if( deferred != null )
				deferred.Add( go );
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where( g => !g.destroyed ).ToList();
		}

		internal static IEnumerable<GameObject> Subtree( GameObject root )
		{
			yield return root;
			foreach( Transform child in root.transform.children.ToList() )
			{
				foreach( GameObject g in Subtree( child.gameObject ) )
					yield return g;
			}
		}

		static List<Behaviour> ActiveBehaviours()
		{
			return objects.Where( g => g.activeInHierarchy ).SelectMany( g => g.components.OfType<Behaviour>() ).Where( b => b.awakened && b.enabled ).ToList();
		}

		internal static IEnumerable<Component> FindObjectsOfType( Type type )
		{
			return objects.Where( g => g.activeInHierarchy ).SelectMany( g => g.components ).Where( c => type.IsInstanceOfType( c ) && !c.destroyed );
		}

		// Awake, then OnEnable when enabled; deferred while a scene or asset is being built.
		internal static void Wake( Component c )
		{
			Behaviour b = c as Behaviour;
			if( b == null || b.awakened || c.gameObject.isAsset || deferred != null )
				return;
			b.awakened = true;
			Invoke( b, "Awake", null );
			if( b.enabled && !b.destroyed && b.gameObject.activeInHierarchy )
				Invoke( b, "OnEnable", null );
		}

		static void WakeObject( GameObject go )
		{
			foreach( Component c in go.components.ToList() )
				Wake( c );
		}

		internal static void ActivationChanged( GameObject go, bool active )
		{
			if( go.isAsset )
				return;
			foreach( GameObject g in Subtree( go ).ToList() )
			{
				if( g != go && !g.activeSelf )
					continue;
				foreach( Behaviour b in g.components.OfType<Behaviour>().ToList() )
				{
					if( active )
					{
						if( !b.awakened )
							Wake( b );
						else if( b.enabled )
							Invoke( b, "OnEnable", null );
					}
					else
					{
						if( b.awakened && b.enabled )
							Invoke( b, "OnDisable", null );
						StopCoroutines( b as MonoBehaviour, null );
					}
				}
			}
		}

		internal static void QueueDestroy( Object obj )
		{
			if( obj )
				destroyQueue.Add( obj );
		}

		internal static void DestroyNow( Object obj )
		{
			if( !obj )
				return;
			GameObject go = obj as GameObject;
			if( go == null )
			{
				DestroyComponent( (Component)obj );
				return;
			}
			foreach( Transform child in go.transform.children.ToList() )
				DestroyNow( child.gameObject );
			foreach( Component c in go.components.ToList() )
				DestroyComponent( c );
			go.destroyed = true;
			if( go.transform.parent != null )
				go.transform.parent.children.Remove( go.transform );
			objects.Remove( go );
		}

		static void DestroyComponent( Component c )
		{
			Behaviour b = c as Behaviour;
			if( b != null && b.awakened && !b.destroyed )
			{
				if( b.enabled && b.gameObject.activeInHierarchy )
					Invoke( b, "OnDisable", null );
				Invoke( b, "OnDestroy", null );
			}
			c.destroyed = true;
			coroutines.RemoveAll( co => co.owner == c );
			invokes.RemoveAll( i => i.owner == c );
			if( !( c is Transform ) )
				c.gameObject.components.Remove( c );
		}

		// Clones a GameObject tree (or the tree of a component) and points references inside the clone at the clone.
		internal static Object Clone( Object original, Vector3? position )
		{
			GameObject source = original as GameObject ?? ( (Component)original ).gameObject;
			var map = new Dictionary<Object, Object>( ReferenceEqualityComparer.Instance );
			List<GameObject> made = new List<GameObject>();
			bool wasAsset = buildingAsset;
			buildingAsset = false;
			List<GameObject> outer = deferred;
			deferred = new List<GameObject>();
			GameObject root;
			try
			{
				root = CloneTree( source, null, map );
				root.name = source.name + "(Clone)";
				foreach( KeyValuePair<Object, Object> pair in map.ToList() )
				{
					Component from = pair.Key as Component;
					if( from == null )
						continue;
					Component to = (Component)pair.Value;
					to.CopyFrom( from );
					if( from is Behaviour )
						( (Behaviour)to ).enabledSilently = ( (Behaviour)from ).enabled;
					if( from is MonoBehaviour )
						CopyFields( from, to, map );
				}
				if( position.HasValue )
					root.transform.position = position.Value;
			}
			finally
			{
				made = deferred;
				deferred = outer;
				buildingAsset = wasAsset;
			}
			if( outer != null )
				outer.AddRange( made );
			else
			{
				foreach( GameObject go in made )
				{
					if( go.activeInHierarchy )
						WakeObject( go );
				}
			}
			return map[original];
		}

		static GameObject CloneTree( GameObject source, Transform parent, Dictionary<Object, Object> map )
		{
			GameObject copy = new GameObject( source.name );
			copy.tag = source.tag;
			if( !source.activeSelf )
				copy.SetActive( false );
			copy.transform.parent = parent;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach( Component c in source.components.Skip( 1 ) )
			{
				Component cc = (Component)Activator.CreateInstance( c.GetType() );
				cc.gameObject = copy;
				copy.components.Add( cc );
				map[c] = cc;
			}
			foreach( Transform child in source.transform.children )
				CloneTree( child.gameObject, copy.transform, map );
			return copy;
		}

		static void CopyFields( object from, object to, Dictionary<Object, Object> map )
		{
			for( Type t = from.GetType(); t != null && t != typeof( MonoBehaviour ); t = t.BaseType )
			{
				foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					if( f.IsInitOnly || f.IsNotSerialized || ( !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null ) )
						continue;
					if( typeof( Delegate ).IsAssignableFrom( f.FieldType ) )
						continue;
					f.SetValue( to, CopyValue( f.GetValue( from ), map ) );
				}
			}
		}

		static object CopyValue( object value, Dictionary<Object, Object> map )
		{
			if( value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum )
				return value;
			Object o = value as Object;
			if( !ReferenceEquals( o, null ) )
			{
				Object mapped;
				return map.TryGetValue( o, out mapped ) ? mapped : o;
			}
			Array array = value as Array;
			if( array != null )
			{
				Array copy = Array.CreateInstance( array.GetType().GetElementType(), array.Length );
				for( int i = 0; i < array.Length; i++ )
					copy.SetValue( CopyValue( array.GetValue( i ), map ), i );
				return copy;
			}
			Type type = value.GetType();
			if( type.IsGenericType && type.GetGenericTypeDefinition() == typeof( List<> ) )
			{
				IList copy = (IList)Activator.CreateInstance( type );
				foreach( object item in (IList)value )
					copy.Add( CopyValue( item, map ) );
				return copy;
			}
			if( type.IsSerializable && !type.IsValueType && type.GetConstructor( Type.EmptyTypes ) != null )
			{
				object copy = Activator.CreateInstance( type );
				// Only public fields of a nested serializable class are copied; Unity's
				// Instantiate also copies its private fields marked SerializeField, which here
				// keep the values the constructor gave them.
				foreach( FieldInfo f in type.GetFields( BindingFlags.Instance | BindingFlags.Public ) )
					f.SetValue( copy, CopyValue( f.GetValue( value ), map ) );
				return copy;
			}
			// Reference types that reach this point are shared with the original, so the clone and
			// the original see the same object; in Unity a field of a type it does not serialize
			// keeps the clone's own initial value instead.
			return value;
		}

		// Finds a method by name on the type or its bases, private ones too; with an argument, the overload that takes it.
		static MethodInfo FindMethod( Type type, string name, object arg )
		{
			string key = type.FullName + ":" + name + ":" + ( arg == null ? "-" : arg.GetType().FullName );
			MethodInfo found;
			if( methodCache.TryGetValue( key, out found ) )
				return found;
			for( Type t = type; t != null && found == null; t = t.BaseType )
			{
				MethodInfo[] candidates = t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ).Where( m => m.Name == name && m.GetParameters().Length <= 1 ).ToArray();
				found = candidates.FirstOrDefault( m => arg != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType( arg ) )
					?? candidates.FirstOrDefault( m => m.GetParameters().Length == 0 )
					?? candidates.FirstOrDefault( m => arg == null );
			}
			methodCache[key] = found;
			return found;
		}

		// Calls a message; a Start or message that returns IEnumerator runs as a coroutine.
		internal static bool Invoke( Component target, string name, object arg )
		{
			MethodInfo m = FindMethod( target.GetType(), name, arg );
			if( m == null )
				return false;
			object result = CallMethod( target, m, arg );
			IEnumerator routine = result as IEnumerator;
			if( routine != null && target is MonoBehaviour )
				StartCoroutine( (MonoBehaviour)target, routine, null );
			return true;
		}

		internal static object Call( Component target, string name, object arg )
		{
			MethodInfo m = FindMethod( target.GetType(), name, arg );
			if( m == null )
				throw new MissingMethodException( target.GetType().Name, name );
			return CallMethod( target, m, arg );
		}

		static object CallMethod( Component target, MethodInfo m, object arg )
		{
			try
			{
				return m.Invoke( target, m.GetParameters().Length == 0 ? null : new object[] { arg } );
			}
			catch( TargetInvocationException e )
			{
				// As in the engine, an exception in a script is logged and the frame goes on.
				Debug.LogException( e.InnerException );
				return null;
			}
		}

		internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator routine, string methodName )
		{
			CoroutineState co = new CoroutineState { owner = owner, methodName = methodName };
			co.stack.Push( routine );
			coroutines.Add( co );
			Step( co );
			return co.handle;
		}

		// Runs a coroutine to its next yield and records what it waits for.
		static void Step( CoroutineState co )
		{
			while( co.stack.Count > 0 )
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch( Exception e )
				{
					coroutines.Remove( co );
					co.handle.done = true;
					Debug.LogException( e );
					return;
				}
				if( !coroutines.Contains( co ) )
					return;
				if( !more )
				{
					co.stack.Pop();
					continue;
				}
				object yielded = top.Current;
				IEnumerator nested = yielded as IEnumerator;
				if( nested != null )
				{
					co.stack.Push( nested );
					continue;
				}
				co.Wait( yielded );
				return;
			}
			coroutines.Remove( co );
			co.handle.done = true;
		}

		internal static void StopCoroutines( MonoBehaviour owner, string methodName )
		{
			if( owner == null )
				return;
			foreach( CoroutineState co in coroutines.Where( c => c.owner == owner && ( methodName == null || c.methodName == methodName ) ).ToList() )
			{
				coroutines.Remove( co );
				co.handle.done = true;
			}
		}

		internal static void ScheduleInvoke( MonoBehaviour owner, string method, float delay )
		{
			invokes.Add( new InvokeState { owner = owner, method = method, at = Time.time + delay } );
		}

		class InvokeState
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
		}

		class CoroutineState
		{
			public MonoBehaviour owner;
			public string methodName;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public readonly Coroutine handle = new Coroutine();
			float resumeAt;
			int resumeFrame;
			Coroutine waitFor;

			public void Wait( object yielded )
			{
				waitFor = yielded as Coroutine;
				WaitForSeconds seconds = yielded as WaitForSeconds;
				resumeAt = seconds != null ? Time.time + seconds.seconds : 0f;
				// WaitForEndOfFrame and any other yielded value resume in the next frame here,
				// whereas Unity resumes WaitForEndOfFrame at the end of the same frame.
				resumeFrame = frameCount + 1;
			}

			public bool Ready()
			{
				if( waitFor != null )
					return waitFor.done;
				return frameCount >= resumeFrame && Time.time >= resumeAt;
			}
		}
	}

	public class YieldInstruction
	{
	}

	public class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds( float seconds )
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}
}
