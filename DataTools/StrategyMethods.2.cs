/*
 * Resolves which toolpathing strategy to use for a nesting strategy's rail cut. A nesting
 * strategy, chosen by name or falling back to the current one, either names a toolpathing template
 * directly or names a layer. A layer is looked up in the layers library for the material and
 * thickness, and a default template found there is swapped for the material-specific one. The
 * resulting name is searched across the centreline, toolpathing and text template sets. A strategy
 * without a rail cut yields null, and each failure along the way throws an ApplicationException
 * that points the user to the settings screen involved.
 */
using System;
using SettingsData;
using ArtDataSet;

namespace DataTools
{
    public class StrategyMethods
    {
        /// <summary>
        /// A null, empty or unknown name does not fail here; it falls back to the map's current
        /// strategy.
        /// </summary>
        public static SettingsData.Toolpathing.ToolpathingStrategy GetRailCutTemplate(string nestingStrategyName, string material, double thickness, LayersLibrary layersLibrary, ArtTSDataBase database)
        {
            ArtNesting.NestingStrategyMap map = SettingsData.AllTemplates.LoadNestingTemplates();
            if (nestingStrategyName == null || nestingStrategyName == String.Empty || !map.Strategies.ContainsKey(nestingStrategyName))
                return GetRailCutTemplate(map.CurrentStrategy, material, thickness, layersLibrary, database);
            else
                return GetRailCutTemplate(map.Strategies[nestingStrategyName], material, thickness, layersLibrary, database);
        }


        public static SettingsData.Toolpathing.ToolpathingStrategy GetRailCutTemplate(ArtNesting.SearchStrategy nestingStrategy, string material, double thickness, LayersLibrary layersLibrary, ArtTSDataBase database)
        {

            // Returning null rather than throwing means callers must check for it when rail cut is
            // off.
            if (!nestingStrategy.HasRailCut)
                return null;

            SettingsData.Toolpathing.ToolpathingStrategy toolpathStrategy;
            string messageToDisplay = string.Empty;
            string toolpathingTemplateName = string.Empty;


            // BY_LAYERS finds the template through the layer library; every other option takes the
            // template name straight from the nesting strategy.
            if (nestingStrategy.ByTemplateOrLayer == SettingsData.ToolpathByOptions.BY_LAYERS)
            {
                //The toolpathing nesting template specifies to use toolpathing templates based on layers found in the work pieces.
                string layerNameDisplay = string.Format("Layer \"{0}\"", (nestingStrategy.RailCutLayerName != null && nestingStrategy.RailCutLayerName.Length > 0 ? nestingStrategy.RailCutLayerName.ToUpper() : string.Empty));
                // The upper-cased name is used only in messages; the library lookup below uses the
                // name as stored.
                if (nestingStrategy.RailCutLayerName != null && nestingStrategy.RailCutLayerName.Length > 0)
                {
                    //Find the layer in the layers library.
                    bool isExactMatch = false;
                    messageToDisplay = string.Format("{0} found on material \"{1}\" thickness \"{2}\".", layerNameDisplay, material, SettingsData.Units.GetNumberString(thickness) + SettingsData.Units.UnitPostfix);
                    toolpathingTemplateName = FindToolpathingTemplateNameByLayerName(material, thickness, nestingStrategy.RailCutLayerName, layersLibrary, out isExactMatch);
                    if (toolpathingTemplateName.Length > 0)
                    {
                        // A fallback row is rejected even though it holds a template name, so the
                        // user has to define the layer for this exact material and thickness.
                        if (!isExactMatch)
                            throw new System.ApplicationException(string.Format("{0} is not defined for the piece. A default layer setting was found instead.{1}Go to File > Settings > Toolpathing/Layer Settings to define this layer.", messageToDisplay, Environment.NewLine + Environment.NewLine));

                        SettingsData.TemplateCategory category;
                        // A default item stands for a category; it is replaced by the template
                        // that the material templates assign to this material and thickness, and a
                        // missing assignment is an error.
                        if (SettingsData.TemplateCategories.IsDefaultItem(toolpathingTemplateName, out category))
                        {
                            //Get the one for the specific material (e.g. 3mm Delrin).
                            string savedLocation = string.Empty;
                            string specificNameToUse = database.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(material, thickness, category, out savedLocation);
                            if (specificNameToUse != null)
                                toolpathingTemplateName = specificNameToUse;
                            else
                                throw new System.ApplicationException(string.Format("{0} points to the default toolpathing strategy name \"{1}\" defined for material \"{2}\" thickness \"{3}\"."
                                    + " But no toolpathing template for this name could be found in the material templates file."
                                    + " Go to File > Settings > Copy, Enhance, and Rename Templates and specify a toolpathing strategy for material \"{2}\" thickness \"{3}\".",
                                    messageToDisplay, Environment.NewLine + Environment.NewLine,
                                    toolpathingTemplateName, material, SettingsData.Units.GetNumberString(thickness) + SettingsData.Units.UnitPostfix, savedLocation));
                        }
                        // The name may still fail to resolve; that case, and a template with no
                        // main tool, are reported after the branches.
                        toolpathStrategy = FindToolpathingTemplateByName(toolpathingTemplateName);
                    }
                    else
                    {
                        // An empty name here covers both a missing layer row and a row with no
                        // template set.
                        throw new System.ApplicationException(string.Format("{0}{1}No toolpathing strategy is specified for layer \"{2}\"."
                            + " Go to File > Settings > Toolpathing/Layer Settings to define a strategy for this layer.", messageToDisplay, Environment.NewLine + Environment.NewLine, toolpathingTemplateName));
                    }
                }
                else
                {
                    throw new System.ApplicationException(string.Format("The rail cut layer name is empty for nesting strategy \"{0}\".", layerNameDisplay));
                }
            }
            else
            {
                // In this mode messageToDisplay is only the text for the error raised below; a
                // null or empty name resolves to the current centreline strategy instead of
                // failing.
                toolpathingTemplateName = nestingStrategy.RailCutToolpathingStrategyName;
                toolpathStrategy = FindToolpathingTemplateByName(toolpathingTemplateName);
                messageToDisplay = string.Format("Toolpathing template \"{0}\" for RailCut was specified in NestingTemplate strategy. However this toolpathing template is invalid.", toolpathingTemplateName);
            }

            if (toolpathStrategy == null)
            {
                // Extra text from the MDI parent is appended in quotes only when it comes back as
                // a string; anything else adds nothing to the message.
                object extraMessage = SettingsData.Globals.ExecuteMdiParent("BulkProcessMessage");
                string extraMessageText = string.Empty;
                if (extraMessage is string)
                {
                    extraMessageText = "\"" + extraMessage.ToString() + "\"";
                }
                throw new System.ApplicationException(string.Format("{0}{1}{2}{3}{4}", messageToDisplay, Environment.NewLine + Environment.NewLine, toolpathingTemplateName, Environment.NewLine, extraMessageText));
            }
            // A template that resolves but has no MainTool is rejected, so every returned strategy
            // has both a template and a tool.
            if(toolpathStrategy.MainTool==null)
                throw new System.ApplicationException(string.Format("{0}{1}\"{2}\" does not correspond to any tool defined on the machine. Go to File>Settings>Tool Parameter Settings>Tools to view the defined tools.", messageToDisplay, Environment.NewLine + Environment.NewLine, toolpathingTemplateName));
            return toolpathStrategy;
        }

        /// <summary>
        /// Takes the material name and thickness from the worksheet with this number and then does
        /// the same lookup as the overload below.
        /// </summary>
        public static string FindToolpathingTemplateNameByLayerName(int sheetNumber, string layerName, LayersLibrary layersLibrary, out bool isExactMatch)
        {
            SettingsData.Material currentMaterial = SettingsData.Globals.WorksheetManager.GetWorkSheetMaterial(sheetNumber);
            return FindToolpathingTemplateNameByLayerName(currentMaterial.Name, currentMaterial.Thickness, layerName, layersLibrary, out isExactMatch);
        }
        public static string FindToolpathingTemplateNameByLayerName(string materialName, double thickness, string layerName, LayersLibrary layersLibrary, out bool isExactMatch)
        {
            ToolShopDataSet.LayerLibraryRow row;
            // isExactMatch reports whether the row found matches the layer, material and thickness
            // exactly or is a fallback.
            row = layersLibrary.DataSetFindMostAppropriateRow(layerName, materialName, thickness, out isExactMatch);

            // An empty string is the "not found" signal for both a missing row and a null template
            // column, and the callers test for it by length.
            if (row == null)
                return string.Empty;
            else if (!row.IsToolpathingTemplateNull())
                return row.ToolpathingTemplate;
            else
                return string.Empty;
        }

        public static SettingsData.Toolpathing.ToolpathingStrategy FindToolpathingTemplateByName(string toolpathingTemplate)
        {
            SettingsData.Toolpathing.ToolpathingStrategy strategy;
            // These three names all select the current centreline strategy rather than a named
            // template.
            if (toolpathingTemplate == null || toolpathingTemplate == String.Empty || toolpathingTemplate == "GeneratedByWMS-RailCut") //Defaulting.
                strategy = SettingsData.AllTemplates.LoadCentrelineTemplates().CurrentStrategy;
            else if (SettingsData.AllTemplates.LoadCentrelineTemplates().Templates.ContainsKey(toolpathingTemplate))
                strategy = SettingsData.AllTemplates.LoadCentrelineTemplates().Templates[toolpathingTemplate];
            else if (SettingsData.AllTemplates.LoadToolpathingTemplates().Templates.ContainsKey(toolpathingTemplate))
                strategy = SettingsData.AllTemplates.LoadToolpathingTemplates().Templates[toolpathingTemplate];
            else if (SettingsData.AllTemplates.LoadTextTemplates().Templates.ContainsKey(toolpathingTemplate))
                strategy = SettingsData.AllTemplates.LoadTextTemplates().Templates[toolpathingTemplate];
            else
                strategy = null;
            return strategy;
        }


    }
}
