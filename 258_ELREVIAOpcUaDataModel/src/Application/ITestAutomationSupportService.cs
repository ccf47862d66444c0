using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaInformationModelRepository;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaDataModel.Application {
    /// \defgroup ReleasedInterfaceITestAutomationSupportService ITestAutomationSupportService
    ///
    /// \ingroup ReleasedInterfaces
    ///
    /// \{
    
    /// <summary>Service which offers several methods for test automation </summary>
    [ReleasedInterface()]
    public interface ITestAutomationSupportService {
        /// <summary>Adds a type to the plcModel of the given object.</summary>
        /// <param name="infoModelObjMo">the meta object</param>
        /// <param name="typeNodeIdFormatted">("i=52")</param>
        void AddTypeToPlcModelOfObject(IMetaObject infoModelObjMo, string typeNodeIdFormatted);

        /// <summary>Generate Iec Declarations.</summary>
        /// <param name="infoModelObjMo">the meta object</param>
        void GenerateIecDeclarations(IMetaObject infoModelObjMo);
    }

    /// \}
}
