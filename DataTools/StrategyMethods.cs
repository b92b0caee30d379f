/*
 * Finds the toolpathing strategy (template) a nesting strategy should use for its rail cut, and
 * looks templates up by name across the loaded template collections. A name-based entry point
 * resolves the nesting strategy and passes it to the main overload. That overload either follows
 * the strategy's named template or maps a layer name, material and thickness through the layers
 * library to a template name. A default name is then swapped for the material's own template. Each
 * failure along the way throws an ApplicationException whose text is built from localized message
 * items. Name lookups trim the name first and fall back to each collection's current strategy for
 * special names.
 */
using CaldaRen;
using ArtDataSet;
using CydeDor;
using ArtNesting;
using SettingsData;
using SettingsData.Toolpathing;
using System;

namespace DataTools
{
	public class StrategyMethods
	{
		public static ToolpathingStrategy GetRailCutTemplate(string nestingStrategyName, string material, double thickness, SafeLayersLibrary layersLibrary, ArtTSDataBase database)
		{
			// The nesting templates are loaded on every call.
			NestingStrategyMap nestingStrategyMap = AllTemplates.LoadNestingTemplates();
			// A missing, empty or unknown name does not fail; it uses the map's current strategy
			// instead.
			if (nestingStrategyName == null || nestingStrategyName == string.Empty || !nestingStrategyMap.Strategies.ContainsKey(nestingStrategyName))
			{
				return GetRailCutTemplate(nestingStrategyMap.CurrentStrategy, material, thickness, layersLibrary, database);
			}
			return GetRailCutTemplate(nestingStrategyMap.Strategies[nestingStrategyName], material, thickness, layersLibrary, database);
		}

		public static ToolpathingStrategy GetRailCutTemplate(SearchStrategy nestingStrategy, string material, double thickness, SafeLayersLibrary layersLibrary, ArtTSDataBase database)
		{
			if (!nestingStrategy.HasRailCut)
			{
				// Null means the strategy has no rail cut, not an error, so callers must check for
				// null.
				return null;
			}
			ToolpathingStrategy toolpathingStrategy;
			string description = string.Empty;
			string templateName = string.Empty;
			if (nestingStrategy.ByTemplateOrLayer == ToolpathByOptions.ByLayer)
			{
				string layerName;
				if (nestingStrategy.RailCutLayerName != null && nestingStrategy.RailCutLayerName.Length > 0)
				{
					// The upper-cased name is used only in the message text; the lookup below
					// passes the name as stored.
					layerName = nestingStrategy.RailCutLayerName.ToUpper();
				}
				else
				{
					layerName = string.Empty;
				}
				string layerDescription = string.Format(Language.get_Item(2798), new object[]
				{
					layerName
				});
				// The layer description is built before this check so that the error can name the
				// layer.
				if (nestingStrategy.RailCutLayerName == null || nestingStrategy.RailCutLayerName.Length == 0)
				{
					throw new ApplicationException(string.Format(Language.get_Item(2739), new object[]
					{
						layerDescription
					}));
				}
				bool isExactMatch = false;
				description = string.Format(Language.get_Item(2832), new object[]
				{
					layerDescription,
					material,
					SettingsData.Units.GetNumberString(thickness, null) + SettingsData.Units.UnitPostfix
				});
				templateName = StrategyMethods.FindToolpathingTemplateNameByLayerName(material, thickness, nestingStrategy.RailCutLayerName, layersLibrary, out isExactMatch);
				// An empty name covers both "no library row found" and "row has no template".
				if (templateName.Length == 0)
				{
					throw new ApplicationException(string.Format(Language.get_Item(2761), new object[]
					{
						description,
						Environment.NewLine + Environment.NewLine,
						templateName
					}));
				}
				// A row that is only the closest match for this layer, material and thickness is
				// rejected rather than used.
				if (!isExactMatch)
				{
					throw new ApplicationException(string.Format(Language.get_Item(2813), new object[]
					{
						description,
						Environment.NewLine + Environment.NewLine
					}));
				}
				TemplateCategory templateCategory;
				// A default item name stands for a category. It is replaced by the template the
				// material database holds for this material and thickness, and the database's
				// reason is passed into the error when none exists.
				if (TemplateCategories.IsDefaultItem(templateName, out templateCategory))
				{
					string reason = string.Empty;
					string materialTemplate = database.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(material, thickness, templateCategory, out reason);
					if (materialTemplate != null)
					{
						templateName = materialTemplate;
					}
					else
					{
						throw new ApplicationException(string.Format(Language.get_Item(2716), new object[]
						{
							description,
							Environment.NewLine + Environment.NewLine,
							templateName,
							material,
							SettingsData.Units.GetNumberString(thickness, null) + SettingsData.Units.UnitPostfix,
							reason
						}));
					}
				}
				toolpathingStrategy = StrategyMethods.FindToolpathingTemplateByName(templateName);
			}
			else
			{
				// Uses the template named on the nesting strategy; the description is needed only
				// for error messages.
				templateName = nestingStrategy.RailCutToolpathingStrategyName;
				toolpathingStrategy = StrategyMethods.FindToolpathingTemplateByName(templateName);
				description = string.Format(Language.get_Item(2689), new object[]
				{
					templateName
				});
			}
			if (toolpathingStrategy == null)
			{
				// If the call returns a string, that string is added to the error, wrapped on both
				// sides in the same localized item.
				object result = Globals.ExecuteMdiParent(Language.get_Item(2763));
				string extraInfo = string.Empty;
				if (result is string)
				{
					extraInfo = Language.get_Item(2692) + result.ToString() + Language.get_Item(2692);
				}
				throw new ApplicationException(string.Format(Language.get_Item(2694), new object[]
				{
					description,
					Environment.NewLine + Environment.NewLine,
					templateName,
					Environment.NewLine,
					extraInfo
				}));
			}
			// A strategy without a main tool is rejected, so a non-null result always has MainTool
			// set.
			if (toolpathingStrategy.MainTool == null)
			{
				throw new ApplicationException(string.Format(Language.get_Item(2196), new object[]
				{
					description,
					Environment.NewLine + Environment.NewLine,
					templateName
				}));
			}
			return toolpathingStrategy;
		}

		public static string FindToolpathingTemplateNameByLayerName(int sheetNumber, string layerName, SafeLayersLibrary layersLibrary, out bool isExactMatch)
		{
			// Takes the material name and thickness from the given worksheet, then uses the
			// material-based overload.
			Material workSheetMaterial = Globals.WorksheetManager.GetWorkSheetMaterial(sheetNumber);
			return StrategyMethods.FindToolpathingTemplateNameByLayerName(workSheetMaterial.Name, workSheetMaterial.Thickness, layerName, layersLibrary, out isExactMatch);
		}

		public static string FindToolpathingTemplateNameByLayerName(string materialName, double thickness, string layerName, SafeLayersLibrary layersLibrary, out bool isExactMatch)
		{
			// The library picks the best row and reports through isExactMatch whether it matched
			// exactly. Callers decide whether a near match is acceptable.
			ToolShopDataSet.LayerLibraryRow layerLibraryRow = (ToolShopDataSet.LayerLibraryRow)layersLibrary.DataSetFindMostAppropriateRow(layerName, materialName, thickness, out isExactMatch);
			if (layerLibraryRow == null)
			{
				return string.Empty;
			}
			if (!layerLibraryRow.IsToolpathingTemplateNull())
			{
				return layerLibraryRow.ToolpathingTemplate;
			}
			return string.Empty;
		}

		public static ToolpathingStrategy FindToolpathingTemplateByName(string toolpathingTemplate, TemplateCategory category)
		{
			if (toolpathingTemplate != null)
			{
				// Trimming lets names with surrounding spaces still match dictionary keys.
				toolpathingTemplate = toolpathingTemplate.Trim();
			}
			switch (category)
			{
			case TemplateCategory.DrillPoints:
				// Only drill points turn an empty name into the current strategy; the other named
				// categories look the name up directly.
				if (toolpathingTemplate == null || toolpathingTemplate == string.Empty)
				{
					return AllTemplates.LoadDrillPointTemplates().CurrentStrategy;
				}
				if (AllTemplates.LoadDrillPointTemplates().Templates.ContainsKey(toolpathingTemplate))
				{
					return AllTemplates.LoadDrillPointTemplates().Templates[toolpathingTemplate];
				}
				return null;
			case TemplateCategory.Toolpathing:
				if (AllTemplates.LoadToolpathingTemplates().Templates.ContainsKey(toolpathingTemplate))
				{
					return AllTemplates.LoadToolpathingTemplates().Templates[toolpathingTemplate];
				}
				return null;
			// Centreline and Text are handled here; any other category except Unknown gives null.
			default:
				if (category == TemplateCategory.Centreline)
				{
					if (AllTemplates.LoadCentrelineTemplates().Templates.ContainsKey(toolpathingTemplate))
					{
						return AllTemplates.LoadCentrelineTemplates().Templates[toolpathingTemplate];
					}
					return null;
				}
				else
				{
					if (category == TemplateCategory.Text)
					{
						if (AllTemplates.LoadTextTemplates().Templates.ContainsKey(toolpathingTemplate))
						{
							return AllTemplates.LoadTextTemplates().Templates[toolpathingTemplate];
						}
						return null;
					}
					if (category != TemplateCategory.Unknown)
					{
						return null;
					}
					// With the category unknown, the search covers every collection in turn.
					return StrategyMethods.FindToolpathingTemplateByName(toolpathingTemplate);
				}
			}
		}

		/// <summary>
		/// The rail-cut template entry that stands for the default (centreline) strategy; one of the
		/// names FindToolpathingTemplateByName answers with the current centreline strategy.
		/// </summary>
		public static string RailCutUseDefault
		{
			get { return Language.get_Item(2195); }
		}

		/// <summary>
		/// The list entry that heads the toolpathing templates (the name FindToolpathingTemplateByName
		/// answers with the current toolpathing strategy).
		/// </summary>
		public static string AvailableToolpathCategories
		{
			get { return Language.get_Item(2194); }
		}

		public static ToolpathingStrategy FindToolpathingTemplateByName(string toolpathingTemplate)
		{
			if (toolpathingTemplate != null)
			{
				toolpathingTemplate = toolpathingTemplate.Trim();
			}
			ToolpathingStrategy result;
			// An empty name, or either of the two localized entries, gives the current centreline
			// strategy. For example, RailCutUseDefault resolves this way.
			if (toolpathingTemplate == null || toolpathingTemplate == string.Empty || toolpathingTemplate == Language.get_Item(2195) || toolpathingTemplate == Language.get_Item(2198))
			{
				result = AllTemplates.LoadCentrelineTemplates().CurrentStrategy;
			}
			else if (toolpathingTemplate == Language.get_Item(2194))
			{
				result = AllTemplates.LoadToolpathingTemplates().CurrentStrategy;
			}
			else if (AllTemplates.LoadCentrelineTemplates().Templates.ContainsKey(toolpathingTemplate))
			{
				result = AllTemplates.LoadCentrelineTemplates().Templates[toolpathingTemplate];
			}
			else if (AllTemplates.LoadDrillPointTemplates().Templates.ContainsKey(toolpathingTemplate))
			{
				result = AllTemplates.LoadDrillPointTemplates().Templates[toolpathingTemplate];
			}
			else if (AllTemplates.LoadToolpathingTemplates().Templates.ContainsKey(toolpathingTemplate))
			{
				result = AllTemplates.LoadToolpathingTemplates().Templates[toolpathingTemplate];
			}
			else if (AllTemplates.LoadTextTemplates().Templates.ContainsKey(toolpathingTemplate))
			{
				result = AllTemplates.LoadTextTemplates().Templates[toolpathingTemplate];
			}
			else
			{
				// No match gives null; GetRailCutTemplate turns that into an exception with the
				// template name.
				result = null;
			}
			return result;
		}
	}
}
