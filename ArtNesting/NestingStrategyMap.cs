using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ArtNesting
{
    /// <summary>
    /// The saved nesting templates by name, and the strategy in use. The current strategy is its
    /// own object: choosing a template copies it in. A new map has no current strategy.
    /// </summary>
    [Serializable]
    public class NestingStrategyMap
    {
        private Dictionary<string, SearchStrategy> strategies = new Dictionary<string, SearchStrategy>();
        private SearchStrategy currentStrategy;

        [XmlIgnore]
        public Dictionary<string, SearchStrategy> Strategies
        {
            get { return strategies; }
        }

        public SearchStrategy CurrentStrategy
        {
            get { return currentStrategy; }
            set { currentStrategy = value; }
        }

        /// <summary>
        /// The templates as the template file holds them.
        /// </summary>
        [XmlArray("Strategies"), XmlArrayItem("Template")]
        public NamedStrategy[] SavedStrategies
        {
            get
            {
                List<NamedStrategy> saved = new List<NamedStrategy>();
                foreach (KeyValuePair<string, SearchStrategy> kvp in strategies)
                    saved.Add(new NamedStrategy(kvp.Key, kvp.Value));
                return saved.ToArray();
            }
            set
            {
                strategies.Clear();
                if (value == null)
                    return;
                foreach (NamedStrategy named in value)
                    strategies[named.Name] = named.Strategy;
            }
        }

        /// <summary>
        /// One template in the template file: its name and strategy.
        /// </summary>
        [Serializable]
        public class NamedStrategy
        {
            public NamedStrategy()
            {
            }

            public NamedStrategy(string name, SearchStrategy strategy)
            {
                this.Name = name;
                this.Strategy = strategy;
            }

            [XmlAttribute]
            public string Name;

            public SearchStrategy Strategy;
        }
    }
}
