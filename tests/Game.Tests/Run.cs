using System;
using System.IO;
using Xunit;

// The scripts keep their scene in static fields (the `main` singletons), so tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Game.Tests
{
	/// <summary>Runs a scene through the player as a user would: commands in, screen out.</summary>
	public static class Run
	{
		/// <summary>A fresh PlayerPrefs file, for a first launch.</summary>
		public static string NewPrefs()
		{
			return Path.Combine( Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString( "N" ) + ".txt" );
		}

		/// <summary>Everything the run printed to standard output.</summary>
		public static string Scene( string scene, string commands, string prefs = null )
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut( output );
			try
			{
				Player.Program.Run( scene, prefs ?? NewPrefs(), new StringReader( commands ) );
			}
			finally
			{
				Console.SetOut( console );
			}
			return output.ToString();
		}
	}
}
