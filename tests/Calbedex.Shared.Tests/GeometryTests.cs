/*
 * Unit tests that pin down the box and vector types. They cover how a box grows from points and
 * compares with other boxes, and how its text form reads and rounds. They also cover vector
 * arithmetic, swizzles, and the rules for validity and equality. Finally, they check that the text
 * form of Double3 uses '.' whatever the current culture is.
 */
using System;
using System.Globalization;
using Calbedex.Shared.Geometry2D;
using Calbedex.Shared.Geometry3D;
using Xunit;

namespace Calbedex.Shared.Tests {
    public class GeometryTests {
        [Fact]
        public void AabbGrowsFromPoints() {
            // A fresh box takes its first point as both corners and does not keep the origin. So
            // min ends as (-1,0,3) and max as (1,2,5.5), giving center (0,1,4.25) and size
            // (2,2,2.5).
            var box = new AABB();
            box.Update(new Double3(1, 2, 3));
            box.Update(new[] { new Double3(-1, 0, 5.5), new Double3(0, 1, 4) });
            Assert.Equal(new Double3(0, 1, 4.25), box.Center);
            Assert.Equal(new Double3(2, 2, 2.5), box.Size);
        }

        [Fact]
        public void AabbComparesBoxes() {
            var a = new AABB(new Double3(0, 0, 0), new Double3(2, 2, 2));
            var b = new AABB(new Double3(1, 1, 1), new Double3(3, 3, 3));
            Assert.True(a.Intersects(b));
            // On each axis the overlap of [0,2] and [1,3] is [1,2], written as min then max.
            Assert.Equal("1,1,1,2,2,2", AABB.Intersection(a, b).ToString());
            Assert.True(a.Includes(AABB.Intersection(a, b)));
            Assert.True(a.Includes(a));
            Assert.False(a.Includes(b));
            // A point on a face counts as inside: (2,0,1) lies on the max X face, while 2.1 is
            // just past it.
            Assert.True(a.Contains(new Double3(2, 0, 1)));
            Assert.False(a.Contains(new Double3(2.1, 0, 1)));
            // Clone must copy the corners, so changing the clone's min leaves a untouched.
            var clone = a.Clone();
            clone.Min.X = -5;
            Assert.Equal(0, a.Min.X);
        }

        [Fact]
        public void AabbTouchingBoxesDoNotIntersect() {
            var a = new AABB(new Double3(0, 0, 0), new Double3(1, 1, 1));
            var b = new AABB(new Double3(1, 0, 0), new Double3(2, 1, 1));
            // The boxes only share the face X=1, and sharing a face is expected not to count as
            // intersecting, in either order.
            Assert.False(a.Intersects(b));
            Assert.False(b.Intersects(a));
        }

        [Fact]
        public void AabbReadsAndWritesText() {
            // Values may be split by spaces or commas; ToString writes them with commas and is
            // expected to round 1.26 to 1.3.
            var box = new AABB("-1 0.5,0,1.26,2,3");
            Assert.Equal(new Double3(-1, 0.5, 0), box.Min);
            Assert.Equal("-1,0.5,0,1.3,2,3", box.ToString());
            // An empty field between commas is a FormatException, not a silent zero.
            Assert.Throws<FormatException>(() => new AABB("0,,0,1,2,3"));
        }

        [Fact]
        public void Double3Arithmetic() {
            var a = new Double3(1, 2, 3);
            var b = new Double3(4, 5, 6);
            Assert.Equal(new Double3(5, 7, 9), a + b);
            Assert.Equal(new Double3(-3, -3, -3), a - b);
            Assert.Equal(new Double3(-1, -2, -3), -a);
            Assert.Equal(new Double3(2, 3, 4), a + 1);
            Assert.Equal(new Double3(0, 1, 2), a - 1);
            Assert.Equal(new Double3(2, 4, 6), 2 * a);
            Assert.Equal(a * 2, 2 * a);
            // 1*4 + 2*5 + 3*6 = 32.
            Assert.Equal(32, a.Dot(b));
            Assert.Equal(32, Double3.Dot(a, b));
            Assert.Equal(new Double3(0, 0, 1), Double3.Cross(new Double3(1, 0, 0), new Double3(0, 1, 0)));
            var c = a;
            // The output may be the same variable as an input, and the result must still be a×b =
            // (2*6-3*5, 3*4-1*6, 1*5-2*4) = (-3,6,-3).
            Double3.Cross(c, b, ref c);
            Assert.Equal(new Double3(-3, 6, -3), c);
            Assert.Equal(14, a.LengthSq());
            Assert.Equal(5, new Double3(3, 0, 4).Length());
            // The difference is (3,3,3), so the distance is the root of 27.
            Assert.Equal(Math.Sqrt(27), a.Dist(b));
            Assert.True(Double3.Normalize(new Double3(3, 0, 4)).Dist(new Double3(0.6, 0, 0.8)) < 1e-12);
            var v = new Double3(0, 0, 2);
            // Instance Normalize changes v in place and also returns the unit vector.
            Assert.Equal(new Double3(0, 0, 1), v.Normalize());
            Assert.Equal(new Double3(0, 0, 1), v);
            Assert.Equal(new Double3(2.5, 3.5, 4.5), Double3.Lerp(a, b, 0.5));
            Assert.True(a.IsValid());
            Assert.True(a == new Double3(1, 2, 3));
            Assert.True(a != b);
            Assert.True(a.Equals((object)new Double3(1, 2, 3)));
        }

        [Fact]
        public void Double3InvalidValuesAndEquality() {
            // Normalizing the zero vector is expected to give an invalid vector, as does any
            // infinite component.
            Assert.False(Double3.Normalize(Double3.Zero).IsValid());
            Assert.False(new Double3(1, double.PositiveInfinity, 0).IsValid());
            var nan = new Double3(double.NaN, 0, 0);
            var same = nan;
            // Equality follows IEEE comparison, so a NaN vector differs even from a copy of
            // itself.
            Assert.False(nan == same);
            Assert.True(nan != same);
            // The same numbers in a different vector type do not count as equal.
            Assert.False(new Double3(1, 2, 3).Equals(new Float3(1, 2, 3)));
        }

        [Fact]
        public void Double3TextIsTheSameOnAnyCulture() {
            // The culture is switched to one with ',' as the decimal mark and restored in finally,
            // so later tests are unaffected.
            var saved = CultureInfo.CurrentCulture;
            try {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var v = new Double3(1.5, -2, 3.25);
                Assert.Equal("1.5 -2 3.25", v.ToString());
                Assert.Equal("1.50 -2.00 3.25", v.ToString("0.00"));
                Assert.Equal(v, Double3.Parse(v.ToString()));
                // Parse accepts commas, spaces and tabs as separators and ignores a fourth value.
                Assert.Equal(v, Double3.Parse("1.5,-2\t3.25,9"));
            } finally {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Theory]
        [InlineData("1, 2, 3")]
        [InlineData("1,2")]
        [InlineData("1,x,3")]
        [InlineData(null)]
        public void Double3ParseRefusesBadText(string text) {
            // Each case must be rejected: a space after a comma, too few values, a non-number and
            // null.
            Assert.Throws<ArgumentException>(() => Double3.Parse(text));
        }

        [Fact]
        public void Double3Swizzles() {
            var v = new Double3(1, 2, 3);
            // ZX puts Z into the pair's X and X into its Y.
            Assert.Equal(3, v.ZX.X);
            Assert.Equal(1, v.ZX.Y);
            // Writing ZX stores 7 in Z and 8 in X, while Y keeps 2.
            v.ZX = new Double2(7, 8);
            Assert.Equal(new Double3(8, 2, 7), v);
            v.YZ = new Double2(5, 6);
            Assert.Equal(new Double3(8, 5, 6), v);
            Assert.Equal(5, v.YY.X);
            Assert.Equal(new Double3(6, 5, 8), v.ZYX);
            // Three-part swizzles may repeat a component, as XZZ does.
            Assert.Equal(new Double3(8, 6, 6), v.XZZ);
        }

        [Fact]
        public void Float3Arithmetic() {
            var a = new Float3( 1, 2, 3 );
            var b = new Float3( 4, 5, 6 );
            Assert.Equal( new Float3( 5, 7, 9 ), a + b );
            Assert.Equal( new Float3( -3, -3, -3 ), a - b );
            Assert.Equal( new Float3( 2, 3, 4 ), a + 1 );
            Assert.Equal( new Float3( 2, 4, 6 ), 2 * a );
            Assert.Equal( 32, Float3.Dot( a, b ) );
            Assert.Equal( new Float3( -3, 6, -3 ), Float3.Cross( a, b ) );
            Assert.Equal( 5, new Float3( 3, 0, 4 ).Length() );
            Assert.Equal( 5, new Float3( 0, 0, 0 ).Dist( new Float3( 3, 4, 0 ) ) );
            // Single precision is expected to give exactly (0.6f,0,0.8f) for the normalized
            // (3,0,4).
            Assert.Equal( new Float3( 0.6f, 0, 0.8f ), Float3.Normalize( new Float3( 3, 0, 4 ) ) );
            Assert.Equal( new Float3( 2.5f, 3.5f, 4.5f ), Float3.Lerp( a, b, 0.5f ) );
            // Min and Max work per component.
            Assert.Equal( new Float3( 1, 2, 3 ), Float3.Min( a, new Float3( 4, 2, 9 ) ) );
            Assert.Equal( new Float3( 4, 2, 9 ), Float3.Max( a, new Float3( 4, 2, 9 ) ) );
            Assert.True( a.IsValid() );
            Assert.False( Float3.Normalize( Float3.Zero ).IsValid() );
        }

        [Fact]
        public void Float3TextAndSwizzles() {
            // Float3 text may mix comma and space separators.
            var v = Float3.Parse( "1.5,-2 3" );
            Assert.Equal( "1.5 -2 3", v.ToString() );
            Assert.Equal( v, Float3.Parse( v.ToString() ) );
            Assert.Throws<ArgumentException>( () => Float3.Parse( "1,2" ) );
            // XZ writes 7 to X and 8 to Z, leaving Y at -2.
            v.XZ = new Float2( 7, 8 );
            Assert.Equal( new Float3( 7, -2, 8 ), v );
            Assert.Equal( 8, v.ZY.X );
            Assert.Equal( -2, v.ZY.Y );
            Assert.Equal( new Float3( 8, 7, -2 ), v.ZXY );
        }

        [Fact]
        public void Float4Vector() {
            var a = new Float4( 1, 2, 3, 4 );
            var b = new Float4( 3, 4, 5, 6 );
            Assert.Equal( new Float4( 4, 6, 8, 10 ), a + b );
            Assert.Equal( new Float4( -2, -2, -2, -2 ), a - b );
            Assert.Equal( new Float4( 2, 4, 6, 8 ), a * 2 );
            Assert.Equal( new Float4( 2, 3, 4, 5 ), Float4.Lerp( a, b, 0.5f ) );
            Assert.True( a == new Float4( 1, 2, 3, 4 ) );
            Assert.True( a != new Float4( 1, 2, 3, 5 ) );
            // A Float4 never equals its own Float3 part.
            Assert.False( a.Equals( a.XYZ ) );
            Assert.Equal( "1 2 3 4", a.ToString() );
            Assert.Equal( a, Float4.Parse( "1,2,3,4" ) );
            Assert.Throws<ArgumentException>( () => Float4.Parse( "1,2,3" ) );
            // YX = (9,8) sets Y to 9 and X to 8.
            a.YX = new Float2( 9, 8 );
            Assert.Equal( new Float4( 8, 9, 3, 4 ), a );
            Assert.Equal( new Float3( 3, 9, 8 ), a.ZYX );
        }
    }
}
