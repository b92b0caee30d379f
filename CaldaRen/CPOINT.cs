/*
 * Two-dimensional point of double x and y, copied by value as a struct.
 */
namespace CaldaRen
{
    public struct CPOINT
    {
      public double x;
      public double y;
    }
}
