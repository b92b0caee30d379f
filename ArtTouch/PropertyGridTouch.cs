using System.Windows.Forms;

namespace ArtTouch
{
    /// <summary>
    /// Property grid with touch support
    /// </summary>
    public class PropertyGridTouch : PropertyGrid
    {
        /// <summary>
        /// The touch assistant attached to this grid
        /// </summary>
        public readonly PropertyGridTouchAssistant Assistant;

        /// <summary>
        /// Constructor
        /// </summary>
        public PropertyGridTouch() : base()
        {
            // Attached in the constructor and readonly, so every grid has one assistant that
            // cannot be replaced.
            Assistant = PropertyGridTouchAssistant.Attach(this);
        }
    }
}
