namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// PLCopenMessageCategoryPOS
    /// </summary>
    public enum Pos
    {
        /// <summary>
        /// Values are powers of two, so positions can be combined as flags.
        /// </summary>
        None = 0,
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8,
        Begin = 16,
        End = 32,
        /// <summary>Location inside of a box.</summary>
        Inside = 64,
    }
}
