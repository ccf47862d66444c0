using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.UtilControls
{
	/// <summary>
	/// A TextBoxCue supporting Undo/Redo commands coming from an editor.
	/// <para>
	/// If undo/redo from other sources occur, for example inside the cue banner for this textbox,
	/// it cannot handle that by its own, so the editors undo stack is affected.
	/// </para>
	/// <para>To handle that, the undo/redo keys shall be handled by the standard implementation. This
	/// the scenario, because the cue banner is then changed to the correct state, and events like validating are fired.</para>
	/// </summary>
	public class CueTextBoxUndoRedoByEditor : TextBoxCue, ISuppressStandardControlHandling
	{
		private IContainer components;

		public CueTextBoxUndoRedoByEditor()
			: base()
		{
			InitializeComponent();
		}

		#region ISuppressStandardControlHandling Members

		/// <summary>
		/// Let undo/redo be handled by the standard implementation (this textbox).
		/// </summary>
		public bool HandleStandardCommandByView(Guid gdStandardCommand)
		{
			// True only for undo and redo. The text box then undoes its own text, its cue banner
			// returns to the right state, and validating is raised. Other commands return false.
			return gdStandardCommand == Guids.EditUndo || gdStandardCommand == Guids.EditRedo;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Nothing is added to this container; it is disposed together with the text box.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
