using System;

namespace ArtNesting
{
    /// <summary>
    /// Where a nest run puts one entity: move it by (DX, DY), then turn it by DAlpha degrees
    /// about (CentreX, CentreY), the centre of the moved shape.
    /// </summary>
    [Serializable]
    public class NestedPart
    {
        private int originalID;
        private double dx;
        private double dy;
        private double dAlpha;
        private double centreX;
        private double centreY;
        private int mapKey;
        private bool cutState;
        private bool isMoveable = true;

        public NestedPart()
        {
        }

        public NestedPart(NestedPart other)
        {
            this.originalID = other.originalID;
            this.dx = other.dx;
            this.dy = other.dy;
            this.dAlpha = other.dAlpha;
            this.centreX = other.centreX;
            this.centreY = other.centreY;
            this.mapKey = other.mapKey;
            this.cutState = other.cutState;
            this.isMoveable = other.isMoveable;
        }

        /// <summary>
        /// The entity the part stands for.
        /// </summary>
        public int OriginalID
        {
            get { return originalID; }
            set { originalID = value; }
        }

        public double DX
        {
            get { return dx; }
            set { dx = value; }
        }

        public double DY
        {
            get { return dy; }
            set { dy = value; }
        }

        /// <summary>
        /// The turn in degrees, anticlockwise.
        /// </summary>
        public double DAlpha
        {
            get { return dAlpha; }
            set { dAlpha = value; }
        }

        public double CentreX
        {
            get { return centreX; }
            set { centreX = value; }
        }

        public double CentreY
        {
            get { return centreY; }
            set { centreY = value; }
        }

        /// <summary>
        /// The index of the placement sequence (sheet) the part was placed in.
        /// </summary>
        public int MapKey
        {
            get { return mapKey; }
            set { mapKey = value; }
        }

        /// <summary>
        /// Set for a part that did not fit: it is parked above the sheet.
        /// </summary>
        public bool CutState
        {
            get { return cutState; }
            set { cutState = value; }
        }

        public bool IsMoveable
        {
            get { return isMoveable; }
            set { isMoveable = value; }
        }

        public int EntityId
        {
            get { return originalID; }
        }

        public double MoveX
        {
            get { return dx; }
        }

        public double MoveY
        {
            get { return dy; }
        }

        public double RotateX
        {
            get { return centreX; }
        }

        public double RotateY
        {
            get { return centreY; }
        }

        public double Angle
        {
            get { return dAlpha; }
        }

        /// <summary>
        /// A part that did not fit on the sheet, left for a further sheet.
        /// </summary>
        public bool Overflow
        {
            get { return cutState; }
        }
    }
}
