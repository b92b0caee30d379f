/*
 * Tool subclass adding a frames-per-second setting, labelled for property editors.
 */
using System.ComponentModel;

namespace CylaRen.Tools
{
    public class CameraTool : Tool
    {
        double ifps;

        [Description("Frame Per Second to capture")]
        public double FPS { get { return ifps; } set { ifps = value; } }
    }
}
