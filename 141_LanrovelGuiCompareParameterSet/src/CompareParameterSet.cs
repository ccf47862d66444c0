using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.CompareParameterSet
{
    /// <summary>
    /// One compared parameter: its value on the actual device, the value of its partner on the
    /// reference side (either may be null) and how the row shows them.
    /// </summary>
    public class CompareParameterSet
    {
        private Row row;

        public IParameterValue ActualValue { get; set; }

        public IParameterValue ReferenceValue { get; set; }

        public bool InfoIconShow { get; set; }

        public bool TakeoverShow { get; set; }

        public bool TakeoverDisable { get; set; }

        public bool TakeoverSelected { get; set; }

        public bool WritableParameter { get; set; }

        /// <summary>
        /// The grid row data of this entry; the same instance on every call.
        /// </summary>
        public Row GetRow()
        {
            if (row == null)
            {
                row = new Row { CompareParameterSet = this };
            }

            return row;
        }
    }

    /// <summary>
    /// The data behind one row of the comparison grid (the grid row's Tag).
    /// </summary>
    public class Row
    {
        public CompareParameterSet CompareParameterSet { get; set; }
    }
}
