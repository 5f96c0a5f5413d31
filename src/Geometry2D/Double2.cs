/*
 * Mutable pair of double coordinates; Double3 swizzles read and write it.
 */
namespace Calbedex.Shared.Geometry2D {
    public struct Double2 {

        public Double2(double x, double y) {
            this.X = x;
            this.Y = y;
        }

        public double X;
        public double Y;
    }
}
