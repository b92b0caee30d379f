using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using SettingsData.Toolpathing;

namespace SettingsData
{
    /// <summary>
    /// A library of toolpathing templates: the strategies by name and the current one.
    /// </summary>
    [Serializable]
    public class ToolpathingTemplates
    {
        private readonly Dictionary<string, ToolpathingStrategy> templates = new Dictionary<string, ToolpathingStrategy>();
        private string currentName;

        public IDictionary<string, ToolpathingStrategy> Templates
        {
            get { return templates; }
        }

        /// <summary>The chosen template; the first by name when none is chosen; a new strategy in an empty library.</summary>
        public ToolpathingStrategy CurrentStrategy
        {
            get
            {
                ToolpathingStrategy strategy;
                if (currentName != null && templates.TryGetValue(currentName, out strategy))
                    return strategy;
                string first = templates.Keys.OrderBy(k => k, StringComparer.OrdinalIgnoreCase).FirstOrDefault();
                return first == null ? new ToolpathingStrategy() : templates[first];
            }
        }
    }

    /// <summary>
    /// The template libraries, each kept in its file in the data folder: the toolpathing,
    /// centreline, drill point and text templates. A library is read again when its file
    /// changed. LoadMasterTemplates gives all of them together with the master list of
    /// machining templates.
    /// </summary>
    public class AllTemplates
    {
        internal const string ToolpathingFile = "ToolpathingTemplates.dat";
        internal const string CentrelineFile = "CentrelineTemplates.dat";
        internal const string DrillPointFile = "DrillPointTemplates.dat";
        internal const string TextFile = "TextTemplates.dat";
        internal const string NestingFile = "NestTempMan.xml";

        private static readonly object templatesLockObject = new object();
        private static readonly Dictionary<string, KeyValuePair<DateTime, ToolpathingTemplates>> loaded = new Dictionary<string, KeyValuePair<DateTime, ToolpathingTemplates>>();

        /// <summary>Held while the libraries are read or walked.</summary>
        public static object TemplatesLockObject
        {
            get { return templatesLockObject; }
        }

        public static ToolpathingTemplates LoadToolpathingTemplates()
        {
            return Load(ToolpathingFile);
        }

        public static ToolpathingTemplates LoadCentrelineTemplates()
        {
            return Load(CentrelineFile);
        }

        public static ToolpathingTemplates LoadDrillPointTemplates()
        {
            return Load(DrillPointFile);
        }

        public static ToolpathingTemplates LoadTextTemplates()
        {
            return Load(TextFile);
        }

        /// <summary>
        /// The nesting templates, read afresh from their XML file on each call. While none have
        /// been saved, none and a new current strategy.
        /// </summary>
        public static ArtNesting.NestingStrategyMap LoadNestingTemplates()
        {
            lock (templatesLockObject)
            {
                if (!File.Exists(Globals.GetFullPath(NestingFile)))
                    return new ArtNesting.NestingStrategyMap { CurrentStrategy = new ArtNesting.SearchStrategy() };
                using (FileStream stream = File.OpenRead(Globals.GetFullPath(NestingFile)))
                {
                    return (ArtNesting.NestingStrategyMap)new XmlSerializer(typeof(ArtNesting.NestingStrategyMap)).Deserialize(stream);
                }
            }
        }

        public static void SaveNestingTemplates(ArtNesting.NestingStrategyMap templates)
        {
            lock (templatesLockObject)
            {
                using (FileStream stream = File.Create(Globals.GetFullPath(NestingFile)))
                {
                    new XmlSerializer(typeof(ArtNesting.NestingStrategyMap)).Serialize(stream, templates);
                }
            }
        }

        /// <summary>All libraries, as they are now.</summary>
        public static AllTemplates LoadMasterTemplates()
        {
            return new AllTemplates
            {
                ToolpathingTemplates = LoadToolpathingTemplates(),
                CentrelineTemplates = LoadCentrelineTemplates(),
                DrillPointTemplates = LoadDrillPointTemplates(),
                TextTemplates = LoadTextTemplates()
            };
        }

        /// <summary>The name the lists give a category.</summary>
        public static string CategoryName(TemplateCategoryDisplay category)
        {
            return TemplateCategories.Describe(category);
        }

        private static ToolpathingTemplates Load(string fileName)
        {
            string path = Globals.GetFullPath(fileName);
            DateTime written = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            lock (templatesLockObject)
            {
                KeyValuePair<DateTime, ToolpathingTemplates> entry;
                if (loaded.TryGetValue(path, out entry) && entry.Key == written)
                    return entry.Value;
                ToolpathingTemplates templates = null;
                if (written != DateTime.MinValue)
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new GenericArtSerializationBinder();
                        templates = formatter.Deserialize(stream) as ToolpathingTemplates;
                    }
                }
                templates = templates ?? new ToolpathingTemplates();
                loaded[path] = new KeyValuePair<DateTime, ToolpathingTemplates>(written, templates);
                return templates;
            }
        }

        public ToolpathingTemplates ToolpathingTemplates { get; private set; }

        public ToolpathingTemplates CentrelineTemplates { get; private set; }

        public ToolpathingTemplates DrillPointTemplates { get; private set; }

        public ToolpathingTemplates TextTemplates { get; private set; }

        /// <summary>
        /// The master list: the general automatic (by material) category, then every template of
        /// the libraries, each under its category.
        /// </summary>
        public IList<TemplateMapItem> GetMachiningTemplates()
        {
            List<TemplateMapItem> items = new List<TemplateMapItem>();
            items.Add(new TemplateMapItem(CategoryName(TemplateCategoryDisplay.AutoCalcCategory), CategoryName(TemplateCategoryDisplay.AutoCalcCategory),
                TemplateCategory.DefaultAutoCalc, null));
            AddTemplates(items, ToolpathingTemplates, TemplateCategory.Toolpath);
            AddTemplates(items, CentrelineTemplates, TemplateCategory.Contour);
            AddTemplates(items, DrillPointTemplates, TemplateCategory.Drill);
            AddTemplates(items, TextTemplates, TemplateCategory.Text);
            return items;
        }

        private static void AddTemplates(List<TemplateMapItem> items, ToolpathingTemplates library, TemplateCategory category)
        {
            string categoryName = CategoryName(TemplateCategories.GetDisplayCategoryFromCategory(category));
            foreach (KeyValuePair<string, ToolpathingStrategy> template in library.Templates.OrderBy(t => t.Key, StringComparer.OrdinalIgnoreCase))
                items.Add(new TemplateMapItem(template.Key, categoryName + "\\" + template.Key, category, template.Value));
        }
    }

    /// <summary>
    /// Which template a material of a thickness range uses in a category.
    /// </summary>
    [Serializable]
    public class MaterialTemplate
    {
        public string Material { get; set; }

        public double MinimumThickness { get; set; }

        public double MaximumThickness { get; set; }

        public TemplateCategory Category { get; set; }

        public string TemplateName { get; set; }

        /// <summary>The material templates of a settings file; none without the file.</summary>
        public static List<MaterialTemplate> ReadSettings(string path)
        {
            if (!File.Exists(path))
                return new List<MaterialTemplate>();
            using (FileStream stream = File.OpenRead(path))
            {
                return (List<MaterialTemplate>)new XmlSerializer(typeof(List<MaterialTemplate>)).Deserialize(stream);
            }
        }
    }

    /// <summary>The material templates the system knows: which template each material and thickness uses.</summary>
    public class MaterialTemplates
    {
        private readonly List<MaterialTemplate> templates;

        public MaterialTemplates()
        {
            this.templates = new List<MaterialTemplate>();
        }

        public MaterialTemplates(IEnumerable<MaterialTemplate> templates)
        {
            this.templates = new List<MaterialTemplate>(templates);
        }

        /// <summary>
        /// The template of a category for a material (any case) and a thickness within the
        /// range, the first that fits; null when none does. What was looked for is given out.
        /// </summary>
        public string DatasetGetTemplateByMaterialAndThickness(string material, double thickness, TemplateCategory category, out string lookedFor)
        {
            lookedFor = "the " + category + " material templates";
            foreach (MaterialTemplate template in templates)
            {
                if (template.Category == category
                    && string.Equals(template.Material, material, StringComparison.OrdinalIgnoreCase)
                    && thickness >= template.MinimumThickness && thickness <= template.MaximumThickness)
                    return template.TemplateName;
            }
            return null;
        }
    }
}
