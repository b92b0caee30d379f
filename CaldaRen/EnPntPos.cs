/*
 * Point position values from left and right through origin and destination, numbered zero to six.
 */
namespace CaldaRen
{
  public enum EnPntPos
  {
    GM_LEFT,
    GM_RIGHT,
    GM_BEYOND,
    GM_BEHIND,
    GM_BETWEEN,
    GM_ORIGIN,
    GM_DESTINATION,
  }
}
