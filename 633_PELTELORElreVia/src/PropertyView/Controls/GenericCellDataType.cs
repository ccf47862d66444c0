namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// The kinds of generic cell data.
    /// </summary>
    public enum GenericCellDataType
    {
        /// <summary>
        /// The kind of cell data is not defined.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The cell data is a 32 bit range.
        /// </summary>
        Range32 = 1,

        /// <summary>
        /// The cell data is a fixed choice.
        /// </summary>
        FixedChoice = 2,

        /// <summary>
        /// The cell data is a floating-point value (the EtherCAT editor's SDO cells).
        /// </summary>
        Real = 3,

        /// <summary>
        /// The cell data is a text.
        /// </summary>
        String = 4,

        /// <summary>
        /// The cell data is a decimal number.
        /// </summary>
        Decimal = 5,

        /// <summary>
        /// The cell data is a 64 bit range.
        /// </summary>
        Range64 = 6
    }
}
