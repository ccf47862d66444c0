using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// Enum ChannelMappingType
    /// </summary>
    public enum ChannelMappingType
    {
        /// <summary>
        /// The word
        /// </summary>
        WORD,
        /// <summary>
        /// The byte
        /// </summary>
        BYTE,
        /// <summary>
        /// The byte array
        /// </summary>
        BYTE_ARRAY,
        /// <summary>
        /// The cip parameter
        /// </summary>
        CIPPARAMETER
    }
}
