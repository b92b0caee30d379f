using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SettingsData.Properties;

namespace SettingsData
{
    /// <summary>
    /// The order machine output is written in, from the settings: whether the user's order
    /// overrides the cut order, what it orders by, the layer and tool number orders, and the
    /// layers to output alone. Lists are kept in the settings as comma separated text.
    /// </summary>
    public static class Ordering
    {
        private static IList<string> SplitList(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new List<string>();
            return text.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }

        public static bool OverrideCutOrder
        {
            get { return Settings.Default.OverrideCutOrder; }
        }

        /// <summary>What the output is ordered by, first to last; unknown names are left out.</summary>
        public static OutputOrderingEnum[] OuputOrderingPreferences
        {
            get
            {
                List<OutputOrderingEnum> preferences = new List<OutputOrderingEnum>();
                foreach (string name in SplitList(Settings.Default.OutputOrderingPreferences))
                {
                    OutputOrderingEnum value;
                    if (Enum.TryParse(name, out value))
                        preferences.Add(value);
                }
                return preferences.ToArray();
            }
        }

        /// <summary>The layers in the order they are output.</summary>
        public static IEnumerable<string> LayerOrdering
        {
            get { return SplitList(Settings.Default.LayerOrdering); }
        }

        /// <summary>The tool numbers in the order they are output; entries that are not numbers are left out.</summary>
        public static IEnumerable<int> ToolNumberOrdering
        {
            get
            {
                List<int> numbers = new List<int>();
                foreach (string text in SplitList(Settings.Default.ToolNumberOrdering))
                {
                    int number;
                    if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                        numbers.Add(number);
                }
                return numbers;
            }
        }

        /// <summary>Only the layers of OutputLayerList are output.</summary>
        public static bool OutputSpecificLayers
        {
            get { return Settings.Default.OutputSpecificLayers; }
        }

        public static IList<string> OutputLayerList
        {
            get { return SplitList(Settings.Default.OutputLayerList); }
        }
    }
}
