// Stand-in for Unity's engine (UnityEngine): objects, components and transforms. A transform's world
// position and angles are its parents' plus its own; parents' rotation and scale are not applied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>Unity's rule: a destroyed object compares equal to null.</summary>
		public static bool operator ==( Object a, Object b )
		{
			bool aNull = ReferenceEquals( a, null ) || a.destroyed;
			bool bNull = ReferenceEquals( b, null ) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b ) { return !( a == b ); }
		public override bool Equals( object o ) { return ReferenceEquals( this, o ); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Takes effect at the end of the frame once the delay has passed.</summary>
		public static void Destroy( Object obj, float t = 0f )
		{
			if( !ReferenceEquals( obj, null ) )
			{
				EngineLoop.destroyQueue.Add( new KeyValuePair<Object, float>( obj, Time.time + t ) );
			}
		}

		/// <summary>
		/// Clones the whole object tree and points every field that referred to an object inside the
		/// original at its clone, listeners of events included.
		/// </summary>
		public static T Instantiate<T>( T original ) where T : Object
		{
			GameObject source = original is Component ? ( (Component) (Object) original ).gameObject : (GameObject) (Object) original;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = source.CloneTree( null, map );
			foreach( KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>( map ) )
			{
				if( pair.Key is Component && !( pair.Key is Transform ) )
				{
					CopyFields( pair.Key, pair.Value, map );
				}
			}
			copy.WakeTree();
			return (T) map[original];
		}

		static void CopyFields( object from, object to, Dictionary<object, object> map )
		{
			for( Type type = from.GetType(); type != typeof( Component ); type = type.BaseType )
			{
				foreach( FieldInfo field in type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					// Copies every instance field, private ones too. Unity's Instantiate copies
					// only serialized fields and leaves the others at their defaults.
					field.SetValue( to, Remap( field.GetValue( from ), map ) );
				}
			}
		}

		static object Remap( object value, Dictionary<object, object> map )
		{
			object mapped;
			if( value != null && map.TryGetValue( value, out mapped ) )
			{
				return mapped;
			}
			// Only Object arrays are copied and remapped. Lists and other arrays stay shared with
			// the original, whereas Unity copies serialized lists and arrays.
			if( value is Object[] )
			{
				Array array = (Array) ( (Array) value ).Clone();
				for( int i = 0; i < array.Length; i++ )
				{
					array.SetValue( Remap( array.GetValue( i ), map ), i );
				}
				return array;
			}
			if( value is Events.UnityEventBase )
			{
				return ( (Events.UnityEventBase) value ).Clone( d => d.Target != null && map.ContainsKey( d.Target ) ? Delegate.CreateDelegate( d.GetType(), map[d.Target], d.Method ) : d );
			}
			return value;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool active = true;
		public int layer;

		/// <summary>
		/// Unity names a GameObject made with no name "New Game Object".
		/// </summary>
		public GameObject( string name = "GameObject" )
		{
			this.name = name;
			// Every object gets a RectTransform as its transform; in Unity a plain GameObject has
			// a Transform, not a RectTransform.
			components.Add( new RectTransform() );
			components[0].gameObject = this;
			EngineLoop.roots.Add( this );
		}

		public Transform transform { get { return (Transform) components[0]; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
		}

		public void SetActive( bool value )
		{
			active = value;
			// No OnEnable or OnDisable message is sent, as Unity would send when an object is
			// switched on or off.
			WakeTree();
		}

		/// <summary>Runs Awake on each component of the tree that is active in the hierarchy for the first time.</summary>
		internal void WakeTree()
		{
			if( !activeInHierarchy )
			{
				return;
			}
			foreach( Component component in components.ToArray() )
			{
				component.Wake();
			}
			foreach( Transform child in transform.children.ToArray() )
			{
				child.gameObject.WakeTree();
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add( component );
			if( activeInHierarchy )
			{
				component.Wake();
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach( Component component in components )
			{
				if( component is T && !component.destroyed )
				{
					return (T) (object) component;
				}
			}
			return default( T );
		}

		public T[] GetComponents<T>()
		{
			return components.FindAll( c => c is T && !c.destroyed ).ConvertAll( c => (T) (object) c ).ToArray();
		}

		/// <summary>Searches this object, then its children, whether they are active or not.</summary>
		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			for( int i = 0; found == null && i < transform.childCount; i++ )
			{
				found = transform.GetChild( i ).gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		/// <summary>Calls the method of that name on every component that has it.</summary>
		public void SendMessage( string methodName )
		{
			// A method name that no component has is ignored; Unity's SendMessage logs an error
			// for it by default.
			foreach( Component component in components.ToArray() )
			{
				component.Send( methodName );
			}
		}

		internal GameObject CloneTree( Transform parent, Dictionary<object, object> map )
		{
			// The copy keeps the original's name; Unity's Instantiate adds "(Clone)" to it.
			GameObject copy = new GameObject( name );
			copy.active = active;
			copy.layer = layer;
			map[this] = copy;
			RectTransform from = (RectTransform) transform, to = (RectTransform) copy.transform;
			map[from] = to;
			to.SetParent( parent, false );
			to.localPosition = from.localPosition;
			to.localEulerAngles = from.localEulerAngles;
			to.localScale = from.localScale;
			to.sizeDelta = from.sizeDelta;
			foreach( Component component in components )
			{
				if( !( component is Transform ) )
				{
					Component clone = (Component) Activator.CreateInstance( component.GetType() );
					clone.gameObject = copy;
					copy.components.Add( clone );
					map[component] = clone;
				}
			}
			foreach( Transform child in transform.children )
			{
				child.gameObject.CloneTree( to, map );
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		bool awoken, started;
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		/// <summary>Messages are found by name on the component's class, private or public.</summary>
		internal bool Send( string method, params object[] args )
		{
			string key = GetType().FullName + "." + method;
			MethodInfo info;
			if( !messages.TryGetValue( key, out info ) )
			{
				for( Type type = GetType(); info == null && type != null; type = type.BaseType )
				{
					info = type.GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Array.ConvertAll( args, a => a.GetType() ), null );
				}
				messages[key] = info;
			}
			if( info == null || destroyed )
			{
				return false;
			}
			try
			{
				info.Invoke( this, args );
			}
			catch( TargetInvocationException e )
			{
				Debug.LogException( e.InnerException );
			}
			return true;
		}

		internal void Wake()
		{
			if( !awoken )
			{
				awoken = true;
				Send( "Awake" );
			}
		}

		internal void Step()
		{
			if( !started )
			{
				started = true;
				Send( "Start" );
			}
			Send( "Update" );
		}
	}

	/// <summary>
	/// There is no enabled flag, so a Behaviour cannot be switched off on its own and its Update
	/// still runs, unlike in Unity.
	/// </summary>
	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 angles;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild( int index ) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent( Transform newParent, bool worldPositionStays = true )
		{
			Vector3 world = position;
			Vector3 worldAngles = eulerAngles;
			if( parentTransform != null )
			{
				parentTransform.children.Remove( this );
			}
			else
			{
				EngineLoop.roots.Remove( gameObject );
			}
			parentTransform = newParent;
			if( newParent != null )
			{
				newParent.children.Add( this );
			}
			else
			{
				EngineLoop.roots.Add( gameObject );
			}
			if( worldPositionStays )
			{
				position = world;
				eulerAngles = worldAngles;
			}
			gameObject.WakeTree();
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 localEulerAngles
		{
			get { return angles; }
			set { angles = Quaternion.Euler( value ).eulerAngles; }
		}

		public Vector3 eulerAngles
		{
			get { return parentTransform == null ? angles : Quaternion.Euler( parentTransform.eulerAngles + angles ).eulerAngles; }
			set { localEulerAngles = parentTransform == null ? value : value - parentTransform.eulerAngles; }
		}

		public Quaternion localRotation
		{
			get { return Quaternion.Euler( localEulerAngles ); }
			set { localEulerAngles = value.eulerAngles; }
		}

		public Quaternion rotation
		{
			get { return Quaternion.Euler( eulerAngles ); }
			set { eulerAngles = value.eulerAngles; }
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		/// <summary>
		/// Assumes a centred pivot and takes sizeDelta as the whole size; Unity's rect also depends
		/// on the pivot and the anchors.
		/// </summary>
		public Rect rect { get { return new Rect( -sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y ); } }
	}

	/// <summary>
	/// The frame loop, as Unity's: Start before a component's first Update, Update every frame while its
	/// object is active in the hierarchy, mouse messages, then the destroys that are due.
	/// </summary>
	public static class EngineLoop
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

		/// <summary>Forgets the scene, for a new one in the same process.</summary>
		public static void Reset()
		{
			roots.Clear();
			destroyQueue.Clear();
			Time.time = 0;
			Input.Reset();
		}

		/// <summary>Every object, depth first in the order of the tree.</summary>
		public static List<GameObject> All( bool activeOnly )
		{
			List<GameObject> all = new List<GameObject>();
			foreach( GameObject root in roots.ToArray() )
			{
				Collect( root.transform, activeOnly, all );
			}
			return all;
		}

		static void Collect( Transform t, bool activeOnly, List<GameObject> all )
		{
			if( activeOnly && !t.gameObject.activeSelf )
			{
				return;
			}
			all.Add( t.gameObject );
			foreach( Transform child in t.children )
			{
				Collect( child, activeOnly, all );
			}
		}

		public static void Frame()
		{
			Time.time += Time.deltaTime;
			Input.Dispatch();
			foreach( GameObject obj in All( true ) )
			{
				foreach( Component component in obj.components.ToArray() )
				{
					if( obj.activeInHierarchy && !obj.destroyed )
					{
						component.Step();
					}
				}
			}
			// No LateUpdate or FixedUpdate is sent; Unity calls LateUpdate on each script after
			// all Updates of the frame.
			Input.EndFrame();
			foreach( KeyValuePair<Object, float> due in destroyQueue.FindAll( d => d.Value <= Time.time ) )
			{
				destroyQueue.Remove( due );
				Remove( due.Key );
			}
		}

		static void Remove( Object obj )
		{
			Component component = obj as Component;
			if( component != null )
			{
				component.gameObject.components.Remove( component );
				// No OnDestroy message is sent here, unlike Unity.
				component.destroyed = true;
				return;
			}
			GameObject gameObject = (GameObject) obj;
			gameObject.transform.SetParent( null, false );
			roots.Remove( gameObject );
			MarkDestroyed( gameObject.transform );
		}

		static void MarkDestroyed( Transform t )
		{
			t.gameObject.destroyed = true;
			foreach( Component component in t.gameObject.components )
			{
				component.destroyed = true;
			}
			foreach( Transform child in t.children )
			{
				MarkDestroyed( child );
			}
		}
	}
}
