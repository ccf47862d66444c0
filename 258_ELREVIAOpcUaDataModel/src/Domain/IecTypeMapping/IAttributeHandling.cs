using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping {
    /// \defgroup ReleasedInterfaceIAttributeHandling IAttributeHandling
    /// \ingroup ReleasedInterfaces
    /// \{

    [ReleasedInterface()]
    /// <summary>Interface for handling diverse attributes in the OPC UA domain.</summary>
    public interface IAttributeHandling {
        /// <summary>Converts a string attribute to a typed NodeAccessLevelType
        /// </summary>
        /// <param name="text">the attribute string</param>
        /// <param name="errors">a list of error strings; used to return errors</param>
        /// <returns>The typed attribute. Returs NodeAccessLevelType.None in case of error.</returns>
        NodeAccessLevelType NodeAccessLevelFromString(string text, List<string> errors);

        /// <summary>Converts a typed NodeAccessLevelType attribute to a string
        /// </summary>
        /// <param name="accessLevel">the typed attribute</param>
        /// <returns>the attribute string</returns>
        string NodeAccessLevelToString(NodeAccessLevelType accessLevel);
    }

    /// \}
}
