using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ArtNesting;
using SettingsData;
using Xunit;

namespace Tests
{
    public class DataToolsTests
    {
        [Fact]
        public void NestingTemplatesAreSavedAndReadBackFromTheirFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "DataToolsTests" + Guid.NewGuid().ToString("N"));
            string oldDir = SettingsData.Properties.Settings.Default.ToolShopDir;
            Directory.CreateDirectory(dir);
            try
            {
                SettingsData.Properties.Settings.Default.ToolShopDir = dir;
                // None saved yet: the nesting window falls back to a new map on this exception.
                Assert.Throws<FileNotFoundException>(() => AllTemplates.LoadNestingTemplates());

                var map = new NestingStrategyMap();
                var sheets = new SearchStrategy { Gap = 8, MultiSheetNesting = true };
                sheets.SetInternalFields(RailCutDirection.UpLeft, 8, 150, 2.5, 4, ToolpathByOptions.ByTemplate, "RAIL", "RAILCUT");
                sheets.HasRailCut = true;
                map.Strategies.Add("SHEETS", sheets);
                map.Strategies.Add("PLAIN", new SearchStrategy());
                map.CurrentStrategy = new SearchStrategy(sheets) { Gap = 3 };
                AllTemplates.SaveNestingTemplates(map);

                NestingStrategyMap read = AllTemplates.LoadNestingTemplates();

                Assert.Equal(new[] { "PLAIN", "SHEETS" }, read.Strategies.Keys.OrderBy(k => k));
                SearchStrategy back = read.Strategies["SHEETS"];
                Assert.True(back.HasRailCut);
                Assert.True(back.MultiSheetNesting);
                Assert.Equal(RailCutDirection.UpLeft, back.RailCutDirection);
                Assert.Equal(ToolpathByOptions.ByTemplate, back.ByTemplateOrLayer);
                Assert.Equal("RAIL", back.RailCutToolpathingStrategyName);
                Assert.Equal("RAILCUT", back.RailCutLayerName);
                Assert.Equal(150, back.MinRemnantWidth);
                Assert.Equal(2.5, back.PartClearance);
                Assert.Equal(4, back.OvercutDistance);
                Assert.Equal(3, read.CurrentStrategy.Gap);
                Assert.Equal(8, back.Gap);
            }
            finally
            {
                SettingsData.Properties.Settings.Default.ToolShopDir = oldDir;
                Directory.Delete(dir, true);
            }
        }
    }
}
