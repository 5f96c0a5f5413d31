/*
 * Holds a four-component float vector with arithmetic, exact equality, linear interpolation and
 * text conversion, laid out like Float3 with public mutable X, Y, Z and W fields. Its swizzle
 * properties reach only X, Y and Z and return Float2 or Float3 values, so W is read and written
 * only through its field. Unlike Float3, it has no length, dot product, normalization or scalar
 * addition. ToString writes four space-separated components with Globals.nfi, and Parse splits on
 * the same separator set as Float3 and needs four numbers.
 */
using System;
using Calbedex.Shared.Geometry2D;

namespace Calbedex.Shared.Geometry3D {


 public struct Float4 {
    
    public float X; 
    public float Y; 
    public float Z; 
    /// <summary>
    /// W takes part in arithmetic, equality, hashing and text conversion but appears in no swizzle.
    /// </summary>
    public float W;

    public Float4( float x, float y, float z, float w ) { X = x; Y = y; Z = z; W = w; }

    public static Float4 Zero { get { return new Float4( 0, 0, 0, 0 ); } }

    /// <summary>
    /// Same layout as Float3.ToString, with W appended as a fourth space-separated number.
    /// </summary>
    public override String ToString() { return X.ToString( Globals.nfi ) + " " + Y.ToString( Globals.nfi ) + " " + Z.ToString( Globals.nfi ) + " " + W.ToString( Globals.nfi ); }
    public String ToString( String format ) { return X.ToString( format, Globals.nfi ) + " " + Y.ToString( format, Globals.nfi ) + " " + Z.ToString( format, Globals.nfi ) + " " + W.ToString( format, Globals.nfi ); }

    /// <summary>
    /// Swizzle setters write only the named components and leave the rest, including W, unchanged;
    /// e.g. setting XZ to (7, 8) on (1, 2, 3, 4) gives (7, 2, 8, 4).
    /// </summary>
    public Float2 XY { get { return new Float2( X, Y ); } set { X = value.X; Y = value.Y; } }
    public Float2 XZ { get { return new Float2( X, Z ); } set { X = value.X; Z = value.Y; } }
    public Float2 YX { get { return new Float2( Y, X ); } set { Y = value.X; X = value.Y; } }
    public Float2 YZ { get { return new Float2( Y, Z ); } set { Y = value.X; Z = value.Y; } }
    public Float2 ZX { get { return new Float2( Z, X ); } set { Z = value.X; X = value.Y; } }
    public Float2 ZY { get { return new Float2( Z, Y ); } set { Z = value.X; Y = value.Y; } }

    public Float2 XX { get { return new Float2( X, X ); } }
    public Float2 YY { get { return new Float2( Y, Y ); } }
    public Float2 ZZ { get { return new Float2( Z, Z ); } }

    /// <summary>
    /// XYZ drops W; the other three-component swizzles reorder or repeat X, Y and Z only.
    /// </summary>
    public Float3 XYZ { get { return new Float3( X, Y, Z ); } }
    public Float3 XZY { get { return new Float3( X, Z, Y ); } }
    public Float3 YZX { get { return new Float3( Y, Z, X ); } }
    public Float3 YXZ { get { return new Float3( Y, X, Z ); } }
    public Float3 ZXY { get { return new Float3( Z, X, Y ); } }
    public Float3 ZYX { get { return new Float3( Z, Y, X ); } }

    public Float3 XXY { get { return new Float3( X, X, Y ); } }
    public Float3 XYX { get { return new Float3( X, Y, X ); } }
    public Float3 YXX { get { return new Float3( Y, X, X ); } }

    public Float3 XXZ { get { return new Float3( X, X, Z ); } }
    public Float3 XZX { get { return new Float3( X, Z, X ); } }
    public Float3 ZXX { get { return new Float3( Z, X, X ); } }

    public Float3 YYX { get { return new Float3( Y, Y, X ); } }
    public Float3 YXY { get { return new Float3( Y, X, Y ); } }
    public Float3 XYY { get { return new Float3( X, Y, Y ); } }

    public Float3 YYZ { get { return new Float3( Y, Y, Z ); } }
    public Float3 YZY { get { return new Float3( Y, Z, Y ); } }
    public Float3 ZYY { get { return new Float3( Z, Y, Y ); } }

    public Float3 ZZX { get { return new Float3( Z, Z, X ); } }
    public Float3 ZXZ { get { return new Float3( Z, X, Z ); } }
    public Float3 XZZ { get { return new Float3( X, Z, Z ); } }

    public Float3 ZZY { get { return new Float3( Z, Z, Y ); } }
    public Float3 ZYZ { get { return new Float3( Z, Y, Z ); } }
    public Float3 YZZ { get { return new Float3( Y, Z, Z ); } }

    public static Float4 operator +( Float4 a, Float4 b ) { return new Float4( a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W ); }
    public static Float4 operator -( Float4 a, Float4 b ) { return new Float4( a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W ); }
    public static Float4 operator -( Float4 a ) { return new Float4( -a.X, -a.Y, -a.Z, -a.W ); }

    /// <summary>
    /// Scaling multiplies all four components including W, e.g. (1, 2, 3, 1) * 2 gives (2, 4, 6,
    /// 2).
    /// </summary>
    public static Float4 operator *( Float4 a, float s ) { return new Float4( a.X * s, a.Y * s, a.Z * s, a.W * s ); }
    public static Float4 operator *( float s, Float4 a ) { return new Float4( a.X * s, a.Y * s, a.Z * s, a.W * s ); }

    /// <summary>
    /// Any argument that is not a Float4, including a boxed Float3 or null, returns false.
    /// </summary>
    public override Boolean Equals( Object o ) { if( !( o is Float4 ) ) return false; return this == ( Float4 ) o; }
    /// <summary>
    /// Exact per-component comparison over all four fields; a NaN in any field makes == false and
    /// != true.
    /// </summary>
    public static Boolean operator ==( Float4 c0, Float4 c1 ) { return ( c0.X == c1.X ) && ( c0.Y == c1.Y ) && ( c0.Z == c1.Z ) && ( c0.W == c1.W ); }
    public static Boolean operator !=( Float4 c0, Float4 c1 ) { return ( c0.X != c1.X ) || ( c0.Y != c1.Y ) || ( c0.Z != c1.Z ) || ( c0.W != c1.W ); }

    /// <summary>
    /// W joins the XOR, and as with Float3 the hash ignores component order.
    /// </summary>
    public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode() ^ W.GetHashCode(); }
    
    /// <summary>Calculates linear interpolation between two vectors at t. When t == 0 the value returned is v1, when t == 1 the value returned is v2.</summary>
    public static Float4 Lerp( Float4 v1, Float4 v2, float t ) { return v1 * ( 1 - t ) + v2 * t; }
    
    /// <summary>
    /// Needs at least four pieces after splitting; a three-number string such as "1 2 3" fails at
    /// ss[3] and ends up as ArgumentException.
    /// </summary>
    public static Float4 Parse( String s ) {
      try {
        // Any exception here, including one from a null s, is swallowed so the method ends in the
        // single ArgumentException below.
        Float4 r; String[] ss = s.Split( separators );
        r.X = float.Parse( ss[0], Globals.nfi );
        r.Y = float.Parse( ss[1], Globals.nfi );
        r.Z = float.Parse( ss[2], Globals.nfi );
        r.W = float.Parse( ss[3], Globals.nfi );
        return r;
      } catch { }
      throw new ArgumentException( "Can not convert '" + s + "' to type Float4" );
    }
    /// <summary>
    /// Each of these characters splits on its own, so consecutive separators create empty pieces
    /// that float.Parse rejects.
    /// </summary>
    static char[] separators = new char[] { ',', '\r', '\t', ' ' };
  }
 // public struct Float4
 


} // namespace Calbedex.Shared.Geometry3D
