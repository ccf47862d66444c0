/*
 * Declares what the trend wizard's model tells its listener: the table model to show, whether OK
 * is enabled, and an error message to display.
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

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
    #region ITrendWizardModelListener Interface
	internal interface ITrendWizardModelListener
	{
		void SetTableModel(TrendWizardTreeTableModel tableModel);
		void SetOkEnabled(bool bEnabled);
		/// <summary>
		/// Carries a ready message string rather than an error code.
		/// </summary>
		void ShowError(string stErrorMsg);
    }
    #endregion
}
