using System;

namespace ArtDataSet
{
    /// <summary>
    /// How the display treats an entity: the display draws, picks and snaps to Normal entities only.
    /// </summary>
    public enum DisplayStateEnum
    {
        Normal,
        /// <summary>Kept out of the drawing and the snap search.</summary>
        Hidden
    }

    /// <summary>
    /// What the display keeps about an entity. It is not saved with the job: a new or loaded
    /// entity starts Normal.
    /// </summary>
    public class DisplayData
    {
        private DisplayStateEnum _displayState = DisplayStateEnum.Normal;

        public DisplayStateEnum DisplayState
        {
            get { return this._displayState; }
            set { this._displayState = value; }
        }
    }

    public abstract partial class Entity
    {
        /// <summary>
        /// The property key of a colour the display draws the entity in, instead of its inside or
        /// outside shape colour. The value is a Color or a colour name.
        /// </summary>
        public const string PROPSTR_EntityDrawingColor = "EntityDrawingColor";

        private DisplayData _displayData = new DisplayData();

        public DisplayData DisplayData
        {
            get { return this._displayData; }
        }
    }
}
