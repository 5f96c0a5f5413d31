namespace Calbedex.Shared.Geometry2D {

 public struct Float2 {

    public float X;
    public float Y;

    public Float2( float x, float y ) { X = x; Y = y; }
  }
 // public struct Float2

} // namespace Calbedex.Shared.Geometry2D
