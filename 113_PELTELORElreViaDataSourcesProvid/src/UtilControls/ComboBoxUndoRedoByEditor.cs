using PELTELOR.ElreVia.Core.Views;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.UtilControls
{
	/// <summary>
	/// A ComboBox supporting Undo/Redo commands coming from an editor.
	/// <para>
	/// If undo/redo from other sources occur, for example inside the cue banner for this control,
	/// it cannot handle that by its own, so the editors undo stack is affected.
	/// </para>
	/// <para>To handle that, the undo/redo keys shall be handled by the standard implementation. This
	/// the scenario, because the cue banner is then changed to the correct state, and events like validating are fired.</para>
	/// </summary>
	public class ComboBoxUndoRedoByEditor : ComboBox, ISuppressStandardControlHandling
	{
		private IContainer components;

		public ComboBoxUndoRedoByEditor()
			: base()
		{
			InitializeComponent();
		}

		#region ISuppressStandardControlHandling Members

		/// <summary>
		/// Let undo/redo be handled by the standard implementation (this control).
		/// </summary>
		public bool HandleStandardCommandByView(Guid gdStandardCommand)
		{
			// True only for undo and redo, so the combo box reverts its own text and raises its
			// usual events, such as validating. Every other standard command returns false.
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
		/// The container holds no components here and exists only to be disposed with the control.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
