using CydeDor;
using ArtTouch;

namespace CylaRen
{
    /// <summary>
    /// The interface of things we need to work on this controller.
    /// </summary>
    public interface ICylaRen
    {
        /// <summary>
        /// The result is typed object, so callers must test its actual type.
        /// </summary>
        object Parse(string command);
    }
}
