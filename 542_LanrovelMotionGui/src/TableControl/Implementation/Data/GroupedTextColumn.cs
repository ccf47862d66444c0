using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// Class overriden to provide Overridden Cell typed for Cell Template
    /// </summary>
    internal sealed class GroupedTextColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupedTextColumn"/> class.
        /// </summary>
        public GroupedTextColumn()
        {
#pragma warning disable S3218

            // Use the overridden cell as cell template for this column
            this.CellTemplate = new GroupedTextCell();
        }
    }
}
