namespace PELTELOR.ElreVia.EditCommands
{
    /// <summary>
    ///   Utility class to produce culture-specific resource strings.
    /// </summary>
    internal class Strings
    {

        /// <summary>
        ///   Initializes a new instance of the <see cref="Strings" /> class.
        /// </summary>
        public Strings()
        {
        }

    }
}
