using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using SettingsData;
using SettingsData.Engraving;
using SettingsData.Toolpathing;
using ToolShop;
using Xunit;

namespace Tests
{
    public class SettingsDataTests
    {
        /// <summary>Leaves the job with sheet 1 only, of the default material.</summary>
        private static void StartWithOneSheet()
        {
            foreach (int sheet in Globals.GetWorkSheets().Where(n => n != 1))
                Globals.WorksheetManager.DeleteWorkSheet(sheet);
            Globals.WorkSheet = 1;
        }

        private static Material LibraryMaterial(string name, double thickness, double width, double height, bool remnant = false)
        {
            var table = new ToolShopDataSet.MaterialLibraryDataTable();
            return new Material(table.AddMaterialLibraryRow(name, thickness, width, height, 1, remnant));
        }

        [Fact]
        public void FormMainHandsTheModulesItsCommandsAndAFirstSheet()
        {
            using (var main = new FormMain())
            {
                Assert.Same(main, Globals.MdiParent);
                Assert.Equal(typeof(FormMain), Globals.MainInterface);
                Assert.Null(Globals.Execute.Invoke(Globals.MdiParent, new object[] { "NOSUCHMODULE:REDRAW" }));
                Assert.Null(Globals.ActivateSelect.Invoke(Globals.MdiParent, null));
                Assert.Null(Globals.ExecuteMdiParent("REDRAW"));
                Assert.False(Globals.ModuleExists("SetupForm"));
                Assert.Contains(Globals.WorkSheet, Globals.GetWorkSheets());
                Assert.NotNull(Globals.CurrentMaterial);
            }
        }

        [Fact]
        public void WorksheetsAreAddedNumberedAndDeletedWithTheirEvents()
        {
            StartWithOneSheet();
            var events = new List<string>();
            EventHandler<SheetEventArgs> addedOrDeleted = (s, e) => events.Add("added/deleted " + e.SheetNumber);
            EventHandler numberChanged = (s, e) => events.Add("current " + Globals.WorkSheet);
            EventHandler currentDeleted = (s, e) => events.Add("current deleted");
            Globals.WorksheetManager.WorksheetAddedOrDeleted += addedOrDeleted;
            Globals.WorksheetManager.CurrentSheetNumberChanged += numberChanged;
            Globals.WorksheetManager.CurrentWorksheetDeleted += currentDeleted;
            try
            {
                // A new sheet takes the number after the highest and becomes current.
                Globals.AddWorkSheet(LibraryMaterial("MDF", 18, 2440, 1220));
                Assert.Equal(2, Globals.WorkSheet);
                Globals.AddWorkSheet(5, LibraryMaterial("ACRYLIC", 3, 1000, 500));
                Assert.Equal(2, Globals.WorkSheet);
                Globals.AddWorkSheet();
                Assert.Equal(6, Globals.WorkSheet);
                Assert.Equal("MDF", Globals.GetWorkSheetMaterial().Name);
                Assert.Equal(new[] { 1, 2, 5, 6 }, Globals.GetWorkSheets());
                Assert.Equal(5, Globals.GetNextWorkSheet(2));
                Assert.Equal(6, Globals.GetNextWorkSheet(6));
                Assert.Equal("5 - ACRYLIC 3mm", Globals.GetWorkSheetNameWithMaterialInfo(5));

                // Deleting the current sheet moves to the nearest, the higher on a tie.
                events.Clear();
                Globals.WorkSheet = 2;
                Globals.DeleteWorkSheet();
                Assert.Equal(1, Globals.WorkSheet);
                Globals.WorkSheet = 5;
                Globals.WorksheetManager.DeleteWorkSheet(1);
                Globals.AddWorkSheet(4, LibraryMaterial("MDF", 18, 2440, 1220));
                Globals.DeleteWorkSheet();
                Assert.Equal(6, Globals.WorkSheet);
                Assert.Equal(new[] { "current 2", "added/deleted 2", "current deleted", "current 1", "current 5",
                    "added/deleted 1", "added/deleted 4", "added/deleted 5", "current deleted", "current 6" }, events);

                // The sheet found for a material is the asked one if it fits, else the nearest.
                Assert.Equal(4, Globals.WorksheetManager.FindClosestWorkSheetByMaterialAndThickness("mdf", 18, 5));
                Assert.Equal(-1, Globals.WorksheetManager.FindClosestWorkSheetByMaterialAndThickness("MDF", 12, 6));
            }
            finally
            {
                Globals.WorksheetManager.WorksheetAddedOrDeleted -= addedOrDeleted;
                Globals.WorksheetManager.CurrentSheetNumberChanged -= numberChanged;
                Globals.WorksheetManager.CurrentWorksheetDeleted -= currentDeleted;
                Globals.WorkSheet = 1;
                StartWithOneSheet();
            }
        }

        [Fact]
        public void ANewMaterialOnTheCurrentSheetIsNoRotation()
        {
            StartWithOneSheet();
            var changes = new List<Material.ChangeType>();
            int materialChanged = 0;
            EventHandler<SheetEventArgs> properties = (s, e) => changes.Add(e.ChangeType);
            EventHandler material = (s, e) => materialChanged++;
            Globals.WorksheetManager.SheetPropertiesChanged += properties;
            Globals.WorksheetManager.CurrentWorksheetMaterialChanged += material;
            try
            {
                Material remnant = LibraryMaterial("MDF", 18, 600, 400, true);
                Globals.SetWorkSheetMaterial(remnant);
                Assert.Same(remnant, Globals.CurrentMaterial);
                Assert.Equal(Material.ChangeType.None, changes.Single());
                Assert.Equal(1, materialChanged);
                Assert.Equal(new[] { remnant.Id }, Globals.GetMaterialIDs(Globals.GetMaterialRemnants(PrintRange.AllPages)));
            }
            finally
            {
                Globals.WorksheetManager.SheetPropertiesChanged -= properties;
                Globals.WorksheetManager.CurrentWorksheetMaterialChanged -= material;
            }
        }

        [Fact]
        public void TheSheetsOfAJobFileComeBackWithTheCurrentOne()
        {
            StartWithOneSheet();
            Globals.AddWorkSheet(LibraryMaterial("PLY", 12, 2440, 1220));
            Globals.AddWorkSheet(LibraryMaterial("MDF", 18, 2440, 1220));
            Globals.WorkSheet = 2;
            MaterialSetSaveData_1_5_0 saved;
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, Globals.GetWorkSheetSaveData());
                stream.Position = 0;
                saved = (MaterialSetSaveData_1_5_0)new BinaryFormatter().Deserialize(stream);
            }
            MaterialSetSaveData_1_5_0_Proto proto = ProtoBuf.Serializer.DeepClone(Globals.GetWorkSheetSaveDataProto());

            StartWithOneSheet();
            Assert.True(Globals.SetWorkSheetData(saved));
            Assert.Equal(new[] { 1, 2, 3 }, Globals.GetWorkSheets());
            Assert.Equal(2, Globals.WorkSheet);
            Assert.Equal("PLY", Globals.GetWorkSheetMaterial(2).Name);

            StartWithOneSheet();
            Assert.True(Globals.SetWorkSheetData(proto));
            Assert.Equal(12, Globals.GetWorkSheetMaterial().Thickness);
            Assert.Equal(3, Globals.GetWorkSheets().Count);

            // Data without sheets is refused and the sheets stay.
            Assert.False(Globals.SetWorkSheetData(new MaterialSetSaveData_1_5_0()));
            Assert.Equal(3, Globals.GetWorkSheets().Count);
            StartWithOneSheet();
        }

        [Fact]
        public void LengthsAreShownAndTypedInTheUsersUnit()
        {
            UnitType units = Globals.UIUnits;
            int decimals = Globals.UIUnitsDecimals;
            try
            {
                Globals.UIUnits = UnitType.Inches;
                Globals.UIUnitsDecimals = 3;
                Assert.Equal(50.8, Units.toMM(2.0), 9);
                Assert.Equal(2.0, Units.fromMM(50.8), 9);
                Assert.Equal(25.4m, Units.toMM(1m));
                Assert.Equal(25.4f, (float)Units.toMM((object)1f), 4);
                Assert.Equal(1000.0, Units.toMM(1.0, UnitType.Meters), 9);
                Assert.Equal("in", Units.UnitPostfix);
                Assert.Equal("0.5", Units.GetString(12.7));
                Assert.Equal("0.500", Units.GetFString(12.7));
                Assert.Equal(1270.0, Units.FromUnitString("50"), 9);
                Assert.Equal(0.0, Units.FromUnitString("fifty"));
                Globals.UIUnits = UnitType.Millimeters;
                Assert.Equal("12,345.5", Units.GetNumberString(12345.5, System.Globalization.CultureInfo.InvariantCulture));
                Assert.Equal("12345.5", Units.GetNumberString(12345.5, new System.Globalization.NumberFormatInfo { NumberGroupSeparator = "" }));
            }
            finally
            {
                Globals.UIUnits = units;
                Globals.UIUnitsDecimals = decimals;
            }
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            double nudge = Globals.NudgeDistance;
            string snapshots = Globals.LayerSnapshotDirectory;
            try
            {
                Globals.NudgeDistance = 2.5;
                Globals.LayerSnapshotDirectory = "/tmp/snapshots";
                Globals.SaveToolShopProperties();
                var read = new SettingsData.Properties.Settings();
                Assert.Equal(2.5, read.NudgeDistance);
                Assert.Equal("/tmp/snapshots", read.LayerSnapshotDirectory);
            }
            finally
            {
                Globals.NudgeDistance = nudge;
                Globals.LayerSnapshotDirectory = snapshots;
                Globals.SaveToolShopProperties();
            }
        }

        [Fact]
        public void TheLayerLibraryFindsRowsByLayerJobAndMaterial()
        {
            using (var dataSet = new ToolShopDataSet())
            {
                var table = dataSet.LayerLibrary;
                table.AddLayerLibraryRow("CUT", "Cut", 1, false, true, true, false, false, "Profile", "MDF", 18, true);
                table.AddLayerLibraryRow("CUT", "Cut", 1, false, true, true, false, false, "Profile", "ACRYLIC", 3, false);
                var old = table.AddLayerLibraryRow("CUT", "Cut", 1, false, true, true, false, false, "Profile", "PLY", 12, true);
                old["OLD"] = true;
                DataRowView added = new DataView(table).AddNew();
                added["NAME"] = "ENGRAVE";
                added.EndEdit();

                var rows = (ToolShopDataSet.LayerLibraryRow[])table.Select("LAYER = 'CUT' AND OLD = FALSE", "NAME ASC, MATERIAL ASC, THICKNESS ASC");
                Assert.Equal(new[] { "ACRYLIC", "MDF" }, rows.Select(r => r.Material));
                var job = (ToolShopDataSet.LayerLibraryRow[])table.Select("OLD=FALSE AND CURRENTJOB=TRUE", "");
                Assert.Equal("MDF", job.Single().Material);
                var found = (ToolShopDataSet.LayerLibraryRow[])table.Select("LAYER = 'cut' AND MATERIAL = 'mdf' AND (THICKNESS = 18 OR THICKNESS = 18)", "");
                Assert.Equal(18, found.Single().Thickness);

                // A row added through a view gets the defaults: visible, imported, not old, no material.
                var engrave = table.Single(r => r.Name == "ENGRAVE");
                Assert.True(engrave.Visible && engrave.Import && !engrave.Locked);
                Assert.True(engrave.IsMaterialNull() && engrave.IsThicknessNull());
                Assert.Equal("THICKNESS", ToolShopDataSet.LayerLibraryTable.ThicknessColumn.ColumnName);
                Assert.Equal("TEMPLATEFILEPATH", ToolShopDataSet.LayerLibraryTable.ToolpathingTemplateColumn.ColumnName);
            }
        }

        [Fact]
        public void TheMaterialLibraryGivesRowsAndTheNextSheetForNesting()
        {
            string dir = Path.Combine(Path.GetTempPath(), "SettingsDataTests" + Guid.NewGuid().ToString("N"));
            string oldDir = SettingsData.Properties.Settings.Default.ToolShopDir;
            Directory.CreateDirectory(dir);
            try
            {
                var library = new ToolShopDataSet.MaterialLibraryDataTable();
                library.AddMaterialLibraryRow("MDF", 18, 2440, 1220, 5, false);
                library.AddMaterialLibraryRow("MDF", 18, 1200, 800, 1, true);
                library.AddMaterialLibraryRow("MDF", 18, 3000, 1500, 0, false);
                library.AddMaterialLibraryRow("MDF", 12, 2440, 1220, 5, false);
                library.AddMaterialLibraryRow("ACRYLIC", 3, 1000, 500, 2, false);
                library.WriteXml(Path.Combine(dir, MaterialLibrary.FileName), XmlWriteMode.WriteSchema);
                SettingsData.Properties.Settings.Default.ToolShopDir = dir;
                MaterialLibrary.Reload();

                Assert.Equal(5, MaterialLibrary.Count);
                Assert.Equal(3, MaterialLibrary.GetRows("mdf").Count(r => r.MaterialThickness == 18));
                Assert.Equal(new double[] { 18, 18, 18, 12 }, MaterialLibrary.FindByMaterialAndThickness("MDF", 15, false).Select(r => r.MaterialThickness));
                Assert.Empty(MaterialLibrary.FindByMaterialAndThickness("MDF", 15, true));
                var copy = new ToolShopDataSet.MaterialLibraryDataTable();
                MaterialLibrary.DatasetFill(copy);
                Assert.Equal(new[] { "MDF", "ACRYLIC" }, MaterialLibrary.DatasetDistinctMaterials(copy));
                Assert.Equal(new double[] { 18, 12 }, MaterialLibrary.DatasetGetMaterialThicknesses(copy, "MDF"));

                // The next sheet: in stock, not excluded, the smallest at least as big, else the biggest smaller.
                Material small = new Material(MaterialLibrary.FindByMaterialID(2));
                Assert.True(small.IsRemnant);
                Assert.Equal(2, Globals.FindNextMaterialLibraryRow(small, new List<int>()).MaterialID);
                Assert.Equal(1, Globals.FindNextMaterialLibraryRow(small, new List<int> { 2 }).MaterialID);
                Material big = new Material(MaterialLibrary.FindByMaterialID(3));
                Assert.Equal(1, Globals.FindNextMaterialLibraryRow(big, new List<int>()).MaterialID);
                Assert.Equal(2, Globals.FindNextMaterialLibraryRow(big, new List<int> { 1 }).MaterialID);
                Assert.Null(Globals.FindNextMaterialLibraryRow(big, new List<int> { 1, 2 }));
            }
            finally
            {
                SettingsData.Properties.Settings.Default.ToolShopDir = oldDir;
                MaterialLibrary.Reload();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LeadInAndLeadOutAreCopiedWithTheStrategyAndReportChanges()
        {
            var strategy = new ToolpathingStrategy();
            strategy.Leadin = new LeadinParameters { Type = LeadinType.Arc, Length = 5, Radius = 3, Angle = 45, ArcAngle = 90 };
            strategy.Leadout = new LeadoutParameters { Type = LeadinType.Line, Length = 2, IgnoreRestrictions = true };
            var changed = new List<string>();
            strategy.Leadin.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            strategy.Leadin.Length = 5;
            strategy.Leadin.Radius = 4;
            strategy.Leadin.Type = LeadinType.Spiral;
            Assert.Equal(new[] { "Radius", "Type" }, changed);

            var copy = new ToolpathingStrategy(strategy);
            Assert.NotSame(strategy.Leadin, copy.Leadin);
            Assert.NotSame(strategy.Leadout, copy.Leadout);
            copy.Leadin.Length = 9;
            Assert.Equal(2, changed.Count);
            Assert.Equal(5, strategy.Leadin.Length);
            Assert.Equal(LeadinType.Spiral, copy.Leadin.Type);
            Assert.Equal(45, copy.Leadin.Angle);
            Assert.True(copy.Leadout.IgnoreRestrictions);
        }

        [Fact]
        public void AStrategysToolsAreBuiltFromTheirParametersAndSurviveSaving()
        {
            var parameters = new List<ToolParameter>
            {
                new ToolParameter(ToolParameter.ToolName),
                new ToolParameter(ToolParameter.ToolNumber),
                new ToolParameter(ToolParameter.CutWidth),
                new ToolParameter(ToolParameter.SharpCorners)
            };
            Type toolType = ToolTypeBuilder.GenerateToolType(parameters, 1);
            Assert.Same(toolType, ToolTypeBuilder.GenerateToolType(parameters.AsEnumerable().Reverse().Reverse().ToList(), 1));
            Assert.Equal(typeof(double), toolType.GetProperty(ToolParameter.CutWidth.Name).PropertyType);
            Assert.Equal(typeof(int), toolType.GetProperty(ToolParameter.ToolNumber.Name).PropertyType);
            var displayed = ToolTypeBuilder.GenerateToolType(parameters, true, 1).GetProperty(ToolParameter.CutWidth.Name);
            Assert.Equal("Cut Width", ((DisplayNameAttribute)displayed.GetCustomAttributes(typeof(DisplayNameAttribute), false).Single()).DisplayName);

            var strategy = new ToolpathingStrategy { MainTool = Activator.CreateInstance(toolType), MainToolChangerNumber = 3, RampingOption = RampingOptions.LinearRamping };
            toolType.GetProperty(ToolParameter.CutWidth.Name).SetValue(strategy.MainTool, 3.2, null);
            Assert.Equal(3.2, ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double?)));
            Assert.Equal(3, ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.CutWidth.Name, typeof(int)));
            Assert.Null(ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.Depth.Name, typeof(double)));
            Assert.Null(ToolParameter.GetPropertyValue(strategy.PrepiercingTool, ToolParameter.CutWidth.Name, typeof(double)));

            ToolpathingStrategy read;
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, strategy);
                stream.Position = 0;
                read = (ToolpathingStrategy)new BinaryFormatter().Deserialize(stream);
            }
            Assert.Equal(3.2, ToolParameter.GetPropertyValue(read.MainTool, ToolParameter.CutWidth.Name, typeof(double)));
            Assert.Equal(3, read.MainToolChangerNumber);
            Assert.Null(read.PrepiercingTool);
            var info = (System.Runtime.Serialization.SerializationInfo)typeof(ToolpathingStrategy)
                .GetMember("Info", System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Cast<System.Reflection.FieldInfo>().Single().GetValue(read);
            Assert.Equal(3.2, info.GetValue(ToolpathingStrategy.MainPrefix + ToolParameter.CutWidth.Name, typeof(double)));

            var proto = ProtoBuf.Serializer.DeepClone(new ToolpathingStrategy_Proto(strategy));
            var fromProto = new ToolpathingStrategy(proto);
            Assert.Equal(3.2, ToolParameter.GetPropertyValue(fromProto.MainTool, ToolParameter.CutWidth.Name, typeof(double)));
            Assert.Equal(RampingOptions.LinearRamping, fromProto.RampingOption);

            var engraving = new EngravingStrategy { Tool = ToolpathingStrategy.CopyTool(strategy.MainTool), EngravingPattern = EngravingPattern.Raster };
            var engravingRead = new EngravingStrategy(ProtoBuf.Serializer.DeepClone(new EngravingStrategy_Proto_2_0(engraving)));
            Assert.Equal(EngravingPattern.Raster, engravingRead.EngravingPattern);
            Assert.Equal(3.2, ToolParameter.GetPropertyValue(engravingRead.Tool, ToolParameter.CutWidth.Name, typeof(double)));
        }

        [Fact]
        public void ToolTypesAreAlikeByTheirParametersAndWarnedAbout()
        {
            var router = new List<ToolParameter> { new ToolParameter(ToolParameter.ToolName), new ToolParameter(ToolParameter.ToolNumber), new ToolParameter(ToolParameter.CutWidth) };
            var renamed = router.Select(p => new ToolParameter(p) { DisplayName = "x" + p.DisplayName }).Reverse().ToList();
            Assert.True(ToolTypeBuilder.EquivalentTemplates(router, renamed));
            Assert.False(ToolTypeBuilder.EquivalentTemplates(router, router.Take(2).ToList()));

            Assert.Empty(ToolTypeBuilder.GenerateWarnings(router));
            var confusing = new List<ToolParameter> { new ToolParameter(ToolParameter.CutWidth), new ToolParameter(ToolParameter.CutWidth), new ToolParameter(ToolParameter.Depth) { Code = "D" } };
            Assert.Equal(4, ToolTypeBuilder.GenerateWarnings(confusing).Count);
        }

        [Fact]
        public void TemplatesAreFoundByLibraryAndDefaultItemsByMaterial()
        {
            string dir = Path.Combine(Path.GetTempPath(), "SettingsDataTests" + Guid.NewGuid().ToString("N"));
            string oldDir = SettingsData.Properties.Settings.Default.ToolShopDir;
            Directory.CreateDirectory(dir);
            try
            {
                var library = new ToolpathingTemplates();
                library.Templates.Add("Outside 6mm", new ToolpathingStrategy { MainToolChangerNumber = 2 });
                library.Templates.Add("Engrave", new ToolpathingStrategy { MainToolChangerNumber = 5 });
                using (var stream = File.Create(Path.Combine(dir, AllTemplates.ToolpathingFile)))
                    new BinaryFormatter().Serialize(stream, library);
                SettingsData.Properties.Settings.Default.ToolShopDir = dir;

                Assert.Equal(2, AllTemplates.LoadToolpathingTemplates().Templates["Outside 6mm"].MainToolChangerNumber);
                Assert.Equal(5, AllTemplates.LoadToolpathingTemplates().CurrentStrategy.MainToolChangerNumber);
                Assert.Empty(AllTemplates.LoadCentrelineTemplates().Templates);
                IList<TemplateMapItem> master = AllTemplates.LoadMasterTemplates().GetMachiningTemplates();
                Assert.Equal(new[] { false, true, true }, master.Select(TemplateCategories.IsTemplateItem));
                Assert.Equal(TemplateCategory.Toolpath, master[1].Category);

                // A category entry of the master list shows as a heading with its new, default and empty entries.
                TemplateCategory marker = master[0].Category;
                var defaultEntry = new TemplateMapItemDisplay(null, "d", "", TemplateCategories.GetDefaultCategoryFromCategory(marker));
                Assert.True(TemplateCategories.IsDefaultItem(defaultEntry));
                Assert.Equal(marker, TemplateCategories.GetCategoryFromDefaultDisplayCategory(defaultEntry.Category));
                Assert.True(TemplateCategories.IsNewItem(new TemplateMapItemDisplay(null, "n", "", TemplateCategories.GetNewCategoryFromCategory(marker))));
                Assert.False(TemplateCategories.IsTemplateItem(defaultEntry));

                // A layer's default item names the category whose material template decides.
                TemplateCategory category;
                Assert.True(TemplateCategories.IsDefaultItem(TemplateCategories.GetDefaultItemFromCategory(TemplateCategory.Toolpath), out category));
                Assert.Equal(TemplateCategory.Toolpath, category);
                Assert.False(TemplateCategories.IsDefaultItem("Outside 6mm", out category));
                var materialTemplates = new MaterialTemplates(new[]
                {
                    new MaterialTemplate { Material = "MDF", MinimumThickness = 0, MaximumThickness = 12, Category = TemplateCategory.Toolpath, TemplateName = "Engrave" },
                    new MaterialTemplate { Material = "MDF", MinimumThickness = 12, MaximumThickness = 25, Category = TemplateCategory.Toolpath, TemplateName = "Outside 6mm" }
                });
                string lookedFor;
                Assert.Equal("Outside 6mm", materialTemplates.DatasetGetTemplateByMaterialAndThickness("mdf", 18, TemplateCategory.Toolpath, out lookedFor));
                Assert.Null(materialTemplates.DatasetGetTemplateByMaterialAndThickness("MDF", 30, TemplateCategory.Toolpath, out lookedFor));
                Assert.Null(materialTemplates.DatasetGetTemplateByMaterialAndThickness("MDF", 18, TemplateCategory.Contour, out lookedFor));
            }
            finally
            {
                SettingsData.Properties.Settings.Default.ToolShopDir = oldDir;
                Directory.Delete(dir, true);
            }
        }
    }
}
