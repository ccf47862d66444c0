/*
 * Defines the trace wizard contract. The view listener is initialized with the names of seven
 * trace control variables and on Ok returns a collection of generation records. The model listener
 * receives the table model and the OK state. Each record ties one control variable to a variable
 * name, a type, a visual element and element text.
 */
using System.Collections.Generic;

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

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
    #region ITraceWizardModelListener Interface
	internal interface ITraceWizardModelListener
	{
        void SetTableModel(TraceWizardTreeTableModel tableModel);
        void SetOkEnabled(bool bEnabled);
	}
    #endregion

    #region ITraceWizardViewListener Interface
	internal interface ITraceWizardViewListener
	{
        void Initialize(TraceControlVariables traceControlVariables);
        void Ok(out ICollection<TraceControlVariableGenerationInfo> generationInfo);
	}
	#endregion

	#region TraceControlVariable and TraceVariable enums

	/// <summary>
	/// The explicit values 0 to 6 follow the order of the seven fields of TraceControlVariables,
	/// from ResetTrigger to RestoreFilename.
	/// </summary>
	internal enum TraceControlVariable
	{
		ResetTrigger = 0,
		Start = 1,
		Stop = 2,
		Store = 3,
		StoreFilename = 4,
		Restore = 5,
		RestoreFilename = 6
	}

    #endregion

	internal struct TraceControlVariableGenerationInfo
	{
		internal TraceControlVariable	m_ControlVariable;
		internal string							m_stVariable;
		internal string							m_stType;
		internal VisualElementDescription		m_visuElement;
		internal string							m_stElementText;
	}

	/// <summary>
	/// As a struct, assignment copies all seven strings, and a default instance has every field
	/// null.
	/// </summary>
	internal struct TraceControlVariables
	{
		internal string	m_stResetTrigger;
		internal string	m_stStart;
		internal string	m_stStop;
		internal string	m_stStore;
		internal string	m_stStoreFilename;
		internal string	m_stRestore;
		internal string m_stRestoreFilename;
	}
}
