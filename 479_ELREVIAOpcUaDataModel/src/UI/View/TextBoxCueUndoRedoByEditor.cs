using ELREVIA.OpcUaDataModel.UI.Presenter;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using System;

namespace ELREVIA.OpcUaDataModel.UI.View
{
    /* Workaround: The TextBoxCue needs to be able to handle spezial standard handling see implementation of ISuppressStandardControlHandling. */
    internal class TextBoxCueUndoRedoByEditor : TextBoxCue, ISuppressStandardControlHandling
    {
        /// <summary>
        /// Undo and redo are claimed for the view so the editor's history applies instead of the
        /// text box's own; every other command returns false.
        /// </summary>
        public bool HandleStandardCommandByView(Guid gdStandardCommand)
        {
            if (Guids.EDIT_UNDO == gdStandardCommand || Guids.EDIT_REDO == gdStandardCommand)
            {
                return true;
            }
            return false;
        }
    }
}
