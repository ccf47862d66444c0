using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping {
    /// <summary>Interface for dealing with IEC identifiers.</summary>
    [ReleasedInterface()]
    public interface IIecIdentifierCreator {
        /// <summary>
        /// Tests if the given testname is a valid IEC identifier
        /// </summary>
        /// <param name="value">the test string</param>
        /// <returns>if the name is a valid IEC identifier or not</returns>
        bool IsIECIdentifier(string value);

        /// <summary>
        /// Escpaes and cleans the given name; if needed
        /// </summary>
        /// <param name="name">the name string</param>
        /// <returns>the escaped name or the original name</returns>
        string EscapedIdentifier(string name);

        /// <summary>
        /// Makes an Identifier employing EscapedIdentifier()
        /// and adds a count to make it unique
        /// </summary>
        /// <param name="name">raw name</param>
        /// <returns>the new unique name</returns>
        string EscapedUniqueIdentifier(string name);
    }
}
