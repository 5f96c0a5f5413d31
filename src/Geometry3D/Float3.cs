/*
 * Holds a mutable three-component float vector and provides component swizzles, arithmetic
 * operators, length, dot and cross products, normalization, component-wise min and max, a
 * finiteness check, and text conversion. Because it is a struct, swizzle getters and operators
 * build new values, while swizzle setters and the instance Normalize write into the variable they
 * are called on. ToString and Parse both use Globals.nfi as the number format. ToString joins
 * components with single spaces, which is one of the characters Parse splits on.
 */
using System;
using Calbedex.Shared.Geometry2D;

namespace Calbedex.Shared.Geometry3D {

 public struct Float3 {

    /// <summary>
    /// Public mutable fields; a default Float3 has all three at zero, the same value Zero returns.
    /// </summary>
    public float X;
    public float Y;
    public float Z;

    public Float3( float x, float y, float z ) { X = x; Y = y; Z = z; }

    public static Float3 Zero { get { return new Float3( 0, 0, 0 ); } }

    /// <summary>
    /// Components are formatted with Globals.nfi and joined by single spaces; the overload below
    /// applies the same format string to each component in turn.
    /// </summary>
    public override String ToString() { return X.ToString( Globals.nfi ) + " " + Y.ToString( Globals.nfi ) + " " + Z.ToString( Globals.nfi ); }
    public String ToString( String format ) { return X.ToString( format, Globals.nfi ) + " " + Y.ToString( format, Globals.nfi ) + " " + Z.ToString( format, Globals.nfi ); }

    /// <summary>
    /// Two-letter swizzles with distinct letters write value.X to the first named component and
    /// value.Y to the second, so setting YX to (5, 6) makes Y 5 and X 6; on a copy returned from a
    /// property the change is lost.
    /// </summary>
    public Float2 XY { get { return new Float2( X, Y ); } set { X = value.X; Y = value.Y; } }
    public Float2 XZ { get { return new Float2( X, Z ); } set { X = value.X; Z = value.Y; } }
    public Float2 YX { get { return new Float2( Y, X ); } set { Y = value.X; X = value.Y; } }
    public Float2 YZ { get { return new Float2( Y, Z ); } set { Y = value.X; Z = value.Y; } }
    public Float2 ZX { get { return new Float2( Z, X ); } set { Z = value.X; X = value.Y; } }
    public Float2 ZY { get { return new Float2( Z, Y ); } set { Z = value.X; Y = value.Y; } }

    /// <summary>
    /// Swizzles that repeat a component have no setter.
    /// </summary>
    public Float2 XX { get { return new Float2( X, X ); } }
    public Float2 YY { get { return new Float2( Y, Y ); } }
    public Float2 ZZ { get { return new Float2( Z, Z ); } }

    /// <summary>
    /// Three-component swizzles return reordered or repeated copies; XYZ is a plain copy, and none
    /// of them can be assigned to.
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

    public static Float3 operator +( Float3 a, Float3 b ) { return new Float3( a.X + b.X, a.Y + b.Y, a.Z + b.Z ); }
    public static Float3 operator -( Float3 a, Float3 b ) { return new Float3( a.X - b.X, a.Y - b.Y, a.Z - b.Z ); }
    public static Float3 operator -( Float3 a ) { return new Float3( -a.X, -a.Y, -a.Z ); }

    /// <summary>
    /// Scalar addition and subtraction apply s to every component, e.g. (1, 2, 3) + 1 gives (2, 3,
    /// 4).
    /// </summary>
    public static Float3 operator +( Float3 a, float s ) { return new Float3( a.X + s, a.Y + s, a.Z + s ); }
    public static Float3 operator -( Float3 a, float s ) { return new Float3( a.X - s, a.Y - s, a.Z - s ); }

    /// <summary>
    /// Scaling is defined in both operand orders, so 2 * v and v * 2 give the same result.
    /// </summary>
    public static Float3 operator *( Float3 a, float s ) { return new Float3( a.X * s, a.Y * s, a.Z * s ); }
    public static Float3 operator *( float s, Float3 a ) { return new Float3( a.X * s, a.Y * s, a.Z * s ); }

    /// <summary>
    /// Objects of any other type, including null, compare unequal; a boxed Float3 is unboxed and
    /// compared with ==.
    /// </summary>
    public override Boolean Equals( Object o ) { if( !( o is Float3 ) ) return false; return this == ( Float3 )o; }

    /// <summary>
    /// Comparison is exact per component with no tolerance, so a vector with a NaN component is not
    /// equal to itself and != reports it as different.
    /// </summary>
    public static Boolean operator ==( Float3 c0, Float3 c1 ) { return ( c0.X == c1.X ) && ( c0.Y == c1.Y ) && ( c0.Z == c1.Z ); }
    public static Boolean operator !=( Float3 c0, Float3 c1 ) { return ( c0.X != c1.X ) || ( c0.Y != c1.Y ) || ( c0.Z != c1.Z ); }

    /// <summary>
    /// XOR of the component hashes ignores order, so permutations such as (1, 2, 3) and (3, 2, 1)
    /// get the same hash code while == still tells them apart.
    /// </summary>
    public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode(); }

    /// <summary>
    /// LengthSq skips the square root; Length takes the root in double precision and narrows back
    /// to float, e.g. (3, 4, 0) gives 5.
    /// </summary>
    public float LengthSq() { return X * X + Y * Y + Z * Z; }
    public float Length() { return (float) Math.Sqrt( X * X + Y * Y + Z * Z ); }

    /// <summary>
    /// Distance is the length of the difference, so swapping the two points gives the same value.
    /// </summary>
    public float Dist( Float3 v ) { return ( v - this ).Length(); }

    public float Dot( Float3 v ) { return X * v.X + Y * v.Y + Z * v.Z; }

    /// <summary>Calculates the cross product between two vectors (a x b)</summary>
    /// <param name="a">First vector</param>
    /// <param name="b">Second vector</param>
    /// <returns>Vector orthogonal to the two vectors</returns>
    public static Float3 Cross( Float3 a, Float3 b ) { return new Float3( -a.Z * b.Y + a.Y * b.Z, a.Z * b.X - a.X * b.Z, -a.Y * b.X + a.X * b.Y ); }
    /// <summary>Cross product (a x b)</summary>
    public static void Cross( Float3 a, Float3 b, ref Float3 result ) { result.X = -a.Z * b.Y + a.Y * b.Z; result.Y = a.Z * b.X - a.X * b.Z; result.Z = -a.Y * b.X + a.X * b.Y; }

    /// <summary>Calculates the dot product between two vectors.</summary>
    public static float Dot( Float3 v1, Float3 v2 ) { return v1.Dot( v2 ); }

    /// <summary>
    /// Scales by the reciprocal of the length and leaves v unchanged; a zero vector gives 1/0 =
    /// infinity and 0 * infinity = NaN, so every component becomes NaN, which IsValid reports.
    /// </summary>
    public static Float3 Normalize( Float3 v ) { float sc = 1.0f / v.Length(); return new Float3( v.X * sc, v.Y * sc, v.Z * sc ); }
    /// <summary>
    /// Unlike the static overload, this rescales the variable it is called on and also returns the
    /// new value as a copy.
    /// </summary>
    public Float3 Normalize() { float sc = 1.0f / Length(); X *= sc; Y *= sc; Z *= sc; return this; }

    /// <summary>Calculates linear interpolation between two vectors at t. When t == 0 the value returned is v1, when t == 1 the value returned is v2.</summary>
    public static Float3 Lerp( Float3 v1, Float3 v2, float t ) { return v1 * ( 1 - t ) + v2 * t; }

    /// <summary>
    /// Min and Max pick each component independently, so the result may match neither input, e.g.
    /// Min((1, 5, 0), (2, 3, 0)) gives (1, 3, 0).
    /// </summary>
    public static Float3 Min( Float3 v1, Float3 v2 ) { return new Float3( Math.Min( v1.X, v2.X ), Math.Min( v1.Y, v2.Y ), Math.Min( v1.Z, v2.Z ) ); }
    public static Float3 Max( Float3 v1, Float3 v2 ) { return new Float3( Math.Max( v1.X, v2.X ), Math.Max( v1.Y, v2.Y ), Math.Max( v1.Z, v2.Z ) ); }

    /// <summary>
    /// True only when all three components are neither NaN nor infinite; the non-short-circuit
    /// &amp; and | evaluate every check but give the same result as &amp;&amp; and ||.
    /// </summary>
    public Boolean IsValid() {
      Boolean x = float.IsNaN( X ) | float.IsInfinity( X );
      Boolean y = float.IsNaN( Y ) | float.IsInfinity( Y );
      Boolean z = float.IsNaN( Z ) | float.IsInfinity( Z );
      return !x & !y & !z;
    }

    /// <summary>
    /// Parses the first three pieces and ignores any later ones, so "1 2 3 4" gives (1, 2, 3); each
    /// separator character cuts on its own, so "1, 2, 3" yields empty pieces and fails.
    /// </summary>
    public static Float3 Parse( String s ) {
      try {
        // r needs no initializer because all three fields are assigned before it is returned.
        Float3 r; String[] ss = s.Split( separators );
        r.X = float.Parse( ss[0], Globals.nfi );
        r.Y = float.Parse( ss[1], Globals.nfi );
        r.Z = float.Parse( ss[2], Globals.nfi );
        return r;
      } catch { }
      throw new ArgumentException( "Can not convert '" + s + "' to type Float3" );
    }
    static char[] separators = new char[] { ',', '\r', '\t', ' ' };
  }
 // public struct Float3

} // namespace Calbedex.Shared.Geometry3D
