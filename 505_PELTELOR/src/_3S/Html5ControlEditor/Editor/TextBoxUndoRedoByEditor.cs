/*
 * TextBox whose undo and redo are owned by the editor. Through ISuppressStandardControlHandling,
 * it claims only the standard edit undo and redo commands.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;


namespace _3S.Html5ControlEditor.Editor
{
    /// <summary>
    /// Text box that supports redo (Editor is the owner and handles undo/redo)
    /// </summary>
    public class TextBoxUndoRedoByEditor : TextBox, ISuppressStandardControlHandling
    {
        private System.ComponentModel.IContainer components;

        public TextBoxUndoRedoByEditor()
        {
            InitializeComponent();
        }
        #region ISuppressStandardControlHandling
        /// <summary>
        /// Returns true only for the EditUndo and EditRedo GUIDs, and false for every other
        /// command.
        /// </summary>
        public bool HandleStandardCommandByView(Guid gdStandardCommand)
        {
            if (gdStandardCommand == Guids.EditUndo || gdStandardCommand == Guids.EditRedo)
                return true;
            return false;
        }

        #endregion


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
