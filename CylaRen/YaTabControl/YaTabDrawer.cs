/*
 * Abstract component base for tab renderers: a subclass draws one tab from the given colours,
 * active flag, dock side and size. It also reports which dock styles and highlights it supports.
 */
using System.Windows.Forms;
using System.Drawing;

namespace CylaRen.YaTabControl
{
    public abstract class YaTabDrawer : System.ComponentModel.Component
    {
        public abstract void DrawTab(Color foreColor, Color backColor, Color highlightColor, Color shadowColor, Color borderColor, bool active, DockStyle dock, Graphics graphics, SizeF tabSize);

        public abstract DockStyle[] SupportedTabDockStyles { get; }
        public abstract bool SupportsTabDockStyle(DockStyle dock);
        public abstract bool UsesHighlghts { get; }
    }
}
