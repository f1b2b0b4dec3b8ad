using System;
using calvovo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>A script as the game's are: it queues its animations through aBranch.</summary>
	public class Anim : aBranch
	{
		public string log = "";

		/// <summary>Notes the frame number after the letter.</summary>
		public void Note( string what )
		{
			log += what + Math.Round( Time.time * 60 ) + " ";
		}

		/// <summary>As CardScript.Flip2: queues the second half turn while the first one ends.</summary>
		public void Flip2()
		{
			Note( "F" );
			RotateTo( Vector3.zero ).In( 0.11f ).EndWith( Note, "D" );
		}

		/// <summary>As StoryPanel.ShowContinueButton, run as a callback: clears, then queues anew.</summary>
		public void Swap()
		{
			ClearTransitions();
			ScaleTo( Vector3.zero ).In( 0.11f ).EndWith( Note, "S" );
		}
	}

	/// <summary>The animation library, calvovo's serializer and aSpritePack, as the scripts use them.</summary>
	public class LibraryTests
	{
		static Anim Make( Transform parent = null )
		{
			GameObject obj = new GameObject( "anim" );
			obj.transform.SetParent( parent, false );
			return obj.AddComponent<Anim>();
		}

		static void Frames( int count )
		{
			for( int i = 0; i < count; i++ )
			{
				EngineLoop.Frame();
			}
		}

		// A frame is 1/60 s: 0.11 s is over on the 7th frame that counts it; the begin step takes one frame.
		[Theory]
		[InlineData( 0f, 0.11f, 1, "B1 E8 " )]
		[InlineData( 0.11f, 0.11f, 2, "B7 E14 B21 E28 " )]
		[InlineData( 0.11f, 0f, 1, "B7 E7 " )]
		public void DelayTimeAndLoopsTimeTheCallbacks( float delay, float time, int loops, string log )
		{
			EngineLoop.Reset();
			Anim a = Make();
			a.Move( Vector3.right * 10 ).After( delay ).In( time ).Loop( loops ).BeginWith( a.Note, "B" ).EndWith( a.Note, "E" );
			Frames( 40 );
			Assert.Equal( log, a.log );
			Assert.Equal( 10f, a.transform.position.x );
		}

		// After 7 frames of 0.4 s, a quarter of the time is gone.
		[Theory]
		[InlineData( EaseType.Linear, 25f )]
		[InlineData( EaseType.QuadraticOut, 43.75f )]
		[InlineData( EaseType.SinusoidalOut, 38.27f )]
		[InlineData( EaseType.CircularInOut, 6.70f )]
		public void EaseWithPicksTheCurveByName( EaseType ease, float angle )
		{
			EngineLoop.Reset();
			Anim a = Make();
			a.RotateTo( Vector3.forward * 100 ).In( 0.4f ).EaseWith( ease );
			Frames( 7 );
			Assert.Equal( angle, a.transform.localEulerAngles.z, 0.01f );
			Frames( 30 );
			Assert.Equal( 100f, a.transform.localEulerAngles.z );
		}

		[Fact]
		public void AnEndingCallbackQueuesTheNextTurn()
		{
			EngineLoop.Reset();
			Anim a = Make();
			a.RotateTo( Vector3.up * 90 ).In( 0.11f ).EndWith( a.Flip2 );
			// A move alongside keeps its time while the flip queues its second half.
			a.Move( Vector3.right * 10 ).In( 0.21f ).EndWith( a.Note, "M" );
			Frames( 30 );
			Assert.Equal( "F8 M14 D16 ", a.log );
			Assert.Equal( Vector3.zero, a.transform.localEulerAngles );
		}

		[Fact]
		public void ClearTransitionsInACallbackStopsTheRestAndKeepsTheNewOne()
		{
			EngineLoop.Reset();
			Anim a = Make();
			a.Callback( a.Swap ).After( 0.11f );
			a.Move( Vector3.right * 10 ).In( 1f ).EndWith( a.Note, "M" );
			Frames( 80 );
			Assert.Equal( "S15 ", a.log );
			// Stepped on frames 2 to 6 only: cleared on the 7th before its turn.
			Assert.Equal( 10f * 5 / 60, a.transform.position.x, 0.001f );
			Assert.Equal( Vector3.zero, a.transform.localScale );
		}

		[Fact]
		public void ResizeAndWorldRectMoveReachTheirEnds()
		{
			EngineLoop.Reset();
			GameObject parent = new GameObject( "parent" );
			parent.transform.position = Vector3.right * 100;
			Anim a = Make( parent.transform );
			RectTransform rect = (RectTransform) a.transform;
			rect.sizeDelta = new Vector2( 100, 50 );
			a.ResizeTo( new Vector2( 200, 100 ) ).In( 0.4f );
			a.MoveRect( rect, Vector3.right * 10, false ).In( 0.4f );
			Frames( 7 );
			Assert.Equal( 125f, rect.sizeDelta.x, 0.01f );
			Frames( 30 );
			Assert.Equal( new Vector2( 200, 100 ), rect.sizeDelta );
			Assert.Equal( Vector3.right * 10, rect.localPosition );
		}

		// Slip: EaseXWith alone left the y curve null, so the movement threw every frame.
		[Fact]
		public void EaseXWithAloneEasesXAndLeavesYLinear()
		{
			EngineLoop.Reset();
			Anim a = Make();
			Assert.Equal( aBreeze.ofType.Move, a.Move( new Vector3( 100, 100, 0 ) ).In( 0.4f ).EaseXWith( EaseType.QuadraticIn ).Type );
			Frames( 7 );
			Assert.Equal( new Vector3( 6.25f, 25, 0 ), a.transform.position );
		}

		[Theory]
		[InlineData( "7", 1, "7" )]
		[InlineData( "{1,-2,30}", 3, "1,-2,30" )]
		[InlineData( "name:{4,5}", 2, "4,5" )]
		[InlineData( "{1,x", 3, "1,0,0" )]
		[InlineData( "{}", 2, "0,0" )]
		[InlineData( "1,2,3", 2, "1,2" )]
		public void ParseIntArrayFillsMissingAndBadValuesWithZero( string input, int size, string values )
		{
			Assert.Equal( values, string.Join( ",", Parse.IntArray( input, size ) ) );
		}

		[Theory]
		[InlineData( "name:5", 5, 5L )]
		[InlineData( "-3", -3, -3L )]
		[InlineData( "x", 0, 0L )]
		[InlineData( "", 0, 0L )]
		[InlineData( "id:9000000000", 0, 9000000000L )]
		public void ParseIntegerAndLongReadTheValueAfterTheName( string input, int integer, long number )
		{
			Assert.Equal( integer, Parse.Integer( input ) );
			Assert.Equal( number, Parse.Long( input ) );
		}

		[Fact]
		public void SerializedArraysParseBack()
		{
			int[] ints = { 1, -2, 30 };
			Assert.Equal( "{1,-2,30}", Serialize.IntArray( ints ) );
			Assert.Equal( ints, Parse.IntArray( Serialize.IntArray( ints ), 3 ) );
			int[,] grid = { { 1, 2 }, { 3, 4 } };
			Assert.Equal( grid, Parse.IntArray( Serialize.IntArray( grid ), 2, 2 ) );
			bool[] bools = { true, false, true };
			Assert.Equal( bools, Parse.BoolArray( Serialize.BoolArray( bools ), 3 ) );
			Assert.Equal( bools, Parse.BoolArray( Parse.Integer( bools ), 3 ) );
			string[] words = { "a b", "c" };
			Assert.Equal( words, Serialize.GetParts( Serialize.StringArray( words ) ) );
			Assert.Equal( new[] { "" }, Serialize.GetParts( Serialize.StringArray( new string[0] ) ) );
			Assert.Equal( new[] { 1, 2, 0 }, Parse2.IntArray( "{1,2,}" ) );
		}

		// Slip: Awake skipped the start sprite, since SetSprite ignores the index it already has.
		[Theory]
		[InlineData( 1, 1, "b" )]
		[InlineData( 0, 7, "b" )]
		[InlineData( 2, -1, null )]
		public void SpritePackShowsTheStartSpriteWrapsAndClears( int start, int index, string sprite )
		{
			EngineLoop.Reset();
			GameObject obj = new GameObject( "pack" );
			obj.SetActive( false );
			SpriteRenderer painter = obj.AddComponent<SpriteRenderer>();
			aSpritePack pack = obj.AddComponent<aSpritePack>();
			pack.sprites = new Sprite[] { Player.Scene.Sprite( "a" ), Player.Scene.Sprite( "b" ), Player.Scene.Sprite( "c" ) };
			pack.spriteIndex = start;
			obj.SetActive( true );
			pack.SetSprite( index );
			Assert.Equal( sprite, painter.sprite?.name );
		}
	}
}
