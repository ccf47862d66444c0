/*
 * Property bag carrying the trace variables, element id and viewer for a generic compare snippet
 * of trace variables, with no validation.
 */
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.SnippetContext
{
    [TypeGuid("{B50AC343-8FFC-416D-8042-F9E7FC60D032}")]
    internal sealed class TraceMgrVariableDiffGenericSnippetContext : ITraceMgrVariableDiffGenericSnippetContext2
    {
        #region ITraceMgrVariableDiffGenericSnippetContext2 Members

        /// <summary>
        /// Returns the same array instance that was passed to SetVariables, not a copy, so element
        /// changes are shared with the caller; the result is null until the variables are set.
        /// </summary>
        public ITraceMgrVariable[] GetVariables()
        {
            return _variables;
        }

        public void SetVariables(ITraceMgrVariable[] variables)
        {
            _variables = variables;
        }

        public int ElemID
        {
            get
            {
                return _iElemID;
            }
            set
            {
                _iElemID = value;
            }
        }

        #endregion

        #region fields

        private ITraceMgrVariable[] _variables = null;
        /// <summary>
        /// Defaults to 0 because the field has no initializer.
        /// </summary>
        private int _iElemID;
        #endregion

        /// <summary>The compare view that shows the snippet (the host's generic compare sets it).</summary>
        public _3S.ElreVia.ProjectCompare.IDiffGenericViewer ParentViewer { get; set; }
    }
}
