namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// The different access modes a property can have.
    /// </summary>
    public enum PropertyAccess
    {
        /// <summary>
        /// No access to the property.
        /// </summary>
        NO_ACCESS,

        /// <summary>
        /// Only reading access for the property.
        /// </summary>
        READ_ACCESS,

        /// <summary>
        /// Only write access for the property.
        /// </summary>
        WRITE_ACCESS
    }
}
