/*
 * Represents one row of the alarm banner wizard's parameter table as a leaf node with three
 * columns: a selected flag, an action text and a variable name. Index lookups go to the owning
 * model's Sentinel, and the model is notified after every SetValue.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmBanner
{
	sealed class AlarmBannerWizardTreeTableNode : ITreeTableNode
	{
		#region Constants

		/// <summary>
		/// Only the selected-column index is visible outside the class.
		/// </summary>
		internal const int COLIDX_SELECTED = 0;
		const int COLIDX_ACTION = 1;
		const int COLIDX_VARIABLE = 2;

		#endregion

		#region Declarations

		AlarmBannerWizardTreeTableModel _owningModel;
		bool _bSelected;
		AlarmBannerAction _alarmBannerAction;
		string _stAction;
		string _stVariable;

		#endregion

		internal AlarmBannerWizardTreeTableNode(
			AlarmBannerWizardTreeTableModel owningModel,
			bool bSelected,
			AlarmBannerAction alarmBannerAction,
			string stAction,
			string stVariable)
		{
			_owningModel = owningModel;
			_bSelected = bSelected;
			_alarmBannerAction = alarmBannerAction;
			_stAction = stAction;
			_stVariable = stVariable;		
		}

		#region ITreeTableNode Members

		public int GetIndex(ITreeTableNode node)
		{
			return this._owningModel.Sentinel.GetIndex(node);
		}

		public object GetValue(int nColumnIndex)
		{
			// Any column index other than 0, 1 or 2 yields an empty string.
			object ret = string.Empty;
			switch (nColumnIndex)
			{
				case COLIDX_SELECTED:
					ret = _bSelected;
					break;
				case COLIDX_ACTION:
					ret = _stAction;
					break;
				case COLIDX_VARIABLE:
					ret = _stVariable;
					break;
			}
			return ret;
		}

		public bool IsEditable(int nColumnIndex)
		{
			bool ret = false;
			switch (nColumnIndex)
			{
				case COLIDX_SELECTED:
					ret = true;
					break;
				case COLIDX_ACTION:
					ret = false;
					break;
				case COLIDX_VARIABLE:
					// The variable cell is editable only while the row is selected, and the action
					// cell never is.
					ret = _bSelected;
					break;
			}
			return ret;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Values are cast without checks, so a value of the wrong type throws
			// InvalidCastException; editing the action column changes only the text, not
			// _alarmBannerAction.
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

			// Both notifications are raised even for an unknown column index: first the row
			// change, then the wizard-level change.
			this._owningModel.RaiseChanged(this);
			this._owningModel.RaiseAlarmBannerWizardChanged();
		}

		/// <summary>
		/// Rows are leaves: no children and no parent, and SwapChildren does nothing.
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
			
		}

		#endregion

		#region Methods

		internal bool Selected 
		{
			get
			{
				return _bSelected;
			}
		}

		internal AlarmBannerAction Action 
		{
			get
			{
				return _alarmBannerAction;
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
