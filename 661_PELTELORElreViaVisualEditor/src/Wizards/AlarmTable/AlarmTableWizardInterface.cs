/*
 * Follows the same pattern for the alarm table wizard. The model listener receives the element
 * choices, the selected element, the table model and the OK state. The view listener is
 * initialized with four action variable names, reports element changes, and on Ok returns the
 * element type name and those four variables.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextList;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Help;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
	/// <summary>
	/// One member per variable name taken by Initialize and Ok, listed in the same order.
	/// </summary>
	internal enum AlarmTableAction
	{
		AcknowledgeSelected,
		AcknowledgeAllVisible,
		History,
		FreezeScrollingPosition
	}

	#region IAlarmTableWizardModelListener Interface
	internal interface IAlarmTableWizardModelListener
	{
        void SetVisualElements(VisualElementDescription[] visualElements);
        void SelectVisualElement(VisualElementDescription visualElement);
        void SetTableModel(AlarmTableWizardTreeTableModel tableModel);
        void SetOkEnabled(bool bEnabled);
	}
	#endregion

	#region IAlarmTableWizardViewListener Interface
	internal interface IAlarmTableWizardViewListener
	{
        void Initialize(string stAckSelectedVariable, string stAckAllVisibleVariable, string stHistoryVariable, string stFreezeScrolingPosVariable);
        void VisualElementChanged(VisualElementDescription visualElement);
        void Ok(out string stVisuElementTypeName, out string stAckSelectedVariable, out string stAckAllVisibleVariable, out string stHistoryVariable, out string stFreezeScrolingPosVariable);
	}
	#endregion
}
