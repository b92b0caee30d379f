/*
 * Nine members numbered one to nine; zero, the default of this type, is not among them.
 */
namespace CaldaRen
{
  public enum ReferenceLocation
  {
    TL = 1,
    TC = 2,
    TR = 3,
    CL = 4,
    CC = 5,
    CR = 6,
    BL = 7,
    BC = 8,
    BR = 9
  }
}
