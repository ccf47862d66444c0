using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;


namespace PELTELOR.ElreVia.DataSourcesEditor.UtilControls
{
    /// <summary>
    /// addition to ComboBox to enable us to suppress egal command handling
    ///  -> we handle undo and redo by the enclosing editor
    /// </summary>
    public partial class ComboBoxUndoRedoByEditor : ComboBox, ISuppressStandardControlHandling
    {
        /// <summary>
        /// INIT
        /// </summary>
        public ComboBoxUndoRedoByEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// have the editor (callsite) handle Undo and Redo
        /// </summary>
        /// <param name="gdStandardCommand"></param>
        /// <returns></returns>
        public bool HandleStandardCommandByView(Guid gdStandardCommand)
        {
            // Undo and redo are claimed so that the enclosing editor's undo stack handles them,
            // not the combo box's own. All other commands return false.
            if (gdStandardCommand == Guids.EditUndo || gdStandardCommand == Guids.EditRedo)
            {
                return true;
            }
            return false;
        }
    }
}
