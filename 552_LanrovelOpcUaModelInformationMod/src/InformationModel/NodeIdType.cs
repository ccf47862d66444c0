namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    /// <summary>
    ///     The possible encodings for a NodeId value.
    /// </summary>
    public enum NodeIdType
    {
        /// <summary>
        ///     An integer value.
        /// </summary>
        Numeric,

        /// <summary>
        ///     A character string value.
        /// </summary>
        String,

        /// <summary>
        ///     A 16 byte binary value.
        /// </summary>
        Guid,

        /// <summary>
        ///     An array of bytes.
        /// </summary>
        Opaque,

        /// <summary>
        ///     The id the user types (the one type the mapping editor back end, 550, offers).
        /// </summary>
        Manual
    }
}
