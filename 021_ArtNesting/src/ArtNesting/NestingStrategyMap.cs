using System;
using System.Collections.Generic;

namespace ArtNesting
{
    /// <summary>
    /// The saved nesting templates by name, and the strategy in use. The current strategy is its
    /// own object: choosing a template copies it in.
    /// </summary>
    [Serializable]
    public class NestingStrategyMap
    {
        private Dictionary<string, SearchStrategy> strategies = new Dictionary<string, SearchStrategy>();
        private SearchStrategy currentStrategy;

        public Dictionary<string, SearchStrategy> Strategies
        {
            get { return strategies; }
        }

        public SearchStrategy CurrentStrategy
        {
            get { return currentStrategy; }
            set { currentStrategy = value; }
        }
    }
}
