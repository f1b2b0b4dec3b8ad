// Stand-in for Unity's engine (UnityEngine): time, mouse input, camera, physics raycasts, PlayerPrefs,
// assets and the rest of the engine services that the scripts call. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>A fixed 1/60 s per frame.</summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time;
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	/// <summary>Mouse button 0 and the pointer, set by the player's pointer commands.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool held, down, up, wasHeld;
		static GameObject hovered, dragged;
		static bool dragging;
		static Vector3 pressPosition;

		internal static void Reset()
		{
			held = down = up = wasHeld = dragging = false;
			hovered = dragged = null;
		}

		/// <summary>The pointer at a screen pixel, with button 0 pressed or not, from the next frame on.</summary>
		public static void SetMouse( Vector3 position, bool pressed )
		{
			mousePosition = position;
			held = pressed;
		}

		public static bool GetMouseButtonDown( int button ) { return button == 0 && down; }
		public static bool GetMouseButtonUp( int button ) { return button == 0 && up; }

		/// <summary>OnMouseEnter/OnMouseOver/OnMouseExit for the object under the pointer, and the drag handlers.</summary>
		internal static void Dispatch()
		{
			down = held && !wasHeld;
			up = !held && wasHeld;
			wasHeld = held;
			Collider hit = Camera.main == null ? null : Physics.Hit( Camera.main.ScreenToWorldPoint( mousePosition ), ~0 );
			GameObject under = hit == null ? null : hit.gameObject;
			if( under != hovered )
			{
				if( hovered != null ) hovered.SendMessage( "OnMouseExit" );
				if( under != null ) under.SendMessage( "OnMouseEnter" );
				hovered = under;
			}
			if( under != null ) under.SendMessage( "OnMouseOver" );
			if( down )
			{
				dragged = under;
				dragging = false;
				pressPosition = mousePosition;
			}
			else if( held && dragged != null && mousePosition != pressPosition )
			{
				PointerEventData data = new PointerEventData();
				if( !dragging )
				{
					dragging = true;
					foreach( IBeginDragHandler handler in dragged.GetComponents<IBeginDragHandler>() ) handler.OnBeginDrag( data );
				}
				foreach( IDragHandler handler in dragged.GetComponents<IDragHandler>() ) handler.OnDrag( data );
			}
			else if( up && dragged != null )
			{
				if( dragging )
				{
					foreach( IEndDragHandler handler in dragged.GetComponents<IEndDragHandler>() ) handler.OnEndDrag( new PointerEventData() );
				}
				dragged = null;
				dragging = false;
			}
		}

		internal static void EndFrame()
		{
			down = up = false;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size;
	}

	public static class Physics
	{
		/// <summary>Hits the active BoxCollider under the point whose layer is in the mask; the nearest to the camera wins.</summary>
		public static bool Raycast( Ray ray, out RaycastHit hit, float maxDistance, int layerMask )
		{
			hit = new RaycastHit();
			hit.collider = Hit( ray.origin, layerMask );
			return hit.collider != null;
		}

		internal static Collider Hit( Vector3 point, int layerMask )
		{
			BoxCollider best = null;
			foreach( GameObject obj in EngineLoop.All( true ) )
			{
				BoxCollider box = obj.GetComponent<BoxCollider>();
				if( box == null || !obj.activeInHierarchy || ( layerMask & ( 1 << obj.layer ) ) == 0 )
				{
					continue;
				}
				Vector3 c = obj.transform.position + box.center;
				if( Mathf.Abs( point.x - c.x ) <= box.size.x / 2 && Mathf.Abs( point.y - c.y ) <= box.size.y / 2 && ( best == null || c.z <= best.transform.position.z + best.center.z ) )
				{
					best = box;
				}
			}
			return best;
		}
	}

	/// <summary>An orthographic camera: orthographicSize world units from the screen's centre to its top.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach( GameObject obj in EngineLoop.All( true ) )
				{
					Camera camera = obj.GetComponent<Camera>();
					if( camera != null && obj.activeInHierarchy )
					{
						return camera;
					}
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint( Vector3 screen )
		{
			float unitsPerPixel = orthographicSize / ( Screen.height / 2f );
			Vector3 p = transform.position;
			return new Vector3( p.x + ( screen.x - Screen.width / 2f ) * unitsPerPixel, p.y + ( screen.y - Screen.height / 2f ) * unitsPerPixel, p.z );
		}

		public Ray ScreenPointToRay( Vector3 screen )
		{
			Ray ray = new Ray();
			ray.origin = ScreenToWorldPoint( screen );
			return ray;
		}
	}

	/// <summary>Keeps its values in a file, so that they last from one run to the next.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		/// <summary>The file that holds the values; null keeps them in memory only.</summary>
		public static string FilePath
		{
			get { return file; }
			set
			{
				file = value;
				values = new Dictionary<string, string>();
				if( file != null && File.Exists( file ) )
				{
					foreach( string line in File.ReadAllLines( file ) )
					{
						int tab = line.IndexOf( '\t' );
						values[line.Substring( 0, tab )] = line.Substring( tab + 1 );
					}
				}
			}
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if( values == null ) FilePath = null;
				return values;
			}
		}

		static void Set( string key, string value )
		{
			Values[key] = value;
			if( file != null )
			{
				List<string> lines = new List<string>();
				foreach( KeyValuePair<string, string> pair in values ) lines.Add( pair.Key + "\t" + pair.Value );
				File.WriteAllLines( file, lines );
			}
		}

		public static bool HasKey( string key ) { return Values.ContainsKey( key ); }
		public static int GetInt( string key, int defaultValue = 0 ) { string v; return Values.TryGetValue( key, out v ) ? int.Parse( v ) : defaultValue; }
		public static void SetInt( string key, int value ) { Set( key, value.ToString() ); }
		public static float GetFloat( string key, float defaultValue = 0f ) { string v; return Values.TryGetValue( key, out v ) ? float.Parse( v, CultureInfo.InvariantCulture ) : defaultValue; }
		public static void SetFloat( string key, float value ) { Set( key, value.ToString( CultureInfo.InvariantCulture ) ); }
		public static string GetString( string key, string defaultValue = "" ) { string v; return Values.TryGetValue( key, out v ) ? v : defaultValue; }
		public static void SetString( string key, string value ) { Set( key, value ); }
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, WindowsEditor, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get
			{
				if( OperatingSystem.IsWindows() ) return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		/// <summary>Sends OnApplicationQuit to the active scripts, as Unity does when a program quits.</summary>
		public static void Quit()
		{
			foreach( GameObject obj in EngineLoop.All( true ) )
			{
				obj.SendMessage( "OnApplicationQuit" );
			}
		}

		/// <summary>Prints the address.</summary>
		public static void OpenURL( string url )
		{
			Console.WriteLine( "OpenURL: " + url );
		}
	}

	/// <summary>Writes to standard error.</summary>
	public static class Debug
	{
		public static void Log( object message ) { Console.Error.WriteLine( message ); }
		public static void LogWarning( object message ) { Console.Error.WriteLine( "Warning: " + message ); }
		public static void LogError( object message ) { Console.Error.WriteLine( "Error: " + message ); }
		public static void LogException( Exception e ) { Console.WriteLine( e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace ); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset( string text ) { this.text = text; }
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D( int width, int height ) { this.width = width; this.height = height; }

		/// <summary>Reads the width and height from a PNG's header.</summary>
		public bool LoadImage( byte[] data )
		{
			if( data.Length < 24 )
			{
				return false;
			}
			width = ( data[16] << 24 ) | ( data[17] << 16 ) | ( data[18] << 8 ) | data[19];
			height = ( data[20] << 24 ) | ( data[21] << 16 ) | ( data[22] << 8 ) | data[23];
			return true;
		}
	}

	/// <summary>Art is blank: a sprite is a name and a size (an unnamed texture's sprite is named by its size, as 40x30).</summary>
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Bounds bounds { get { Bounds b = new Bounds(); b.size = new Vector3( texture.width, texture.height, 0 ); return b; } }

		public static Sprite Create( Texture2D texture, Rect rect, Vector2 pivot )
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.name = texture.name ?? texture.width + "x" + texture.height;
			return sprite;
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public enum TextAnchor { UpperLeft, UpperRight }

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	/// <summary>Nothing is heard: a clip is a name and a length.</summary>
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip( string name, float length ) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public AudioClip playing { get; private set; }

		public void Play() { playing = clip; isPlaying = clip != null; }
		public void PlayOneShot( AudioClip oneShot ) { playing = oneShot; isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>
	/// Plays clips that the scene gives it; each event sends its method to the object's components
	/// when the clip reaches its time.
	/// </summary>
	public class Animator : Behaviour
	{
		class Clip
		{
			public float length;
			public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
		}

		Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
		public string state { get; private set; }
		float stateTime;

		/// <summary>Events are a time followed by a method name, as many as the clip has.</summary>
		public void AddClip( string clipName, float length, params object[] events )
		{
			Clip clip = new Clip();
			clip.length = length;
			for( int i = 0; i + 1 < events.Length; i += 2 )
			{
				clip.events.Add( new KeyValuePair<float, string>( Convert.ToSingle( events[i] ), (string) events[i + 1] ) );
			}
			clips[clipName] = clip;
		}

		public void Play( string stateName )
		{
			state = stateName;
			stateTime = 0;
		}

		void Update()
		{
			Clip clip;
			if( state == null || !clips.TryGetValue( state, out clip ) || stateTime > clip.length )
			{
				return;
			}
			float before = stateTime;
			stateTime += Time.deltaTime;
			foreach( KeyValuePair<float, string> e in clip.events )
			{
				if( e.Key >= before && ( e.Key < stateTime || stateTime > clip.length && e.Key <= clip.length ) )
				{
					gameObject.SendMessage( e.Value );
				}
			}
		}
	}
}
