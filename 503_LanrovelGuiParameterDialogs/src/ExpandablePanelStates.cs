/*
 * Keeps an expanded or collapsed flag for each panel name in a dictionary and exposes the pairs
 * for enumeration, so one set can be merged into another and queried per name.
 */
using System.Collections;
using System.Collections.Generic;

namespace Lanrovel.Gui.ParameterDialogs
{
    public class ExpandablePanelStates : IEnumerable<KeyValuePair<string, bool>>
    {
        private readonly Dictionary<string, bool> expandablePanelStates = new Dictionary<string, bool>();

        public void Add(string name, bool isExpanded)
        {
            // Indexer assignment makes a repeated name replace the earlier flag instead of
            // throwing.
            this.expandablePanelStates[name] = isExpanded;
        }

        public void AddRange(ExpandablePanelStates states)
        {
            foreach (var state in states)
            {
                // Unlike Add, Dictionary.Add throws ArgumentException when the name is already
                // present, so merging overlapping sets stops at the first shared name.
                this.expandablePanelStates.Add(state.Key, state.Value);
            }
        }

        /// <summary>
        /// Null means no flag was recorded for the name, which is distinct from false (collapsed).
        /// </summary>
        public bool? IsExpanded(string name)
        {
            if (!this.expandablePanelStates.ContainsKey(name))
            {
                return null;
            }

            return this.expandablePanelStates[name];
        }

        public IEnumerator<KeyValuePair<string, bool>> GetEnumerator()
        {
            return this.expandablePanelStates.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
