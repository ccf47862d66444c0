/*
 * Grid text column whose cells are sequencer parameter value cells.
 */
using System;
using System.Windows.Forms;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer
{
    public class ParameterValueColumn : DataGridViewTextBoxColumn
    {
        public override DataGridViewCell CellTemplate
        {
            get 
            {
                // Column 1 is set as the first editable column, so it maps to sequence 0.
                return new ParameterValueCell { FirstEditableColumnIndex = 1 };
            }
            set
            {
                throw new NotImplementedException();
            }
        }
    }
}
