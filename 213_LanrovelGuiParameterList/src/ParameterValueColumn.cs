using System;
using System.Windows.Forms;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    ///     column for value cells
    /// </summary>
    public class ParameterValueColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        ///     gets the default cell template of the column
        /// </summary>
        public override DataGridViewCell CellTemplate
        {
            // Returns a fresh cell on every get so each row gets its own ParameterValueCell;
            // setting a template throws.
            get { return new ParameterValueCell(); }
            // ReSharper disable ValueParameterNotUsed
            set { throw new NotImplementedException(); }
            // ReSharper restore ValueParameterNotUsed
        }
    }
}
