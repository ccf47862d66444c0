/*
 * Read-only holder for the result of a visualization variable count: the variables found and a
 * total tag count, both fixed at construction.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{6669C2C3-B153-4317-B1CF-D430C88EE592}")]
    public class UsedVariablesInfo : IUsedVariablesInfo
    {
        private readonly IEnumerable<IVisualizationVariableInfo> _lsVariableInfo;
        private readonly ulong _totalTags;

        // constructor for activator interface
        public UsedVariablesInfo()
        {
        }

        /// <summary>
        /// Stores the list reference as given, so later changes to that list show through
        /// UsedVariables. The parameterless constructor leaves UsedVariables null and TotalTags
        /// zero.
        /// </summary>
        public UsedVariablesInfo(List<IVisualizationVariableInfo> usedVariables, ulong totalTags)
        {
            _lsVariableInfo = usedVariables;
            _totalTags = totalTags;
        }

        #region IUsedVariablesInfo Members

        public IEnumerable<IVisualizationVariableInfo> UsedVariables
        {
            get { return _lsVariableInfo; }
        }

        public ulong TotalTags
        {
            get { return _totalTags; }
        }

        #endregion
    }
}
