using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Class to store the variable name of a hierarchical property node 
    /// and it's name. Is used for the cross reference of the variables.
    /// </summary>
    internal class HierarchicalPropertiesNodeMapping
    {
        //<variable name, name>
        private Dictionary<string, string> _variableMapping;

        /// <summary>
        /// If the object does not implement IVisualObject9, CurrentVisu is null and the mapping
        /// stays empty.
        /// </summary>
        public HierarchicalPropertiesNodeMapping(IVisualObject vo)
        {
            CurrentVisu = vo as IVisualObject9;
            _variableMapping = new Dictionary<string, string>();
            InitializeDictionary();
        }

        public IVisualObject9 CurrentVisu
        {
            get;
        }
        public IHierarchicalProperties HierarchicalProperties
        {
            get
            {
                return CurrentVisu?.FrameInterfaceConfiguration;
            }
        }

        /// <summary>
        /// Maps each frame-interface node's variable to its display name; ToDictionary throws if
        /// two nodes share a variable.
        /// </summary>
        private void InitializeDictionary()
        {
            _variableMapping.Clear();
            // Only rebuilds when at least one node exists; otherwise the cleared, empty dictionary
            // remains.
            if (HierarchicalProperties?.EntriesFlat.OfType<IHierarchicalPropertyNode>().Any() == true)
                _variableMapping = HierarchicalProperties?.EntriesFlat.OfType<IHierarchicalPropertyNode>().ToDictionary(entry => entry.DataEntry.Variable, entry => entry.DataEntry.Name);
        }

        /// <summary>
        /// Returns a dictionary with expression as key and value.
        /// It also checks if there are variables to replace in the expression.
        /// </summary>
        /// <param name="arrCollectedExpressions">The collected STExpressions.</param>
        /// <returns>Key = The expression, Value = The replaced expression.</returns>
        public Dictionary<string, string> ReplaceMappingNames(string[] arrCollectedExpressions)
        {
            Dictionary<string, string> dicExpressions = new Dictionary<string, string>();
            if (_variableMapping == null)
                return dicExpressions;

            foreach (var item in arrCollectedExpressions)
            {
                // Spaces are removed before lookup, so "a . b" and "a.b" share one key.
                var key = item.Replace(" ", "");
                string activeVariable = GetFirstAccessorFromExpression(key);
                // Duplicate expressions are added once; expressions whose first accessor is
                // unknown are left out.
                if (!dicExpressions.ContainsKey(key) && _variableMapping.ContainsKey(activeVariable))
                {
                    // Swaps the leading variable for its name and keeps the rest, e.g. "v1.x[2]"
                    // with v1→"Speed" gives "Speed.x[2]".
                    var value = _variableMapping[activeVariable] + key.Substring(activeVariable.Length);
                    dicExpressions.Add(key, value);
                }
            }

            return dicExpressions;
        }

        private string GetFirstAccessorFromExpression(string stExpression)
        {
            // Splits at the first '.' or '[' only, so "a[1].b" yields "a"; an expression with
            // neither yields itself.
            return stExpression.Split(new[] { '.', '[' }, 2)[0];
        }
    }
}
