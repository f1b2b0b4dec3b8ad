// Stand-in for Unity's engine (UnityEngine): vectors, colours, rectangles, angles and random numbers,
// with real arithmetic. Only the members that src/ and Player/ call.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2( float x, float y ) { this.x = x; this.y = y; }
		public static Vector2 operator +( Vector2 a, Vector2 b ) { return new Vector2( a.x + b.x, a.y + b.y ); }
		public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }
		public static Vector2 operator *( Vector2 a, float f ) { return new Vector2( a.x * f, a.y * f ); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
		public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
		public override string ToString() { return string.Format( "({0:0.##}, {1:0.##})", x, y ); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
		public Vector3( float x, float y ) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }
		public static Vector3 down { get { return new Vector3( 0, -1, 0 ); } }
		public static Vector3 left { get { return new Vector3( -1, 0, 0 ); } }
		public static Vector3 right { get { return new Vector3( 1, 0, 0 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
		public static Vector3 back { get { return new Vector3( 0, 0, -1 ); } }
		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator *( Vector3 a, float f ) { return new Vector3( a.x * f, a.y * f, a.z * f ); }
		public static bool operator ==( Vector3 a, Vector3 b ) { return ( a - b ).sqrMagnitude < 1e-10f; }
		public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public override bool Equals( object o ) { return o is Vector3 && this == (Vector3) o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return string.Format( "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z ); }
	}

	/// <summary>Holds Euler angles, each kept in [0, 360) as Unity reports them.</summary>
	public struct Quaternion
	{
		/// <summary>
		/// Unlike Unity's Quaternion, which stores x, y, z and w, this keeps only Euler angles and
		/// has no quaternion multiplication.
		/// </summary>
		Vector3 angles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler( Vector3 euler ) { Quaternion q = new Quaternion(); q.eulerAngles = euler; return q; }
		public Vector3 eulerAngles
		{
			get { return angles; }
			// Each angle is wrapped into [0, 360) on its own, so -90 becomes 270. Unity's
			// conversion goes through a real rotation and can return a different but equivalent
			// triple, for example when the X angle is beyond 90.
			set { angles = new Vector3( Mathf.Repeat( value.x, 360 ), Mathf.Repeat( value.y, 360 ), Mathf.Repeat( value.z, 360 ) ); }
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color( float r, float g, float b, float a = 1f ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
		public static Color black { get { return new Color( 0, 0, 0, 1 ); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public static class Mathf
	{
		public const float PI = (float) Math.PI;
		public static float Pow( float f, float p ) { return (float) Math.Pow( f, p ); }
		public static float Sqrt( float f ) { return (float) Math.Sqrt( f ); }
		public static float Sin( float f ) { return (float) Math.Sin( f ); }
		public static float Cos( float f ) { return (float) Math.Cos( f ); }
		public static float Atan( float f ) { return (float) Math.Atan( f ); }
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static float Max( float a, float b ) { return Math.Max( a, b ); }
		public static int Min( int a, int b ) { return Math.Min( a, b ); }
		public static int Clamp( int v, int min, int max ) { return v < min ? min : v > max ? max : v; }
		public static float Clamp( float v, float min, float max ) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01( float v ) { return Clamp( v, 0f, 1f ); }
		public static float Repeat( float t, float length ) { return t - (float) Math.Floor( t / length ) * length; }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		/// <summary>Min inclusive, max exclusive, as in Unity.</summary>
		public static int Range( int min, int max ) { return max <= min ? min : generator.Next( min, max ); }
	}
}
