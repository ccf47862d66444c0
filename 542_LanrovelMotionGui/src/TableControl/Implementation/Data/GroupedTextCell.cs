using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// Class overriden to simulate one to many values
    /// </summary>
    internal class GroupedTextCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupedTextCell"/> class.
        /// </summary>
        public GroupedTextCell()
        {
#pragma warning disable S3218

            // No group position is assigned yet
            this.GroupRowIndex = -1;
            // -1 marks a cell that has no group position yet.
            this.GroupColumnIndex = -1;
        }

        /// <summary>
        /// Gets or Sets the X offset value where details need to be displayed from
        /// </summary>
        public int GroupRowIndex { get; set; }

        /// <summary>
        /// Gets or sets the Y offset where details need to be displayed from
        /// </summary>
        public int GroupColumnIndex { get; set; }
    }
}
