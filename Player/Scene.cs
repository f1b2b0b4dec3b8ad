// The player's helpers for building a scene in code: objects, controls with their handlers, blank
// placeholder art and the text files of Assets/.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	public static class Scene
	{
		/// <summary>The scene's root; inactive while the scene is built, so Awake runs once all is wired.</summary>
		public static Transform root;

		public static GameObject Object( string name, Transform parent = null, float x = 0, float y = 0, bool active = true )
		{
			GameObject obj = new GameObject( name );
			obj.transform.SetParent( parent ?? root, false );
			obj.transform.localPosition = new Vector3( x, y, 0 );
			obj.SetActive( active );
			return obj;
		}

		public static T Add<T>( string name, Transform parent = null, float x = 0, float y = 0, bool active = true ) where T : Component, new()
		{
			return Object( name, parent, x, y, active ).AddComponent<T>();
		}

		public static Text Label( string name, Transform parent, string text = "", float x = 0, float y = 0 )
		{
			Text label = Add<Text>( name, parent, x, y );
			label.text = text;
			return label;
		}

		public static Button Button( string name, Transform parent, UnityAction onClick, float x = 0, float y = 0, string label = null )
		{
			Button button = Add<Image>( name, parent, x, y ).gameObject.AddComponent<Button>();
			if( onClick != null ) button.onClick.AddListener( onClick );
			if( label != null ) Label( name + "Label", button.transform, label );
			return button;
		}

		public static Dropdown Dropdown( string name, Transform parent, UnityAction<int> onChange, float x = 0, float y = 0 )
		{
			Dropdown dropdown = Add<Dropdown>( name, parent, x, y );
			if( onChange != null ) dropdown.onValueChanged.AddListener( onChange );
			return dropdown;
		}

		public static InputField Field( string name, Transform parent, UnityAction<string> onEndEdit, float x = 0, float y = 0 )
		{
			InputField field = Add<InputField>( name, parent, x, y );
			if( onEndEdit != null ) field.onEndEdit.AddListener( onEndEdit );
			return field;
		}

		public static Toggle Toggle( string name, Transform parent, UnityAction<bool> onChange, float x = 0, float y = 0 )
		{
			Toggle toggle = Add<Toggle>( name, parent, x, y );
			if( onChange != null ) toggle.onValueChanged.AddListener( onChange );
			return toggle;
		}

		/// <summary>Blank placeholder art: a name and a size.</summary>
		public static Sprite Sprite( string name, int width = 100, int height = 100 )
		{
			Texture2D texture = new Texture2D( width, height );
			texture.name = name;
			return UnityEngine.Sprite.Create( texture, new Rect( 0, 0, width, height ), new Vector2( 0.5f, 0.5f ) );
		}

		public static AudioClip Clip( string name, float length = 0.5f )
		{
			return new AudioClip( name, length );
		}

		/// <summary>The folder Assets/ of the project, found from the working folder or the program's.</summary>
		public static string Assets
		{
			get
			{
				foreach( string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory } )
				{
					for( DirectoryInfo dir = new DirectoryInfo( start ); dir != null; dir = dir.Parent )
					{
						if( Directory.Exists( Path.Combine( dir.FullName, "Assets", "Stories" ) ) ) return Path.Combine( dir.FullName, "Assets" );
					}
				}
				throw new DirectoryNotFoundException( "Assets" );
			}
		}

		/// <summary>A text file of Assets/ as a TextAsset.</summary>
		public static TextAsset Text( string path )
		{
			TextAsset asset = new TextAsset( File.ReadAllText( Path.Combine( Assets, path ) ) );
			asset.name = Path.GetFileNameWithoutExtension( path );
			return asset;
		}
	}
}
