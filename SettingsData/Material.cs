using System;
using System.Collections.Generic;

namespace SettingsData
{
    /// <summary>
    /// The material of one worksheet: a sheet from the material library (or the default sheet),
    /// its outline, what is left of it after a rail cut, and the machine file it went out in.
    /// Sizes are in millimetres.
    /// </summary>
    [Serializable]
    public class Material
    {
        /// <summary>How a sheet's properties changed.</summary>
        public enum ChangeType
        {
            /// <summary>Anything but a rotation: the material itself, or its rail cut.</summary>
            None,
            RotateClockwise,
            RotateCounterClockwise
        }

        private int id = -1;
        private string name = string.Empty;
        private double thickness;
        private double width;
        private double height;
        private bool isRemnant;
        private IList<double[]> postRailCutShape;
        private IList<IList<double[]>> potentialRemnants;
        private string pendingOutputFile;
        private string outputFileName;
        private bool alreadyOutputted;

        public Material()
        {
        }

        /// <summary>A material of the library.</summary>
        public Material(ToolShopDataSet.MaterialLibraryRow row)
        {
            this.id = row.MaterialID;
            this.name = row.IsMaterialNameNull() ? string.Empty : row.MaterialName;
            this.thickness = row.IsMaterialThicknessNull() ? 0 : row.MaterialThickness;
            this.width = row.IsMaterialWidthNull() ? 0 : row.MaterialWidth;
            this.height = row.IsMaterialHeightNull() ? 0 : row.MaterialHeight;
            this.isRemnant = !row.IsRemnantNull() && row.Remnant;
        }

        /// <summary>A sheet with all its fields given.</summary>
        internal Material(int id, string name, double thickness, double width, double height, bool isRemnant)
        {
            this.id = id;
            this.name = name;
            this.thickness = thickness;
            this.width = width;
            this.height = height;
            this.isRemnant = isRemnant;
        }

        /// <summary>A copy, without the output and rail cut state.</summary>
        internal Material(Material other)
            : this(other.id, other.name, other.thickness, other.width, other.height, other.isRemnant)
        {
        }

        /// <summary>The library's MaterialID; -1 for a sheet not from the library.</summary>
        public int Id { get { return id; } }

        public string Name { get { return name; } }

        public double Thickness { get { return thickness; } }

        public double Width { get { return width; } }

        public double Height { get { return height; } }

        public bool IsRemnant { get { return isRemnant; } }

        /// <summary>The sheet's area, by which sheets are ordered from small to large.</summary>
        public double GetSheetSize()
        {
            return width * height;
        }

        /// <summary>The sheet's outline: its four corners, anticlockwise from the origin.</summary>
        public IList<double[]> GetSheetShape()
        {
            return new List<double[]>
            {
                new double[] { 0, 0 },
                new double[] { width, 0 },
                new double[] { width, height },
                new double[] { 0, height }
            };
        }

        /// <summary>True once a rail cut has been recorded on the sheet.</summary>
        public bool HasRailCut
        {
            get { return postRailCutShape != null; }
        }

        /// <summary>The outline of the sheet left after the rail cut, or null.</summary>
        public IList<double[]> GetPostRailCutShape()
        {
            return postRailCutShape;
        }

        /// <summary>The pieces cut off by the rail cut that may be kept as remnants, or null.</summary>
        public IList<IList<double[]>> PotentialRemnants
        {
            get { return potentialRemnants; }
        }

        /// <summary>Records the sheet left after a rail cut and the pieces cut off.</summary>
        public void SetPostRailCutShape(IList<double[]> outline, IList<IList<double[]>> remnants)
        {
            this.postRailCutShape = outline;
            this.potentialRemnants = remnants;
        }

        /// <summary>Forgets the rail cut: the whole sheet is there again.</summary>
        public void RemoveRailCut()
        {
            this.postRailCutShape = null;
            this.potentialRemnants = null;
        }

        /// <summary>True once the sheet has gone out in a machine file.</summary>
        public bool AlreadyOutputted
        {
            get { return alreadyOutputted; }
        }

        /// <summary>The machine file the sheet went out in, or null.</summary>
        public string OutputFileName
        {
            get { return outputFileName; }
        }

        /// <summary>Names the machine file being written for the sheet; it counts once committed.</summary>
        public void SetOutputFile(string fileName)
        {
            this.pendingOutputFile = fileName;
        }

        /// <summary>The sheet has gone out in this machine file.</summary>
        public void CommitToOutput(string fileName)
        {
            this.outputFileName = fileName ?? this.pendingOutputFile;
            this.pendingOutputFile = null;
            this.alreadyOutputted = true;
        }

        public override string ToString()
        {
            return name + " " + Units.GetNumberString(thickness) + Units.UnitPostfix;
        }
    }
}
