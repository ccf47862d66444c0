/*
 * Formats sequencer parameter value cells for the grid and links the editor to the parameter
 * sequence behind the cell's column. It finds that sequence through the owning row's Tag, which
 * may be a SequencesGridRow or a SegmentsGridRow. The column position, minus
 * FirstEditableColumnIndex, gives the index into that row's ParameterSequences.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Gui.EditControls;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer
{
    public class ParameterValueCell : Gui.ParameterList.ParameterValueCell
    {
        /// <summary>
        /// Offset taken from ColumnIndex so that the first editable grid column maps to sequence
        /// index 0.
        /// </summary>
        public int FirstEditableColumnIndex { get; set; }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // An empty cell shows as blank text, and the base formatter is not called for it.
            if (value == null)
                return string.Empty;

            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            
            // Editing controls of any other type get no sequence set up.
            CellEditControl cellEditControl = DataGridView.EditingControl as CellEditControl;

            if (cellEditControl == null)
                return;

            var sequencesGridRow = OwningRow.Tag as SequencesGridRow;

            if (sequencesGridRow != null)
            {
                // For example, ColumnIndex 3 with FirstEditableColumnIndex 1 uses
                // ParameterSequences[2] and edits the cell's current IParameterValue.
                cellEditControl.Initialize(
                    sequencesGridRow.ParameterSequences[ColumnIndex - FirstEditableColumnIndex], 
                    Value as IParameterValue);
            }
            else if (OwningRow.Tag is SegmentsGridRow)
            {
                // If the row Tag is neither row type, the editor keeps only the base set-up.
                var gridRow = OwningRow.Tag as SegmentsGridRow;
                cellEditControl.Initialize(
                    gridRow.ParameterSequences[ColumnIndex - FirstEditableColumnIndex], 
                    Value as IParameterValue);
            }
        }
    }
}
