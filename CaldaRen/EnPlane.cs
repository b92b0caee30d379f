/*
 * Planes XY, XZ and YZ, numbered zero to two, so XY is the default.
 */
namespace CaldaRen
{
  public enum EnPlane
  {
    GM_PLANE_XY,
    GM_PLANE_XZ,
    GM_PLANE_YZ,
  }
}
