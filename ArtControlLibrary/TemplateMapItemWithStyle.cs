/*
 * Wraps a template map entry with an optional ItemCustomStyle. It also caches the layer name,
 * material name and material thickness of a toolpathing or engraving strategy that the entry
 * holds, so filtering need not reach into the strategy again. Each constructor that takes a
 * template fills these caches for the matching categories and leaves them empty or zero otherwise.
 * An entry built with a null template is flagged as a category entry instead. GetCustomFilter
 * queries a list of these entries with a top-level test and a test against four parameters, joined
 * through PredicateBuilder.Or.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaRen;
using DataTools.Resources;
using DataTools.Settings;
using System.Linq.Expressions;
using SettingsData;
using Toolpathing = SettingsData.Toolpathing;
using Engraving = SettingsData.Engraving;

namespace ArtControlLibrary
{
    public class TemplateMapItemWithStyle : TemplateMapItemDisplay, ICustomFilter, IItemCustomStyle
    {
        /// <summary>
        /// Returned by GetItemStyle; null after the default constructor.
        /// </summary>
        private ItemCustomStyle myStyle;
        
        // cached fields, so we don't need to drill down all the time...
        private string myLayerName = string.Empty;
        private string myMaterialName = string.Empty;
        private double myMaterialThickness = 0;
        /// <summary>
        /// Set only when a constructor receives a null template. The default and style-only
        /// constructors leave it false and the caches empty.
        /// </summary>
        private bool myIsCategoryEntry = false;

        public TemplateMapItemWithStyle() : base()
        {
            myStyle = null;
        }

        /// <summary>
        /// Copies the style but rebuilds the caches from other's Template and Category rather than
        /// copying other's cached fields.
        /// </summary>
        public TemplateMapItemWithStyle(TemplateMapItemWithStyle other)
            : base( other)
        {
            this.myStyle = other.myStyle;
            // fill caches fields for custom filtering, so we don't need to drill down
            if (other.Template != null)
            {
                // For categories outside the two groups below, these stay empty and zero.
                myLayerName = string.Empty;
                myMaterialName = string.Empty;
                myMaterialThickness = 0;
                if ((other.Category == TemplateCategoryDisplay.ToolpathingStrategies) ||
                    (other.Category == TemplateCategoryDisplay.ToolpathingStrategies2D) ||
                    (other.Category == TemplateCategoryDisplay.ToolpathingStrategies3D) ||
                    (other.Category == TemplateCategoryDisplay.ToolpathingStrategiesLaser)
                    )
                {
                    // The direct cast throws if other.Template is not a TemplateMapItem. The
                    // as-cast then gives null when the inner template is not a
                    // ToolpathingStrategy, which leaves the caches empty.
                    Toolpathing.ToolpathingStrategy ts = ((TemplateMapItem)other.Template).Template as Toolpathing.ToolpathingStrategy;
                    if (ts != null)
                    {
                        // A null name keeps the empty string, so MyFilter can compare with
                        // string.Empty and read Length on every cached value.
                        if (ts.LayerName != null)
                        {
                            myLayerName = ts.LayerName;
                        }
                        if (ts.MaterialName != null)
                        {
                            myMaterialName = ts.MaterialName;
                        }
                        // A null thickness keeps 0, which MyFilter treats as matching any nonzero
                        // filter thickness.
                        if (ts.MaterialThickness != null)
                        {
                            myMaterialThickness = (double)ts.MaterialThickness;
                        }
                    }
                }
                else if ((other.Category == TemplateCategoryDisplay.EngravingStrategies2D) ||
                        (other.Category == TemplateCategoryDisplay.EngravingStrategies3D))
                {
                    Engraving.EngravingStrategy eg = ((TemplateMapItem)other.Template).Template as Engraving.EngravingStrategy;
                    if (eg != null)
                    {
                        if (eg.LayerName != null)
                        {
                            myLayerName = eg.LayerName;
                        }
                        if (eg.MaterialName != null)
                        {
                            myMaterialName = eg.MaterialName;
                        }
                        if (eg.MaterialThickness != null)
                        {
                            myMaterialThickness = (double)eg.MaterialThickness;
                        }
                    }
                }
            }
            else
            {
                // There is nothing to cache, and this flag makes TopLevelFilter accept the entry.
                myIsCategoryEntry = true;
            }

        }

        public TemplateMapItemWithStyle(ItemCustomStyle style)
        {
            this.myStyle = style;
        }

        public TemplateMapItemWithStyle(TemplateMapItemDisplay Template, string Name, string CategorizedName, TemplateCategoryDisplay Category, ItemCustomStyle style)
            : base(Template, Name, CategorizedName, Category)
        {
            this.myStyle = style;
            // fill caches fields for custom filtering, so we don't need to drill down
            if (Template != null)
            {
                myLayerName = string.Empty;
                myMaterialName = string.Empty;
                myMaterialThickness = 0;
                if ((Category == TemplateCategoryDisplay.ToolpathingStrategies) ||
                    (Category == TemplateCategoryDisplay.ToolpathingStrategies2D) ||
                    (Category == TemplateCategoryDisplay.ToolpathingStrategies3D) ||
                    (Category == TemplateCategoryDisplay.ToolpathingStrategiesLaser)
                    )
                {
                    // Reads two levels down: Template.Template must be a TemplateMapItem, and its
                    // own Template holds the strategy. Any other type makes the cast throw.
                    Toolpathing.ToolpathingStrategy ts = ((TemplateMapItem)Template.Template).Template as Toolpathing.ToolpathingStrategy;
                    if (ts != null)
                    {
                        if (ts.LayerName != null)
                        {
                            myLayerName = ts.LayerName;
                        }
                        if (ts.MaterialName != null)
                        {
                            myMaterialName = ts.MaterialName;
                        }
                        if (ts.MaterialThickness != null)
                        {
                            myMaterialThickness = (double)ts.MaterialThickness;
                        }
                    }
                }
                else if ((Category == TemplateCategoryDisplay.EngravingStrategies2D) || (Category == TemplateCategoryDisplay.EngravingStrategies3D))
                {
                    Engraving.EngravingStrategy eg = ((TemplateMapItem)Template.Template).Template as Engraving.EngravingStrategy;
                    if (eg != null)
                    {
                        if (eg.LayerName != null)
                        {
                            myLayerName = eg.LayerName;
                        }
                        if (eg.MaterialName != null)
                        {
                            myMaterialName = eg.MaterialName;
                        }
                        if (eg.MaterialThickness != null)
                        {
                            myMaterialThickness = (double)eg.MaterialThickness;
                        }
                    }
                }
            }
            else
            {
                myIsCategoryEntry = true;
            }
        }

        /// <summary>
        /// The strategy is read straight from Template.Template, with no TemplateMapItem cast
        /// between them.
        /// </summary>
        public TemplateMapItemWithStyle(TemplateMapItem Template, string Name, string CategorizedName, TemplateCategory Category, ItemCustomStyle style)
            : base(Template, Name, CategorizedName, Category)
        {
            this.myStyle = style;
            // fill caches fields for custom filtering, so we don't need to drill down
            if (Template != null)
            {
                myLayerName = string.Empty;
                myMaterialName = string.Empty;
                myMaterialThickness = 0;
                if ((Category == TemplateCategory.ToolpathingStrategies) ||
                    (Category == TemplateCategory.ToolpathingStrategies2D) ||
                    (Category == TemplateCategory.ToolpathingStrategies3D) ||
                    (Category == TemplateCategory.ToolpathingStrategiesLaser)
                    )
                {
                    Toolpathing.ToolpathingStrategy ts = Template.Template as Toolpathing.ToolpathingStrategy;
                    if (ts != null)
                    {
                        if (ts.LayerName != null)
                        {
                            myLayerName = ts.LayerName;
                        }
                        if (ts.MaterialName != null)
                        {
                            myMaterialName = ts.MaterialName;
                        }
                        if (ts.MaterialThickness != null)
                        {
                            myMaterialThickness = (double)ts.MaterialThickness;
                        }
                    }
                }
                else if ((Category == TemplateCategory.EngravingStrategies2D) || (Category == TemplateCategory.EngravingStrategies3D))
                {
                    Engraving.EngravingStrategy eg = Template.Template as Engraving.EngravingStrategy;
                    if (eg != null)
                    {
                        if (eg.LayerName != null)
                        {
                            myLayerName = eg.LayerName;
                        }
                        if (eg.MaterialName != null)
                        {
                            myMaterialName = eg.MaterialName;
                        }
                        if (eg.MaterialThickness != null)
                        {
                            myMaterialThickness = (double)eg.MaterialThickness;
                        }
                    }
                }
            }
            else
            {
                myIsCategoryEntry = true;
            }
        }

        #region public properties for custom filtering

        /// <summary>
        /// Read by MyFilter; after construction they never change.
        /// </summary>
        public string LayerName { get { return this.myLayerName; } }
        public string MaterialName { get { return this.myMaterialName; } }
        public double MaterialThickness { get { return this.myMaterialThickness; } }
        public bool IsCategoryEntry { get { return this.myIsCategoryEntry; } }
            
        #endregion

        /// <summary>
        /// Explicit implementation, so it is reachable only through an IItemCustomStyle reference.
        /// </summary>
        ItemCustomStyle IItemCustomStyle.GetItemStyle()
        {
            return this.myStyle;
        }
   
        
        // create a filter on category level
        static Func<TemplateMapItemWithStyle, bool> TopLevelFilter()
        {
            // Accepts category entries and any entry whose Category has a numeric value below 10.
            return (item) =>
            ((item.IsCategoryEntry) || ((int)item.Category < 10)); 
        }

        // create the filter for the given strings
        static Func<TemplateMapItemWithStyle, bool> MyFilter(string layername, string materialname, double materialthickness, string name)
        {
            // Passes a non-top-level entry whose layer is empty or equal to layername, whose
            // material fits and whose thickness fits. Any entry whose Name equals name also
            // passes. An empty materialname needs a non-empty entry material; otherwise the entry
            // material must be empty or equal. A thickness of 0 accepts anything; otherwise the
            // entry's must be exactly equal or 0. For example, with layername "L", materialname ""
            // and thickness 0, an entry with layer "" and material "MDF" passes, but one with
            // material "" fails unless its Name matches.
            return (item) =>
                   ((!((item.IsCategoryEntry) || ((int)item.Category < 10))) &&
                   ((item.LayerName == string.Empty) || (item.LayerName == layername)) &&
                   (((materialname == string.Empty) && (item.MaterialName.Length > 0)) || ((materialname != string.Empty) && ((item.MaterialName == materialname) || item.MaterialName == string.Empty)))
                        && ((materialthickness == 0) || ((materialthickness != 0) && ((item.MaterialThickness == materialthickness) || ((item.MaterialThickness == 0)))))) || (item.Name == name);
       }
        
        // parameters[0] = myFilterLayerName
        // parameters[1] = myFilterMaterialName
        // parameters[2] = myFilterMaterialThickness
        // parameters[3] = myFilterName
        public static IQueryable<TemplateMapItemWithStyle> GetCustomFilter(List<TemplateMapItemWithStyle> unfilteredList, Object[] parameters)
        {
            // retrieve parameters
            if ((parameters == null) || (parameters.Length != 4))
            {
                // Reached for a null array or any length but four. Beyond this, parameters[2] must
                // be a boxed double, since unboxing throws for other types such as a boxed int,
                // and a null element throws on ToString.
                throw new ArgumentException("Expected 4 parameters to do filtering");
            }

            // the initial filter that takes all of our items into account
            IQueryable<TemplateMapItemWithStyle> Layers = unfilteredList.AsQueryable();
            
            // extend the filter's list by more custom search criteria 
            // the purpose is to compare only the strings passed to our method, not those done by the workflow
            Layers = Layers.Where(PredicateBuilder.Or(TopLevelFilter(), 
                                                         MyFilter(parameters[0].ToString(),
                                                         parameters[1].ToString(),
                                                         (double)parameters[2],
                                                         parameters[3].ToString())
                                                        )).AsQueryable();
            // The predicates run only when the result is enumerated, so they see the list's
            // contents at that time; the parameter values are already captured.
            return Layers;
        }
	}
}
