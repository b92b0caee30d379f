using System;
using System.Collections.Generic;
using ArtDataSet;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ArtControlLibrary.DisplayComponent.VertexHandlers
{
    /// <summary>
    /// The named line lists a display draws (one per worksheet, bridges, open contours, start-point
    /// markers, highlights, grid ...). Each list keeps its own vertex buffer; Render draws the
    /// visible ones, projecting screen-relative segments through the Project event.
    /// </summary>
    public class VertexBufferDictionary : Dictionary<string, LineSegmentList>, IDisposable
    {
        private Caps _capabilities;

        /// <summary>
        /// Maps a world position to the screen; used by segments drawn relative to a reference.
        /// </summary>
        public event ProjectionTransformation Project;

        public VertexBufferDictionary(Caps capabilities)
        {
            _capabilities = capabilities;
        }

        public Caps Capabilities
        {
            get { return _capabilities; }
        }

        /// <summary>
        /// Adds an empty list under the name and returns it; a list already there is replaced.
        /// </summary>
        public LineSegmentList AddNewLineSegmentList(string name)
        {
            Remove(name);
            LineSegmentList list = new LineSegmentList(this);
            Add(name, list);
            return list;
        }

        /// <summary>
        /// Removes the list under the name and releases its vertex buffer.
        /// </summary>
        public new bool Remove(string name)
        {
            LineSegmentList list;
            if (!TryGetValue(name, out list))
                return false;
            base.Remove(name);
            list.Dispose();
            return true;
        }

        /// <summary>
        /// Removes the entry under the pair's name, whichever list it holds.
        /// </summary>
        public bool Remove(KeyValuePair<string, LineSegmentList> entry)
        {
            return Remove(entry.Key);
        }

        public new void Clear()
        {
            foreach (LineSegmentList list in Values)
                list.Dispose();
            base.Clear();
        }

        private Vector3 OnProject(Vector3 value)
        {
            ProjectionTransformation project = Project;
            return project != null ? project(value) : value;
        }

        /// <summary>
        /// Draws every visible list. The layers are the drawing's layers; a list's segments were
        /// added with their layer's visibility, so a hidden layer's segments are not drawn.
        /// </summary>
        public void Render(Device device, bool viewChanged, ICollection<Layer> layers)
        {
            foreach (LineSegmentList list in new List<LineSegmentList>(Values))
            {
                if (list.Visible)
                    list.Render(device, viewChanged, OnProject);
            }
        }

        public void Dispose()
        {
            Clear();
            Project = null;
        }
    }
}
