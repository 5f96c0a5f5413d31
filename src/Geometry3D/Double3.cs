/*
 * Holds a mutable three-component double vector with component-wise arithmetic, dot and cross
 * products, length and normalization, interpolation, and text parsing and printing through
 * Globals.nfi. The swizzle properties build new vectors from the components in the named order.
 * The two-letter pairs of distinct axes also have setters that write both components back.
 * Equality is exact per component, with no tolerance.
 */
using System;

namespace Calbedex.Shared.Geometry3D {
    using Geometry2D;
    /// <summary>
    /// As a struct it is copied on assignment and when passed by value, so mutating instance
    /// methods such as Normalize() change only the copy they are called on.
    /// </summary>
    public struct Double3 {

        public Double3(double x, double y, double z) {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
        public static Double3 Zero { get { return new Double3(0, 0, 0); } }

        public double X;
        public double Y;
        public double Z;

        public override string ToString() {
            return X.ToString(Globals.nfi) + " " + Y.ToString(Globals.nfi) + " " + Z.ToString(Globals.nfi);
        }
        public string ToString(string format) {
            return X.ToString(format, Globals.nfi) + " " + Y.ToString(format, Globals.nfi) + " " + Z.ToString(format, Globals.nfi);
        }

        public Double2 XY {
            get { return new Double2(X, Y); }
            set {
                X = value.X;
                Y = value.Y;
            }
        }
        public Double2 XZ {
            get { return new Double2(X, Z); }
            // Each setter maps the pair's first component to the first named axis and the second
            // to the second, so XZ = (5, 7) sets X to 5 and Z to 7 and leaves Y alone.
            set {
                X = value.X;
                Z = value.Y;
            }
        }
        public Double2 YX {
            get { return new Double2(Y, X); }
            set {
                Y = value.X;
                X = value.Y;
            }
        }
        public Double2 YZ {
            get { return new Double2(Y, Z); }
            set {
                Y = value.X;
                Z = value.Y;
            }
        }
        public Double2 ZX {
            get { return new Double2(Z, X); }
            set {
                Z = value.X;
                X = value.Y;
            }
        }
        public Double2 ZY {
            get { return new Double2(Z, Y); }
            set {
                Z = value.X;
                Y = value.Y;
            }
        }
        public Double2 XX { get { return new Double2(X, X); } }
        public Double2 YY { get { return new Double2(Y, Y); } }
        public Double2 ZZ { get { return new Double2(Z, Z); } }

        public Double3 XYZ { get { return new Double3(X, Y, Z); } }
        public Double3 XZY { get { return new Double3(X, Z, Y); } }
        public Double3 YZX { get { return new Double3(Y, Z, X); } }
        public Double3 YXZ { get { return new Double3(Y, X, Z); } }
        public Double3 ZXY { get { return new Double3(Z, X, Y); } }
        public Double3 ZYX { get { return new Double3(Z, Y, X); } }
        public Double3 XXY { get { return new Double3(X, X, Y); } }
        public Double3 XYX { get { return new Double3(X, Y, X); } }
        public Double3 YXX { get { return new Double3(Y, X, X); } }
        public Double3 XXZ { get { return new Double3(X, X, Z); } }
        public Double3 XZX { get { return new Double3(X, Z, X); } }
        public Double3 ZXX { get { return new Double3(Z, X, X); } }
        public Double3 YYX { get { return new Double3(Y, Y, X); } }
        public Double3 YXY { get { return new Double3(Y, X, Y); } }
        public Double3 XYY { get { return new Double3(X, Y, Y); } }
        public Double3 YYZ { get { return new Double3(Y, Y, Z); } }
        public Double3 YZY { get { return new Double3(Y, Z, Y); } }
        public Double3 ZYY { get { return new Double3(Z, Y, Y); } }
        public Double3 ZZX { get { return new Double3(Z, Z, X); } }
        public Double3 ZXZ { get { return new Double3(Z, X, Z); } }
        public Double3 XZZ { get { return new Double3(X, Z, Z); } }
        public Double3 ZZY { get { return new Double3(Z, Z, Y); } }
        public Double3 ZYZ { get { return new Double3(Z, Y, Z); } }
        public Double3 YZZ { get { return new Double3(Y, Z, Z); } }

        public static Double3 operator +(Double3 a, Double3 b) {
            return new Double3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }
        public static Double3 operator -(Double3 a, Double3 b) {
            return new Double3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }
        public static Double3 operator -(Double3 a) {
            return new Double3(-a.X, -a.Y, -a.Z);
        }

        /// <summary>
        /// Scalar add and subtract apply the same offset to every component: (1,2,3) + 1 gives
        /// (2,3,4).
        /// </summary>
        public static Double3 operator +(Double3 a, double s) {
            return new Double3(a.X + s, a.Y + s, a.Z + s);
        }
        public static Double3 operator -(Double3 a, double s) {
            return new Double3(a.X - s, a.Y - s, a.Z - s);
        }
        public static Double3 operator *(Double3 a, double s) {
            return new Double3(a.X * s, a.Y * s, a.Z * s);
        }
        public static Double3 operator *(double s, Double3 a) {
            return new Double3(a.X * s, a.Y * s, a.Z * s);
        }
        public override bool Equals(object o) {
            if (!(o is Double3)) {
                return false;
            }
            return this == (Double3)o;
        }
        public static bool operator ==(Double3 c0, Double3 c1) {
            // Exact double comparison: a vector with a NaN component is not equal to itself, and
            // values that differ only by rounding compare unequal.
            return c0.X == c1.X && c0.Y == c1.Y && c0.Z == c1.Z;
        }
        public static bool operator !=(Double3 c0, Double3 c1) {
            return c0.X != c1.X || c0.Y != c1.Y || c0.Z != c1.Z;
        }
        public override int GetHashCode() {
            // XOR of the component hashes does not depend on component order, so permutations such
            // as (1,2,3) and (3,2,1) share a hash.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }
        /// <summary>
        /// Skips the square root, e.g. (3,4,0) gives 25 where Length gives 5.
        /// </summary>
        public double LengthSq() {
            return X * X + Y * Y + Z * Z;
        }
        public double Length() {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }
        public double Dist(Double3 v) {
            return (v - this).Length();
        }
        public double Dot(Double3 v) {
            return X * v.X + Y * v.Y + Z * v.Z;
        }
        public static Double3 Cross(Double3 a, Double3 b) {
            // Same result as the usual a×b with the terms reordered: (1,0,0)×(0,1,0) gives X = 0,
            // Y = 0, Z = -0·0 + 1·1 = 1, i.e. (0,0,1).
            return new Double3((-a.Z * b.Y) + (a.Y * b.Z), (a.Z * b.X) - (a.X * b.Z), (-a.Y * b.X) + (a.X * b.Y));
        }
        public static void Cross(Double3 a, Double3 b, ref Double3 result) {
            // Writes into an existing vector instead of returning one; result may be the same
            // variable as a or b, because a and b arrive as copies.
            result.X = (-a.Z * b.Y) + (a.Y * b.Z);
            result.Y = (a.Z * b.X) - (a.X * b.Z);
            result.Z = (-a.Y * b.X) + (a.X * b.Y);
        }
        public static double Dot(Double3 v1, Double3 v2) {
            return v1.Dot(v2);
        }
        public static Double3 Normalize(Double3 v) {
            // A zero-length vector gives 1/0 = infinity and then 0·infinity = NaN in every
            // component, which IsValid reports as invalid.
            double nfactor = 1.0 / v.Length();
            return new Double3(v.X * nfactor, v.Y * nfactor, v.Z * nfactor);
        }
        public Double3 Normalize() {
            // Mutates this vector and also returns the normalized value; called on a temporary
            // such as a property result, only the returned value carries the change.
            double nfactor = 1.0 / Length();
            X *= nfactor;
            Y *= nfactor;
            Z *= nfactor;
            return this;
        }
        public static Double3 Lerp(Double3 v1, Double3 v2, double t) {
            // t = 0 gives v1, t = 1 gives v2 and t = 0.5 the midpoint; t outside 0..1 extrapolates
            // along the same line.
            return v1 * (1 - t) + v2 * t;
        }
        public bool IsValid() {
            bool isInvalidX = Double.IsNaN(this.X) || Double.IsInfinity(this.X);
            bool isInvalidY = Double.IsNaN(this.Y) || Double.IsInfinity(this.Y);
            bool isInvalidZ = Double.IsNaN(this.Z) || Double.IsInfinity(this.Z);
            return !(isInvalidX || isInvalidY || isInvalidZ);
        }
        /// <summary>
        /// Parse splits on each of comma, carriage return, tab and space separately, so "1, 2, 3"
        /// yields empty parts and fails.
        /// </summary>
        private static char[] dtok = { ',', '\r', '\t', ' ' };

        public static Double3 Parse(string s) {
            try {
                var res = new Double3();
                var parts = s.Split(dtok);
                // Any failure here, including fewer than three parts or a number that does not
                // parse, is caught and rethrown as the ArgumentException below; parts beyond the
                // third are ignored.
                res.X = Double.Parse(parts[0], Globals.nfi);
                res.Y = Double.Parse(parts[1], Globals.nfi);
                res.Z = Double.Parse(parts[2], Globals.nfi);
                return res;
            } catch { } throw new ArgumentException("Can not convert '" + s + "' to type Double3");
        }
    }
}
