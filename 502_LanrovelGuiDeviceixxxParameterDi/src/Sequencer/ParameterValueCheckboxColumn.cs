/*
 * Grid text column whose template cell is a plain checkbox cell.
 */
using System;
using System.Windows.Forms;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer
{
    public class ParameterValueCheckboxColumn : DataGridViewTextBoxColumn
    {
        public override DataGridViewCell CellTemplate
        {
            get
            {
                // Each read returns a new cell instance.
                return new DataGridViewCheckBoxCell();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
    }
}
