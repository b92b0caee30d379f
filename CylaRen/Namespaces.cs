// Namespaces the machine front end's files name in using directives. Nothing of them is called
// by those files, except the status-panel interface of Art.

namespace ArtXML
{
}

namespace ArtDC
{
}

namespace ArtControls
{
}

namespace Communication
{
}

namespace Objects
{
}

namespace FormControlLibrary
{
}

namespace Art
{
    /// <summary>
    /// A panel that shows the machine controller's status (DynStatus).
    /// </summary>
    public interface IControllerStatus
    {
    }
}
namespace ArtControlLibrary.Helpers
{
}
