using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace SettingsData
{
    /// <summary>
    /// The typed DataSet of the layer library and the material library.
    ///
    /// LayerLibrary's columns carry the names the code writes and filters by: NAME,
    /// ORIGINAL_NAME, LAYER_TYPE, LOCKED, VISIBLE, IMPORT, HIERARCHY, INVERT_SHAPES,
    /// TEMPLATEFILEPATH, MATERIAL, THICKNESS, CURRENTJOB and OLD, with ID as key. The filters also
    /// name the layer LAYER: that is one schema with NAME, LAYER being a read-only expression
    /// column equal to NAME. The layer manager's ATP tabs sort the library's binding source by
    /// CurrentJob, Name, MaterialValue and ThicknessValue: read-only expression columns equal to
    /// CURRENTJOB, NAME, MATERIAL and THICKNESS, as Mono's BindingSource matches sort names by
    /// case. Comparisons ignore case (DataTable's default).
    /// </summary>
    public class ToolShopDataSet : DataSet
    {
        private LayerLibraryDataTable tableLayerLibrary;
        private MaterialLibraryDataTable tableMaterialLibrary;

        private static LayerLibraryDataTable layerLibraryTable;

        public ToolShopDataSet()
        {
            this.DataSetName = "ToolShopDataSet";
            this.tableLayerLibrary = new LayerLibraryDataTable();
            this.tableMaterialLibrary = new MaterialLibraryDataTable();
            this.Tables.Add(this.tableLayerLibrary);
            this.Tables.Add(this.tableMaterialLibrary);
        }

        public LayerLibraryDataTable LayerLibrary
        {
            get { return this.tableLayerLibrary; }
        }

        public MaterialLibraryDataTable MaterialLibrary
        {
            get { return this.tableMaterialLibrary; }
        }

        /// <summary>A LayerLibrary table standing for the schema: its columns give the column names.</summary>
        public static LayerLibraryDataTable LayerLibraryTable
        {
            get
            {
                if (layerLibraryTable == null)
                    layerLibraryTable = new LayerLibraryDataTable();
                return layerLibraryTable;
            }
        }

        public class LayerLibraryDataTable : DataTable, IEnumerable<LayerLibraryRow>
        {
            private DataColumn columnID;
            private DataColumn columnNAME;
            private DataColumn columnORIGINAL_NAME;
            private DataColumn columnLAYER_TYPE;
            private DataColumn columnLOCKED;
            private DataColumn columnVISIBLE;
            private DataColumn columnIMPORT;
            private DataColumn columnHIERARCHY;
            private DataColumn columnINVERT_SHAPES;
            private DataColumn columnTEMPLATEFILEPATH;
            private DataColumn columnMATERIAL;
            private DataColumn columnTHICKNESS;
            private DataColumn columnCURRENTJOB;
            private DataColumn columnOLD;
            private DataColumn columnLAYER;

            public LayerLibraryDataTable()
            {
                this.TableName = "LayerLibrary";
                this.columnID = AddColumn("ID", typeof(int), null);
                this.columnID.AutoIncrement = true;
                this.columnID.AutoIncrementSeed = 1;
                this.columnID.AllowDBNull = false;
                this.columnID.Unique = true;
                this.columnNAME = AddColumn("NAME", typeof(string), null);
                this.columnORIGINAL_NAME = AddColumn("ORIGINAL_NAME", typeof(string), null);
                this.columnLAYER_TYPE = AddColumn("LAYER_TYPE", typeof(int), 0);
                this.columnLOCKED = AddColumn("LOCKED", typeof(bool), false);
                this.columnVISIBLE = AddColumn("VISIBLE", typeof(bool), true);
                this.columnIMPORT = AddColumn("IMPORT", typeof(bool), true);
                this.columnHIERARCHY = AddColumn("HIERARCHY", typeof(bool), false);
                this.columnINVERT_SHAPES = AddColumn("INVERT_SHAPES", typeof(bool), false);
                this.columnTEMPLATEFILEPATH = AddColumn("TEMPLATEFILEPATH", typeof(string), null);
                this.columnMATERIAL = AddColumn("MATERIAL", typeof(string), null);
                this.columnTHICKNESS = AddColumn("THICKNESS", typeof(double), null);
                this.columnCURRENTJOB = AddColumn("CURRENTJOB", typeof(bool), false);
                this.columnOLD = AddColumn("OLD", typeof(bool), false);
                this.columnLAYER = new DataColumn("LAYER", typeof(string), "NAME");
                this.Columns.Add(this.columnLAYER);
                this.Columns.Add(new DataColumn("MaterialValue", typeof(string), "MATERIAL"));
                this.Columns.Add(new DataColumn("ThicknessValue", typeof(double), "THICKNESS"));
                this.Columns.Add(new DataColumn("CurrentJob", typeof(bool), "CURRENTJOB"));
                this.Columns.Add(new DataColumn("Name", typeof(string), "NAME"));
                this.PrimaryKey = new DataColumn[] { this.columnID };
            }

            private DataColumn AddColumn(string name, Type type, object defaultValue)
            {
                DataColumn column = new DataColumn(name, type);
                if (defaultValue != null)
                    column.DefaultValue = defaultValue;
                this.Columns.Add(column);
                return column;
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public LayerLibraryRow this[int index]
            {
                get { return (LayerLibraryRow)this.Rows[index]; }
            }

            public DataColumn IDColumn { get { return this.columnID; } }
            public DataColumn NameColumn { get { return this.columnNAME; } }
            public DataColumn OriginalNameColumn { get { return this.columnORIGINAL_NAME; } }
            public DataColumn LayerTypeColumn { get { return this.columnLAYER_TYPE; } }
            public DataColumn LockedColumn { get { return this.columnLOCKED; } }
            public DataColumn VisibleColumn { get { return this.columnVISIBLE; } }
            public DataColumn ImportColumn { get { return this.columnIMPORT; } }
            public DataColumn HierarchyColumn { get { return this.columnHIERARCHY; } }
            public DataColumn InvertShapesColumn { get { return this.columnINVERT_SHAPES; } }
            public DataColumn ToolpathingTemplateColumn { get { return this.columnTEMPLATEFILEPATH; } }
            public DataColumn MaterialColumn { get { return this.columnMATERIAL; } }
            public DataColumn ThicknessColumn { get { return this.columnTHICKNESS; } }
            public DataColumn CurrentJobColumn { get { return this.columnCURRENTJOB; } }
            public DataColumn OldColumn { get { return this.columnOLD; } }

            public void AddLayerLibraryRow(LayerLibraryRow row)
            {
                this.Rows.Add(row);
            }

            public LayerLibraryRow AddLayerLibraryRow(string name, string originalName, int layerType, bool locked, bool visible,
                bool import, bool hierarchy, bool invertShapes, string toolpathingTemplate, string material, double thickness, bool currentJob)
            {
                LayerLibraryRow row = (LayerLibraryRow)this.NewRow();
                row.Name = name;
                row.OriginalName = originalName;
                row.LayerType = layerType;
                row.Locked = locked;
                row.Visible = visible;
                row.Import = import;
                row.Hierarchy = hierarchy;
                row.InvertShapes = invertShapes;
                row.ToolpathingTemplate = toolpathingTemplate;
                row.Material = material;
                row.Thickness = thickness;
                row.CurrentJob = currentJob;
                this.Rows.Add(row);
                return row;
            }

            public LayerLibraryRow NewLayerLibraryRow()
            {
                return (LayerLibraryRow)this.NewRow();
            }

            public IEnumerator<LayerLibraryRow> GetEnumerator()
            {
                foreach (DataRow row in this.Rows)
                    yield return (LayerLibraryRow)row;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            protected override DataTable CreateInstance()
            {
                return new LayerLibraryDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LayerLibraryRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(LayerLibraryRow);
            }
        }

        public class LayerLibraryRow : DataRow
        {
            private readonly LayerLibraryDataTable tableLayerLibrary;

            internal LayerLibraryRow(DataRowBuilder builder)
                : base(builder)
            {
                this.tableLayerLibrary = (LayerLibraryDataTable)this.Table;
            }

            public int ID
            {
                get { return (int)this[this.tableLayerLibrary.IDColumn]; }
                set { this[this.tableLayerLibrary.IDColumn] = value; }
            }

            public string Name
            {
                get { return (string)this[this.tableLayerLibrary.NameColumn]; }
                set { this[this.tableLayerLibrary.NameColumn] = value; }
            }

            public string OriginalName
            {
                get { return (string)this[this.tableLayerLibrary.OriginalNameColumn]; }
                set { this[this.tableLayerLibrary.OriginalNameColumn] = value; }
            }

            public int LayerType
            {
                get { return (int)this[this.tableLayerLibrary.LayerTypeColumn]; }
                set { this[this.tableLayerLibrary.LayerTypeColumn] = value; }
            }

            public bool Locked
            {
                get { return (bool)this[this.tableLayerLibrary.LockedColumn]; }
                set { this[this.tableLayerLibrary.LockedColumn] = value; }
            }

            public bool Visible
            {
                get { return (bool)this[this.tableLayerLibrary.VisibleColumn]; }
                set { this[this.tableLayerLibrary.VisibleColumn] = value; }
            }

            public bool Import
            {
                get { return (bool)this[this.tableLayerLibrary.ImportColumn]; }
                set { this[this.tableLayerLibrary.ImportColumn] = value; }
            }

            public bool Hierarchy
            {
                get { return (bool)this[this.tableLayerLibrary.HierarchyColumn]; }
                set { this[this.tableLayerLibrary.HierarchyColumn] = value; }
            }

            public bool InvertShapes
            {
                get { return (bool)this[this.tableLayerLibrary.InvertShapesColumn]; }
                set { this[this.tableLayerLibrary.InvertShapesColumn] = value; }
            }

            public string ToolpathingTemplate
            {
                get { return (string)this[this.tableLayerLibrary.ToolpathingTemplateColumn]; }
                set { this[this.tableLayerLibrary.ToolpathingTemplateColumn] = (object)value ?? DBNull.Value; }
            }

            public string Material
            {
                get { return (string)this[this.tableLayerLibrary.MaterialColumn]; }
                set { this[this.tableLayerLibrary.MaterialColumn] = (object)value ?? DBNull.Value; }
            }

            public double Thickness
            {
                get { return (double)this[this.tableLayerLibrary.ThicknessColumn]; }
                set { this[this.tableLayerLibrary.ThicknessColumn] = value; }
            }

            public bool CurrentJob
            {
                get { return (bool)this[this.tableLayerLibrary.CurrentJobColumn]; }
                set { this[this.tableLayerLibrary.CurrentJobColumn] = value; }
            }

            public bool IsToolpathingTemplateNull()
            {
                return this.IsNull(this.tableLayerLibrary.ToolpathingTemplateColumn);
            }

            public bool IsMaterialNull()
            {
                return this.IsNull(this.tableLayerLibrary.MaterialColumn);
            }

            public bool IsThicknessNull()
            {
                return this.IsNull(this.tableLayerLibrary.ThicknessColumn);
            }
        }

        public class MaterialLibraryDataTable : DataTable, IEnumerable<MaterialLibraryRow>
        {
            private DataColumn columnMaterialID;
            private DataColumn columnMaterialName;
            private DataColumn columnMaterialThickness;
            private DataColumn columnMaterialWidth;
            private DataColumn columnMaterialHeight;
            private DataColumn columnQuantity;
            private DataColumn columnRemnant;

            public MaterialLibraryDataTable()
            {
                this.TableName = "MaterialLibrary";
                this.columnMaterialID = new DataColumn("MaterialID", typeof(int));
                this.columnMaterialID.AutoIncrement = true;
                this.columnMaterialID.AutoIncrementSeed = 1;
                this.columnMaterialID.AllowDBNull = false;
                this.columnMaterialID.Unique = true;
                this.Columns.Add(this.columnMaterialID);
                this.columnMaterialName = this.Columns.Add("MaterialName", typeof(string));
                this.columnMaterialThickness = this.Columns.Add("MaterialThickness", typeof(double));
                this.columnMaterialWidth = this.Columns.Add("MaterialWidth", typeof(double));
                this.columnMaterialHeight = this.Columns.Add("MaterialHeight", typeof(double));
                this.columnQuantity = this.Columns.Add("Quantity", typeof(int));
                this.columnRemnant = this.Columns.Add("Remnant", typeof(bool));
                this.columnRemnant.DefaultValue = false;
                this.PrimaryKey = new DataColumn[] { this.columnMaterialID };
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public MaterialLibraryRow this[int index]
            {
                get { return (MaterialLibraryRow)this.Rows[index]; }
            }

            public DataColumn MaterialIDColumn { get { return this.columnMaterialID; } }
            public DataColumn MaterialNameColumn { get { return this.columnMaterialName; } }
            public DataColumn MaterialThicknessColumn { get { return this.columnMaterialThickness; } }
            public DataColumn MaterialWidthColumn { get { return this.columnMaterialWidth; } }
            public DataColumn MaterialHeightColumn { get { return this.columnMaterialHeight; } }
            public DataColumn QuantityColumn { get { return this.columnQuantity; } }
            public DataColumn RemnantColumn { get { return this.columnRemnant; } }

            public MaterialLibraryRow AddMaterialLibraryRow(string materialName, double materialThickness, double materialWidth, double materialHeight, int quantity, bool remnant)
            {
                MaterialLibraryRow row = (MaterialLibraryRow)this.NewRow();
                row.MaterialName = materialName;
                row.MaterialThickness = materialThickness;
                row.MaterialWidth = materialWidth;
                row.MaterialHeight = materialHeight;
                row.Quantity = quantity;
                row.Remnant = remnant;
                this.Rows.Add(row);
                return row;
            }

            public MaterialLibraryRow FindByMaterialID(int materialID)
            {
                return (MaterialLibraryRow)this.Rows.Find(new object[] { materialID });
            }

            public IEnumerator<MaterialLibraryRow> GetEnumerator()
            {
                foreach (DataRow row in this.Rows)
                    yield return (MaterialLibraryRow)row;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            protected override DataTable CreateInstance()
            {
                return new MaterialLibraryDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MaterialLibraryRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(MaterialLibraryRow);
            }
        }

        public class MaterialLibraryRow : DataRow
        {
            private readonly MaterialLibraryDataTable tableMaterialLibrary;

            internal MaterialLibraryRow(DataRowBuilder builder)
                : base(builder)
            {
                this.tableMaterialLibrary = (MaterialLibraryDataTable)this.Table;
            }

            public int MaterialID
            {
                get { return (int)this[this.tableMaterialLibrary.MaterialIDColumn]; }
                set { this[this.tableMaterialLibrary.MaterialIDColumn] = value; }
            }

            public string MaterialName
            {
                get { return (string)this[this.tableMaterialLibrary.MaterialNameColumn]; }
                set { this[this.tableMaterialLibrary.MaterialNameColumn] = value; }
            }

            public double MaterialThickness
            {
                get { return (double)this[this.tableMaterialLibrary.MaterialThicknessColumn]; }
                set { this[this.tableMaterialLibrary.MaterialThicknessColumn] = value; }
            }

            public double MaterialWidth
            {
                get { return (double)this[this.tableMaterialLibrary.MaterialWidthColumn]; }
                set { this[this.tableMaterialLibrary.MaterialWidthColumn] = value; }
            }

            public double MaterialHeight
            {
                get { return (double)this[this.tableMaterialLibrary.MaterialHeightColumn]; }
                set { this[this.tableMaterialLibrary.MaterialHeightColumn] = value; }
            }

            public int Quantity
            {
                get { return (int)this[this.tableMaterialLibrary.QuantityColumn]; }
                set { this[this.tableMaterialLibrary.QuantityColumn] = value; }
            }

            public bool Remnant
            {
                get { return (bool)this[this.tableMaterialLibrary.RemnantColumn]; }
                set { this[this.tableMaterialLibrary.RemnantColumn] = value; }
            }

            public bool IsMaterialNameNull() { return this.IsNull(this.tableMaterialLibrary.MaterialNameColumn); }
            public bool IsMaterialThicknessNull() { return this.IsNull(this.tableMaterialLibrary.MaterialThicknessColumn); }
            public bool IsMaterialWidthNull() { return this.IsNull(this.tableMaterialLibrary.MaterialWidthColumn); }
            public bool IsMaterialHeightNull() { return this.IsNull(this.tableMaterialLibrary.MaterialHeightColumn); }
            public bool IsQuantityNull() { return this.IsNull(this.tableMaterialLibrary.QuantityColumn); }
            public bool IsRemnantNull() { return this.IsNull(this.tableMaterialLibrary.RemnantColumn); }
        }
    }
}
