using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SettingsData
{
    /// <summary>What kind of template, or template list entry, something is.</summary>
    public enum TemplateCategory
    {
        None,
        Undefined,
        Unknown,
        TemplatePath,
        Toolpathing,
        Centreline,
        DrillPoints,
        Text,
        Toolpath,
        Contour,
        Drill,
        Stripper,
        Tube,
        Engrave,
        Tappress,
        MachiningStrategyTemplates,
        ProfilingStrategyTemplates,
        PocketingStrategyTemplates,
        DrillingStrategyTemplates,
        EngravingStrategyTemplates,
        VCarvingStrategyTemplates,
        PersonalToolpathTemplates,
        ProductLibraryToolpathTemplates,
        ToolpathStrategy,
        ToolpathingStrategies,
        ToolpathingStrategies2D,
        ToolpathingStrategies3D,
        ToolpathingStrategiesLaser,
        EngraveStrategy,
        EngravingStrategies2D,
        EngravingStrategies3D,
        LeadInOut,
        TabPoints,
        TagPoints,
        Font,
        Hyperlink,
        DefaultAutoCalc,
        DefaultAutoCalcMLE,
        DefaultAutoCalcPlasma,
        DefaultAutoCalcPlasmaMLE,
        DefaultAutoCalcOxyFuel,
        DefaultAutoCalcOxyFuelMLE
    }

    /// <summary>
    /// The categories of the template lists' entries. Those named like a TemplateCategory stand
    /// for it; each automatic (by material and thickness) category has a header, a "new" entry,
    /// a default entry and an "empty" entry.
    /// </summary>
    public enum TemplateCategoryDisplay
    {
        [Description("None")] NoneCategory,
        [Description("Unknown")] DefaultCategory1000,
        [Description("(empty)")] EmptyCategory1002,
        [Description("Templates")] TemplateCategory,
        [Description("Toolpath strategy")] ToolpathStrategy,
        [Description("Toolpathing strategies")] ToolpathingStrategies,
        [Description("2D toolpathing strategies")] ToolpathingStrategies2D,
        [Description("3D toolpathing strategies")] ToolpathingStrategies3D,
        [Description("Laser toolpathing strategies")] ToolpathingStrategiesLaser,
        [Description("Engrave strategy")] EngraveStrategy,
        [Description("2D engraving strategies")] EngravingStrategies2D,
        [Description("3D engraving strategies")] EngravingStrategies3D,
        [Description("Lead in/out")] LeadInOut,
        [Description("Tab points")] TabPoints,
        [Description("Tag points")] TagPoints,
        [Description("Font")] Font,
        [Description("Hyperlink")] Hyperlink,
        [Description("Automatic by material")] AutoCalcCategory,
        [Description("Automatic by material (MLE)")] AutoCalcMLECategory,
        [Description("Automatic by material, plasma")] AutoCalcPlasmaCategory,
        [Description("Automatic by material, plasma (MLE)")] AutoCalcPlasmaMLECategory,
        [Description("Automatic by material, oxy-fuel")] AutoCalcOxyFuelCategory,
        [Description("Automatic by material, oxy-fuel (MLE)")] AutoCalcOxyFuelMLECategory,
        [Description("<Default by material>")] DefaultAutoCalc,
        [Description("<Default by material (MLE)>")] DefaultAutoCalcMLE,
        [Description("<Default by material, plasma>")] DefaultAutoCalcPlasma,
        [Description("<Default by material, plasma (MLE)>")] DefaultAutoCalcPlasmaMLE,
        [Description("<Default by material, oxy-fuel>")] DefaultAutoCalcOxyFuel,
        [Description("<Default by material, oxy-fuel (MLE)>")] DefaultAutoCalcOxyFuelMLE,
        [Description("<New material template>")] NewAutoCalc,
        [Description("<New material template (MLE)>")] NewAutoCalcMLE,
        [Description("<New material template, plasma>")] NewAutoCalcPlasma,
        [Description("<New material template, plasma (MLE)>")] NewAutoCalcPlasmaMLE,
        [Description("<New material template, oxy-fuel>")] NewAutoCalcOxyFuel,
        [Description("<New material template, oxy-fuel (MLE)>")] NewAutoCalcOxyFuelMLE,
        [Description("<No template>")] EmptyAutoCalc,
        [Description("<No template (MLE)>")] EmptyAutoCalcMLE,
        [Description("<No template, plasma>")] EmptyAutoCalcPlasma,
        [Description("<No template, plasma (MLE)>")] EmptyAutoCalcPlasmaMLE,
        [Description("<No template, oxy-fuel>")] EmptyAutoCalcOxyFuel,
        [Description("<No template, oxy-fuel (MLE)>")] EmptyAutoCalcOxyFuelMLE
    }

    /// <summary>
    /// One entry of the master template list: a template (a toolpathing or engraving strategy)
    /// with its name and category, or, without a template, a category the list shows as a group.
    /// </summary>
    public class TemplateMapItem
    {
        public TemplateMapItem(string name, string categorizedName, TemplateCategory category, object template)
        {
            this.Name = name;
            this.CategorizedName = categorizedName;
            this.Category = category;
            this.Template = template;
        }

        public string Name { get; private set; }

        /// <summary>The category's name, a backslash and the name.</summary>
        public string CategorizedName { get; private set; }

        public TemplateCategory Category { get; private set; }

        /// <summary>The strategy, or null for a category entry.</summary>
        public object Template { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// An entry of a template list as shown: its name, category name and display category, and
    /// what it stands for (a TemplateMapItem, or null for a heading or a special entry).
    /// </summary>
    public class TemplateMapItemDisplay
    {
        public TemplateMapItemDisplay()
        {
        }

        public TemplateMapItemDisplay(TemplateMapItemDisplay other)
        {
            this.Template = other.Template;
            this.Name = other.Name;
            this.CategorizedName = other.CategorizedName;
            this.Category = other.Category;
        }

        /// <summary>An entry for what another shown entry stands for.</summary>
        public TemplateMapItemDisplay(TemplateMapItemDisplay template, string name, string categorizedName, TemplateCategoryDisplay category)
        {
            this.Template = template == null ? null : template.Template;
            this.Name = name;
            this.CategorizedName = categorizedName;
            this.Category = category;
        }

        /// <summary>An entry for a template of the master list.</summary>
        public TemplateMapItemDisplay(TemplateMapItem template, string name, string categorizedName, TemplateCategory category)
        {
            this.Template = template;
            this.Name = name;
            this.CategorizedName = categorizedName;
            this.Category = TemplateCategories.GetDisplayCategoryFromCategory(category);
        }

        /// <summary>The TemplateMapItem the entry stands for, or null.</summary>
        public object Template { get; set; }

        public string Name { get; set; }

        public string CategorizedName { get; set; }

        public TemplateCategoryDisplay Category { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The rules between template categories and the entries of the template lists. A layer's
    /// template may be a "default item": the name of a category's default entry, which stands for
    /// the template the material templates give for the layer's material and thickness.
    /// </summary>
    public static class TemplateCategories
    {
        public const string PersonalCategoryDescription = "Personal";
        public const string ProductLibraryCategoryDescription = "Product Library";
        public const string NoneValueDescription = "None";
        public const string UnknownValueDescription = "Unknown";

        private static readonly TemplateCategory[] AutoCalc =
        {
            TemplateCategory.DefaultAutoCalc, TemplateCategory.DefaultAutoCalcMLE,
            TemplateCategory.DefaultAutoCalcPlasma, TemplateCategory.DefaultAutoCalcPlasmaMLE,
            TemplateCategory.DefaultAutoCalcOxyFuel, TemplateCategory.DefaultAutoCalcOxyFuelMLE
        };
        private static readonly TemplateCategoryDisplay[] Headers =
        {
            TemplateCategoryDisplay.AutoCalcCategory, TemplateCategoryDisplay.AutoCalcMLECategory,
            TemplateCategoryDisplay.AutoCalcPlasmaCategory, TemplateCategoryDisplay.AutoCalcPlasmaMLECategory,
            TemplateCategoryDisplay.AutoCalcOxyFuelCategory, TemplateCategoryDisplay.AutoCalcOxyFuelMLECategory
        };
        private static readonly TemplateCategoryDisplay[] Defaults =
        {
            TemplateCategoryDisplay.DefaultAutoCalc, TemplateCategoryDisplay.DefaultAutoCalcMLE,
            TemplateCategoryDisplay.DefaultAutoCalcPlasma, TemplateCategoryDisplay.DefaultAutoCalcPlasmaMLE,
            TemplateCategoryDisplay.DefaultAutoCalcOxyFuel, TemplateCategoryDisplay.DefaultAutoCalcOxyFuelMLE
        };
        private static readonly TemplateCategoryDisplay[] News =
        {
            TemplateCategoryDisplay.NewAutoCalc, TemplateCategoryDisplay.NewAutoCalcMLE,
            TemplateCategoryDisplay.NewAutoCalcPlasma, TemplateCategoryDisplay.NewAutoCalcPlasmaMLE,
            TemplateCategoryDisplay.NewAutoCalcOxyFuel, TemplateCategoryDisplay.NewAutoCalcOxyFuelMLE
        };
        private static readonly TemplateCategoryDisplay[] Empties =
        {
            TemplateCategoryDisplay.EmptyAutoCalc, TemplateCategoryDisplay.EmptyAutoCalcMLE,
            TemplateCategoryDisplay.EmptyAutoCalcPlasma, TemplateCategoryDisplay.EmptyAutoCalcPlasmaMLE,
            TemplateCategoryDisplay.EmptyAutoCalcOxyFuel, TemplateCategoryDisplay.EmptyAutoCalcOxyFuelMLE
        };

        /// <summary>The description of an entry category, as the lists show it.</summary>
        internal static string Describe(TemplateCategoryDisplay category)
        {
            DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(
                typeof(TemplateCategoryDisplay).GetField(category.ToString()), typeof(DescriptionAttribute));
            return description == null ? category.ToString() : description.Description;
        }

        /// <summary>
        /// The heading a category's templates are listed under: the automatic categories'
        /// headers, the display category of the same name, or the plain template heading.
        /// </summary>
        public static TemplateCategoryDisplay GetDisplayCategoryFromCategory(TemplateCategory category)
        {
            int index = Array.IndexOf(AutoCalc, category);
            if (index >= 0)
                return Headers[index];
            TemplateCategoryDisplay display;
            if (Enum.TryParse(category.ToString(), out display))
                return display;
            switch (category)
            {
                case TemplateCategory.Toolpath:
                case TemplateCategory.Contour:
                case TemplateCategory.Drill:
                case TemplateCategory.Stripper:
                case TemplateCategory.Tube:
                case TemplateCategory.Toolpathing:
                case TemplateCategory.Centreline:
                case TemplateCategory.DrillPoints:
                case TemplateCategory.Text:
                    return TemplateCategoryDisplay.ToolpathingStrategies;
                case TemplateCategory.Engrave:
                case TemplateCategory.Tappress:
                    return TemplateCategoryDisplay.EngravingStrategies2D;
                default:
                    return TemplateCategoryDisplay.TemplateCategory;
            }
        }

        /// <summary>The entry that makes a new material template of an automatic category.</summary>
        public static TemplateCategoryDisplay GetNewCategoryFromCategory(TemplateCategory category)
        {
            return News[AutoCalcIndex(category)];
        }

        /// <summary>The default entry of an automatic category.</summary>
        public static TemplateCategoryDisplay GetDefaultCategoryFromCategory(TemplateCategory category)
        {
            return Defaults[AutoCalcIndex(category)];
        }

        /// <summary>The "no template" entry of an automatic category.</summary>
        public static TemplateCategoryDisplay GetEmptyCategoryFromCategory(TemplateCategory category)
        {
            return Empties[AutoCalcIndex(category)];
        }

        /// <summary>The automatic category of any category: its own, or the general one.</summary>
        private static int AutoCalcIndex(TemplateCategory category)
        {
            return Math.Max(0, Array.IndexOf(AutoCalc, category));
        }

        public static TemplateCategory GetCategoryFromDefaultDisplayCategory(TemplateCategoryDisplay category)
        {
            int index = Array.IndexOf(Defaults, category);
            return index < 0 ? TemplateCategory.Unknown : AutoCalc[index];
        }

        public static TemplateCategory GetCategoryFromNewDisplayCategory(TemplateCategoryDisplay category)
        {
            int index = Array.IndexOf(News, category);
            return index < 0 ? TemplateCategory.Unknown : AutoCalc[index];
        }

        /// <summary>The name of a category's default item, as a layer's template names it.</summary>
        public static string GetDefaultItemFromCategory(TemplateCategory category)
        {
            int index = Array.IndexOf(AutoCalc, category);
            if (index >= 0)
                return Describe(Defaults[index]);
            return "<Default " + category + ">";
        }

        /// <summary>True when the entry is a default entry.</summary>
        public static bool IsDefaultItem(TemplateMapItemDisplay item)
        {
            return item != null && Array.IndexOf(Defaults, item.Category) >= 0;
        }

        /// <summary>True when the name is a category's default item; the category is given out.</summary>
        public static bool IsDefaultItem(string name, out TemplateCategory category)
        {
            foreach (TemplateCategory candidate in Enum.GetValues(typeof(TemplateCategory)))
            {
                if (name == GetDefaultItemFromCategory(candidate))
                {
                    category = candidate;
                    return true;
                }
            }
            category = TemplateCategory.None;
            return false;
        }

        /// <summary>True when the entry makes a new material template.</summary>
        public static bool IsNewItem(TemplateMapItemDisplay item)
        {
            return item != null && Array.IndexOf(News, item.Category) >= 0;
        }

        /// <summary>True when the entry stands for a template, not a heading or special entry.</summary>
        public static bool IsTemplateItem(TemplateMapItemDisplay item)
        {
            TemplateMapItem template = item == null ? null : item.Template as TemplateMapItem;
            return template != null && IsTemplateItem(template);
        }

        public static bool IsTemplateItem(TemplateMapItem item)
        {
            return item != null && item.Template != null;
        }
    }
}
