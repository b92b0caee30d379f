/*
 * Three-dimensional point of doubles; a class, so unlike CPOINT it is shared by reference.
 */
namespace CaldaRen
{
  public class MPOINT
  {
    public double x;
    public double y;
    public double z;
  }
}
