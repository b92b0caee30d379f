namespace ArtControlLibrary.DisplayComponent.DXView
{
    /// <summary>
    /// Base set of view directions and those fixed in space - rest are
    /// absolute views (plus and extra hop)
    /// </summary>
    public enum LookingDirection
    {
        /// <summary>
        /// Negative values are non-directional views. WORLDPLAN, not NOTDEFINED, is the default
        /// because it is the member with value 0.
        /// </summary>
        EXTENTS = -3,
        WORKSHEET = -2,
        NOTDEFINED = -1,
        WORLDPLAN = 0,
        LEFT = 1,
        FRONT = 2,
        BOTTOM = 3,
        BACK = 4,
        RIGHT = 5,
        ISOMETRIC_SE = 6,
        ISOMETRIC_SW = 7,
        ISOMETRIC_NE = 8,
        ISOMETRIC_NW = 9,
        ISOMETRIC_NEGSE = 10,
        ISOMETRIC_NEGSW = 11,
        ISOMETRIC_NEGNE = 12,
        ISOMETRIC_NEGNW = 13
    }

    /// <summary>
    /// Values are implicit, 0 to 9 in declaration order, so reordering members changes their
    /// numbers.
    /// </summary>
    public enum MovingDirection
    {
        FORWARDS,
        BACKWARDS,
        SLIDELEFT,
        SLIDERIGHT,
        SLIDEUP,
        SLIDEDOWN,
        ORBITLEFT,
        ORBITRIGHT,
        ORBITUP,
        ORBITDOWN
    }

    
    /// <summary>
    /// Orientation mode for all unsigned views
    /// </summary>
    public enum OrientationEnum
    {
        /// <summary>
        /// PITCH is 0 and so is the default value.
        /// </summary>
        PITCH,
        ROLL,
        YAW
    }
}
