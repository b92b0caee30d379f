/*
 * Extends PropertyGrid only by attaching a PropertyGridTouchAssistant in the constructor, kept in
 * the readonly Assistant field.
 */
using System.ComponentModel.Design;
using System.Resources;
using System.Windows.Forms;


namespace ArtTouch
{
    public class PropertyGridTouch : PropertyGrid
    {
        public readonly PropertyGridTouchAssistant Assistant;

		public PropertyGridTouch()
		    : base()
		{
            Assistant = PropertyGridTouchAssistant.Attach(this);
        }
    }
}
