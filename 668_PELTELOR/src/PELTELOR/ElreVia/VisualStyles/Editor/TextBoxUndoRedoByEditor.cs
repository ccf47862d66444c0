using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using System;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>
    /// Provides access to undo/redo commands in style editor for native <see cref="TextBox"/>es.
    /// </summary>
    public class TextBoxUndoRedoByEditor : TextBox, ISuppressStandardControlHandling
    {
        /// <summary>
        /// Needed for Designer support
        /// </summary>
        public TextBoxUndoRedoByEditor()
        {
            // Creates the container that Dispose releases.
            InitializeComponent();
        }
    
        /// <summary>
        /// For correct native textbox buffering use the editor keyboard commands
        /// </summary>
        /// <param name="gdStandardCommand"></param>
        /// <returns></returns>
        public bool HandleStandardCommandByView(Guid gdStandardCommand)
        {
            // Undo and redo are claimed by the view so they go to the style editor's undo and redo
            // commands rather than the TextBox's own undo. Every other standard command returns
            // false.
            if (gdStandardCommand == Guids.EditUndo || gdStandardCommand == Guids.EditRedo)
            {
                return true;
            }

            return false;
        }
        #region Component Designer generated code

        #region private fields

        private IContainer components = null;

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
