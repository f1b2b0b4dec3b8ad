// The player: builds one scene in code (what Unity's scene file would hold), runs its frames and
// takes typed commands from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Program
	{
		/// <summary>
		/// The scene names accepted on the command line, each mapped to its builder.
		/// </summary>
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>
		{
			{ "game", GameScene.Build },
			{ "story-editor", StoryEditorScene.Build },
			{ "card-editor", CardEditorScene.Build },
		};

		/// <summary>
		/// "--prefs FILE" takes the next argument; any other argument becomes the scene, and a
		/// later one replaces an earlier one. A trailing "--prefs" with nothing after it is taken
		/// as the scene name and fails the lookup.
		/// </summary>
		public static int Main( string[] args )
		{
			string prefs = "prefs.txt";
			string scene = null;
			for( int i = 0; i < args.Length; i++ )
			{
				if( args[i] == "--prefs" && i + 1 < args.Length ) prefs = args[++i];
				else scene = args[i];
			}
			if( scene == null || !scenes.ContainsKey( scene ) )
			{
				Console.Error.WriteLine( "usage: Player game|story-editor|card-editor [--prefs FILE]" );
				// Exit code 2 means bad usage; a completed run returns 0.
				return 2;
			}
			Run( scene, prefs, Console.In );
			return 0;
		}

		/// <summary>Builds the scene, runs its first frame, then one command a line; quits when the input ends.</summary>
		public static void Run( string scene, string prefsFile, TextReader input )
		{
			// The loop is reset and the prefs file chosen before any scene code runs.
			EngineLoop.Reset();
			PlayerPrefs.FilePath = prefsFile;
			GameObject root = new GameObject( "Scene" );
			// The root stays inactive while the builder adds everything, then is switched on at
			// once.
			root.SetActive( false );
			Scene.root = root.transform;
			scenes[scene]();
			root.SetActive( true );
			// One frame runs before the first command is read.
			EngineLoop.Frame();
			string line;
			while( ( line = input.ReadLine() ) != null )
			{
				int hash = line.IndexOf( '#' );
				// A '#' starts a comment only at the start of a line or after a space, and only
				// the first '#' is checked. "click Story1 # go" becomes "click Story1", while
				// "click Card#2" keeps its suffix for Find.
				string command = ( hash == 0 || hash > 0 && line[hash - 1] == ' ' ? line.Substring( 0, hash ) : line ).Trim();
				// Blank and comment-only lines run no command and no frame.
				if( command.Length > 0 )
				{
					Execute( command );
				}
			}
			Application.Quit();
		}

		/// <summary>
		/// Runs one command, then at least one frame. A failing command is logged rather than
		/// thrown, so its frames still run and the next line is still read.
		/// </summary>
		static void Execute( string command )
		{
			string[] words = command.Split( ' ' );
			// rest is everything after the second word: "type CharacterName Old Tom" gives "Old
			// Tom". With two words or fewer it is empty.
			string rest = words.Length > 2 ? command.Substring( words[0].Length + words[1].Length + 2 ) : string.Empty;
			int frames = 1;
			try
			{
				switch( words[0] )
				{
					case "show":
						Show();
						break;
					case "click":
						Button button = Find<Button>( words[1] );
						// The button and each of its ancestors are checked; a non-interactable
						// button or any zero x scale refuses the press.
						for( Transform t = button.transform; t != null; t = t.parent )
						{
							if( !button.interactable || t.localScale.x == 0 ) throw new InvalidOperationException( words[1] + " can't be pressed" );
						}
						button.onClick.Invoke();
						break;
					case "select":
						// "select PanelDropdown 1" sets value 1.
						Find<Dropdown>( words[1] ).value = int.Parse( rest );
						break;
					case "type":
						InputField field = Find<InputField>( words[1] );
						field.text = rest;
						// Sets the text, then fires onEndEdit with it, as if editing had just
						// finished.
						field.onEndEdit.Invoke( rest );
						break;
					case "toggle":
						// Only the exact word "on" turns the toggle on; anything else turns it
						// off.
						Find<Toggle>( words[1] ).isOn = rest == "on";
						break;
					case "down":
					case "move":
					case "up":
						// down and move press at (x, y); up releases there.
						Input.SetMouse( new Vector3( Number( words[1] ), Number( words[2] ), 0 ), words[0] != "up" );
						break;
					case "wait":
						// Seconds at 60 frames each: "wait 0.5" gives 30 frames, and "wait 0"
						// still gives 1.
						frames = Math.Max( 1, (int) Math.Round( Number( words[1] ) * 60 ) );
						break;
					default:
						Console.WriteLine( "unknown command: " + words[0] );
						break;
				}
			}
			catch( Exception e )
			{
				// An exception thrown through a reflection call is unwrapped so the real one is
				// logged.
				Debug.LogException( e is System.Reflection.TargetInvocationException ? e.InnerException : e );
			}
			for( int i = 0; i < frames; i++ )
			{
				EngineLoop.Frame();
			}
		}

		static float Number( string text )
		{
			// The invariant culture makes "0.5" parse the same under any locale.
			return float.Parse( text, CultureInfo.InvariantCulture );
		}

		/// <summary>NAME, or NAME#k for the k-th (from 1) active object of that name in the order show prints them.</summary>
		static T Find<T>( string name ) where T : Component
		{
			int hash = name.LastIndexOf( '#' );
			// A '#' at position 0 counts as part of the name. "Card#3" gives k = 3 and plain =
			// "Card".
			int k = hash > 0 ? int.Parse( name.Substring( hash + 1 ) ) : 1;
			string plain = hash > 0 ? name.Substring( 0, hash ) : name;
			foreach( GameObject obj in EngineLoop.All( true ) )
			{
				// Only active objects with the name count down. If the k-th one lacks T, the
				// search throws instead of moving on.
				if( obj.name == plain && obj.activeInHierarchy && --k == 0 )
				{
					T found = obj.GetComponent<T>();
					if( found == null ) throw new InvalidOperationException( name + " has no " + typeof( T ).Name );
					return found;
				}
			}
			throw new InvalidOperationException( "no active object " + name );
		}

		/// <summary>Prints each active object, indented under its parent, with what it shows.</summary>
		public static void Show()
		{
			StringBuilder screen = new StringBuilder();
			foreach( GameObject obj in EngineLoop.All( true ) )
			{
				if( !obj.activeInHierarchy ) continue;
				int depth = 0;
				// Two spaces of indent per ancestor, so the root's children are indented once.
				for( Transform t = obj.transform.parent; t != null; t = t.parent ) depth++;
				Transform tr = obj.transform;
				screen.Append( new string( ' ', 2 * depth ) ).Append( obj.name ).Append( ' ' ).Append( tr.position );
				// Scale and angles are printed only when they differ from the defaults.
				if( tr.localScale != Vector3.one ) screen.Append( " scale " + tr.localScale );
				if( tr.eulerAngles != Vector3.zero ) screen.Append( " angles " + tr.eulerAngles );
				foreach( Component c in obj.GetComponents<Component>() ) screen.Append( Describe( c ) );
				screen.Append( '\n' );
			}
			Console.Write( screen.ToString() );
		}

		static string Describe( Component c )
		{
			// Each component adds its own part, so a button prints both its Image and its Button.
			// A Text is marked dark when its red is 0 and it is not fully transparent.
			if( c is Text ) return " Text \"" + ( (Text) c ).text + "\"" + ( ( (Text) c ).color.r == 0 && ( (Text) c ).color.a > 0 ? " (dark)" : "" );
			if( c is Image ) return " Image " + ( ( (Image) c ).sprite == null ? "none" : ( (Image) c ).sprite.name ) + " alpha " + ( (Image) c ).color.a.ToString( "0.##", CultureInfo.InvariantCulture );
			if( c is Button ) return ( (Button) c ).interactable ? " Button" : " Button (disabled)";
			if( c is InputField ) return " InputField \"" + ( (InputField) c ).text + "\"";
			if( c is Toggle ) return " Toggle " + ( ( (Toggle) c ).isOn ? "on" : "off" );
			if( c is Dropdown ) return " Dropdown " + ( (Dropdown) c ).value + " [" + string.Join( " | ", ( (Dropdown) c ).options.ConvertAll( o => o.text ) ) + "]";
			if( c is Animator && ( (Animator) c ).state != null ) return " Animator " + ( (Animator) c ).state;
			if( c is AudioSource && ( (AudioSource) c ).isPlaying ) return " Playing " + ( (AudioSource) c ).playing.name + " volume " + ( (AudioSource) c ).volume.ToString( "0.##", CultureInfo.InvariantCulture );
			if( c is ScrollRect ) return " Scroll " + ( (ScrollRect) c ).verticalNormalizedPosition.ToString( "0.##", CultureInfo.InvariantCulture );
			if( c is SpriteRenderer && ( (SpriteRenderer) c ).sprite != null ) return " Sprite " + ( (SpriteRenderer) c ).sprite.name;
			return string.Empty;
		}
	}
}
