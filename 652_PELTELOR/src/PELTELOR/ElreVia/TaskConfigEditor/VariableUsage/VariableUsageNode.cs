/*
 * Represents one variable as a read-only leaf row of the usage table, with no children, editing or
 * tooltips. GetValue computes each cell on demand. The fixed cells are the qualified name, the
 * type and the count of visible tasks using the variable. Each task column shows the deployment
 * text found through that column's Tag in the owning model. TaskIds is filled from outside, and
 * the clipboard text is built from the same GetValue calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage
{
    [DebuggerDisplay("{VariableName}")]
    public class VariableUsageNode : ITreeTableNode2
    {
        public const int COLIDX_VARNAME = 0;
        public const int COLIDX_TYPE = 1;
        public const int COLIDX_USAGECOUNT = 2;
        /// <summary>
        /// Columns 0 to 2 are fixed and task columns start here, matching the order in which
        /// VariableUsageModel.RefillModel creates them.
        /// </summary>
        public const int COLIDX_FIRSTTASK = 3;

        private readonly VariableUsageModel _model;
        private readonly IVariable _variable;
        private readonly ISignature _signature; // PROGRAM
        /// <summary>
        /// Keyed by task index; GetValue compares these byte keys with the int Tags of the model's
        /// task columns.
        /// </summary>
        private readonly Dictionary<byte, TaskDeployment> _taskIds; // maps Task Id and TaskDeployment
        internal const string DELIMITER_FOR_CLIPBOARD = "\t";

        public VariableUsageNode(VariableUsageModel model, ISignature signature, IVariable variable)
        {
            _model = model;
            _signature = signature;
            _variable = variable;
            _taskIds = new Dictionary<byte, TaskDeployment>();
        }

        public Dictionary<byte, TaskDeployment> TaskIds
        {
            get { return _taskIds; }
        }

        #region ITreeTableNode2 Members

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Example: with TaskIds keys 0 and 2 and only tasks 2 and 3 visible, column 2 shows "1". A
        /// column tagged 2 shows that task's deployment string, and a column tagged 3 is empty.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_VARNAME: // Variable name
                    return VariableName;
                case COLIDX_TYPE:
                    return _variable.OriginalType.ToString();
                case COLIDX_USAGECOUNT:
                    var iUsageCount = 0;
                    foreach (var iVariableUsageTaskId in _taskIds.Keys)
                    {
                        var iUsageTaskId = iVariableUsageTaskId;
                        if (_model.IsTaskVisible(iUsageTaskId))
                            iUsageCount++;
                    }
                    return iUsageCount.ToString(CultureInfo.CurrentCulture);
            }
            // Cycle times, tasks ...
            var column = _model.GetColumn(nColumnIndex);
            // A column without a task Tag yields an empty cell.
            if (column.Tag == null)
                return String.Empty;
            var iTaskId = (int) column.Tag;
            foreach (var iVariableUsageTaskId in _taskIds.Keys)
            {
                if (iVariableUsageTaskId != iTaskId)
                    continue;
                return _taskIds[iVariableUsageTaskId].GetStringRepresentation();
            }
            return String.Empty;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // not implemented -> readonly
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // not implemented -> readonly
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        public ITreeTableNode GetChild(int nIndex)
        {
            // ChildCount is 0, so every index is out of range.
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public string GetToolTipText(int nColumnIndex)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Joins every cell in model column order; three fixed plus two task columns give five
        /// fields and four tabs, lining up with the header line built in
        /// VariableUsageModel.CopySelectedNodesIntoClipboard.
        /// </summary>
        internal string GetStringRepresentationForClipboard()
        {
            var sb = new StringBuilder();
            sb.Append(GetValue(COLIDX_VARNAME)).Append(DELIMITER_FOR_CLIPBOARD);
            sb.Append(GetValue(COLIDX_TYPE))
                .Append(DELIMITER_FOR_CLIPBOARD)
                .Append(GetValue(COLIDX_USAGECOUNT))
                ;
            var iColumnCount = _model.ColumnCount;
            for (var iColumnIndex = COLIDX_FIRSTTASK; iColumnIndex < iColumnCount; iColumnIndex++)
            {
                sb.Append(DELIMITER_FOR_CLIPBOARD).Append(GetValue(iColumnIndex));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Qualifies the variable with its signature name: a signature A and variable B give "A.B".
        /// </summary>
        internal string VariableName
        {
            get { return _signature.OrgName + "." + _variable.OrgName; }
        }
    }
}
