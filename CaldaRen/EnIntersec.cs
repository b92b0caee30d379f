/*
 * Collinear, parallel, skew and two skew variants, numbered zero to four; collinear is default.
 */
namespace CaldaRen
{
  public enum EnIntersec
  {
    GM_COLLINEAR,
    GM_PARALLEL,
    GM_SKEW,
    GM_SKEW_CROSS,
    GM_SKEW_NO_CROSS,
  }
}
