/*
 * Defines the alarm banner wizard's two-way contract. The model listener is handed the element
 * choices, the selected element, the table model, the multiple-alarms-active variable and the OK
 * state. The view listener is initialized with three variable names, reports element and variable
 * edits, and on Ok returns the element type name and the three variables.
 */
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TextList;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmBanner
{
	/// <summary>
	/// Switch to the next or the previous alarm, matching the two switch variables passed to
	/// Initialize.
	/// </summary>
	internal enum AlarmBannerAction
	{
		SwitchNext,
		SwitchPrevious
	}

	#region IAlarmBannerWizardModelListener Interface
	internal interface IAlarmBannerWizardModelListener
	{
		void SetVisualElements( VisualElementDescription[] visualElements);
		void SelectVisualElement( VisualElementDescription visualElement );
        void SetTableModel(AlarmBannerWizardTreeTableModel tableModel);
        void SetMultipleAlarmsActiveVariable(string stVariable);
        void SetOkEnabled(bool bEnabled);
    }
	#endregion

	#region IAlarmBannerWizardViewListener Interface
	internal interface IAlarmBannerWizardViewListener
	{
		void Initialize(string stSwitchNextVariable, string stSwitchPrevVariable, string stMultipleAlarmsActiveVariable);
		void VisualElementChanged( VisualElementDescription visualElement  );
        void MultipleAlarmsActiveVariableChanged( string stVariable);
        /// <summary>
        /// All four results are out parameters, so the implementation must assign each before Ok
        /// returns.
        /// </summary>
        void Ok(out string stVisuElementTypeName, out string stSwitchNextVariable, out string stSwitchPrevVariable, out string stMultipleAlarmsActiveVariable);
	}
	#endregion
}
