/*
 * Represents one row of the alarm table wizard: its selection flag, its action, the action's
 * display text and its variable name. The tree table reads and edits these fields by column index.
 * Each edit is reported to the owning model, which redraws the row and notifies the controller.
 * Rows are leaves, with no children and no parent.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
    /// <summary>
    /// Represents a single alarm table action in the model
    /// </summary>
    sealed class AlarmTableWizardTreeTableNode : ITreeTableNode
    {
        #region Fields

        /// <summary>
        /// These indexes must match the column order set in the model constructor. The selection
        /// index is internal because the model's renderer reads it.
        /// </summary>
        internal const int COLIDX_SELECTED = 0;
        const int COLIDX_ACTION = 1;
        const int COLIDX_VARIABLE = 2;

        #endregion

        #region Properties
        /// <summary>
        /// Supplies the sentinel for index lookups and receives the change notifications.
        /// </summary>
        AlarmTableWizardTreeTableModel _owningModel;

        bool _bSelected;
        AlarmTableAction _alarmTableAction;
        string _stAction;
        string _stVariable;
        #endregion

        #region Constructors

        internal AlarmTableWizardTreeTableNode(AlarmTableWizardTreeTableModel owningModel, bool bSelected, AlarmTableAction alarmTableAction, string stAction, string stVariable)
        {
            _owningModel = owningModel;
            _bSelected = bSelected;
            _alarmTableAction = alarmTableAction;
            _stAction = stAction;
            _stVariable = stVariable;
        }

        #endregion

        #region Other Methods

        public int GetIndex(ITreeTableNode node)
        {
            return _owningModel.Sentinel.GetIndex(node);
        }

        /// <summary>
        /// An unknown column index yields an empty string.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            object elementValue = string.Empty;
            switch (nColumnIndex)
            {
                case COLIDX_SELECTED:
                    elementValue = _bSelected;
                    break;
                case COLIDX_ACTION:
                    elementValue = _stAction;
                    break;
                case COLIDX_VARIABLE:
                    elementValue = _stVariable;
                    break;
            }
            return elementValue;
        }

        /// <summary>
        /// The checkbox is always editable and the action never is. The variable can be edited only
        /// while the row is selected, and unknown columns are not editable.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            bool bIsEditable = false;
            switch (nColumnIndex)
            {
                case COLIDX_SELECTED:
                    bIsEditable = true;
                    break;
                case COLIDX_ACTION:
                    bIsEditable = false;
                    break;
                case COLIDX_VARIABLE:
                    bIsEditable = _bSelected;
                    break;
            }
            return bIsEditable;
        }

        /// <summary>
        /// The casts expect a bool for the checkbox column and strings for the others. Any other
        /// type throws an InvalidCastException before any notification is raised.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case COLIDX_SELECTED:
                    _bSelected = (bool)value;
                    break;
                case COLIDX_ACTION:
                    _stAction = (string)value;
                    break;
                case COLIDX_VARIABLE:
                    _stVariable = (string)value;
                    break;
            }

            // The row is redrawn first, and then the controller re-evaluates the OK button. Both
            // notifications run on every call, even if the value is unchanged or the column index
            // is unknown.
            _owningModel.RaiseChanged(this);
            _owningModel.RaiseAlarmTableWizardChanged();
        }

        /// <summary>
        /// Rows form a flat list, so there are no children to report.
        /// </summary>
        public int ChildCount
        {
            get 
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // nothing to do -> nodes are not sorted
        }

        /// <summary>
        /// The controller reads this to enable OK and to decide which variables Ok returns.
        /// </summary>
        internal bool Selected
        {
            get
            {
                return _bSelected;
            }
        }

        internal AlarmTableAction Action
        {
            get
            {
                return _alarmTableAction;
            }
        }

        internal string Variable
        {
            get
            {
                return _stVariable;
            }
        }
        #endregion
    }
}
