using System;
using System.ComponentModel;

namespace ArtNesting
{
    /// <summary>
    /// What one nest run works with: the sheet size and the strategy.
    /// </summary>
    [Serializable]
    public class SettingsObject
    {
        private float width;
        private float height;
        private SearchStrategy strategy;

        public SettingsObject()
        {
        }

        /// <summary>
        /// Copies the sheet size and a copy of the strategy, so the run is not changed by later
        /// edits of the original.
        /// </summary>
        public SettingsObject(SettingsObject other)
        {
            this.width = other.width;
            this.height = other.height;
            this.strategy = other.strategy == null ? null : other.strategy.Clone();
        }

        public SettingsObject Clone()
        {
            return new SettingsObject(this);
        }

        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public SearchStrategy Strategy
        {
            get { return strategy; }
            set { strategy = value; }
        }
    }
}
