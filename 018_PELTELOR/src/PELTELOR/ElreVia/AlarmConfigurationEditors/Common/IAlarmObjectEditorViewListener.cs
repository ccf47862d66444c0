using System;

using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
	/// <summary>
	/// Listener for events from <see cref="AlarmObjectEditorView"/>.
	/// 
	/// Intentionally does not extend <see cref="IStandardCommands"/>.
	/// Inheritors shall implement the <see cref="IStandardCommands"/> and shall consider that this listener shall be modified.
	/// </summary>
	internal interface IAlarmObjectEditorViewListener
	{
		// from IObjectEditor
		string Description { get;}
		string Caption { get;}
		
		// from IStandardCommands
		bool CanExecuteStandardCommand(Guid commandGuid, bool bOnlyUndoRedo);
		void ExecuteStandardCommand(Guid commandGuid);

		/// <summary>
		/// Called once the view's controls are disposed, so the listener stops using them.
		/// </summary>
		void PresentationLayerDisposed();

		void FocusGot(String stControl, int iCaretPosition);
		/// <summary>
		/// Overload for a cell inside an embedded table, given by table, row and column.
		/// </summary>
		void FocusGot(EmbeddedSubelement eWhichTable, int iRow, int iColumn, int iCaretPosition);

		void UpdateInternalId();
	}
}
