using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping {
    /// <summary>
    /// Service interface that maps all IEC types into corresponding OPC UA types.
    /// </summary>
    [ReleasedInterface()]
    public interface IOpcUaAndIecTypeRelator {
        /// <summary>
        /// Maps all IEC types into corresponding OPC UA types.
        /// </summary>
        /// <param name="iecType">the IEC type</param>
        /// <param name="uaTypeIdFormatted">the returned formatted OPC UA type node ID </param>
        /// <returns>true if the mapping was successfull; otherwise false</returns>
        bool MapIecTypeToUa(TypeClass iecType, out string uaTypeIdFormatted);
    }
}
