using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping
{
    /// \defgroup ReleasedInterfaceIStringEncodingHelper IStringEncodingHelper
    ///
    /// \ingroup ReleasedInterfaces
    ///
    /// \{

    /// <summary>Interface for helper functionality to encode strings.</summary>
    [ReleasedInterface()]
    public interface IStringEncodingHelper
    {
        /// <summary>
        /// Encode a string into an utf8 string with byte characters.
        /// For declarations and tagging.
        /// </summary>
        /// <param name="str">the string uft8, but byte chars</param>
        /// <returns>the symbol string</returns>
        string EncodeToSingleByteUTF8String(string str);
    }

    /// \}
}
