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
        FixedChoice = 2
    }
}
