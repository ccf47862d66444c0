// The project's own persistence contracts of the OPC UA mapping editor, which no part holds: the
// interfaces that 600 (OpcUaMappingEditor.Persistence.Implementation) implements and the project
// object it builds. Only the members that the parts call.
using System.Collections.Generic;
using System.IO;
using OpcInformationModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.Symbols;

namespace OpcUaMappingEditor.Persistence.Contracts
{
    public interface IInformationModelPersistence
    {
        string ExportUaNodeSet(UANodeSet uaNodeSet);

        UANodeSet ImportUaNodeSet(string uaNodeSet);

        IEnumerable<RequiredUaModel> ImportRequiredUaModels(string requireModelsXml);

        string ExportRequiredUaModels(IEnumerable<RequiredUaModel> requiredUaModels);
    }

    public interface IMappingModelPersistence
    {
        string Export(MappingModel mappingModel);

        MappingModel Import(string mappingModelXml);
    }

    public interface IProjectPersistence
    {
        Project Load(Stream stream);

        Project LoadFromStreams(IEnumerable<UaModelDataStream> userModels, IEnumerable<UaModelDataStream> requiredModelsData, Stream mappingModelDataStream);

        Project ImportNewUserNodeSet(UANodeSet uaNodeSetUserNodeSet, RequiredUaModel[] requiredModels);

        Stream Save(Project project);
    }

    /// <summary>
    /// A loaded project: the information model with its required models, the symbols and the mapping.
    /// </summary>
    public class Project
    {
        public Project(UaInformationModel uaInformationModel, SymbolModel symbolModel, MappingModel mappingModel)
        {
            UaInformationModel = uaInformationModel;
            SymbolModel = symbolModel;
            MappingModel = mappingModel;
        }

        public UaInformationModel UaInformationModel { get; }

        public SymbolModel SymbolModel { get; }

        public MappingModel MappingModel { get; }
    }
}

namespace OpcUaMappingEditor.Persistence.Contracts.SerializationModel.Symbols
{
    /// <summary>
    /// The symbols part of a project package (/SymbolModel/SymbolModel.xml).
    /// </summary>
    public class SymbolModel
    {
        public string SymbolConfiguration { get; set; }
    }
}

namespace OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel
{
    /// <summary>
    /// The user's node set and the node sets it requires.
    /// </summary>
    public class UaInformationModel
    {
        public UANodeSet MainUaModel { get; set; }

        public List<RequiredUaModel> RequiredUaModels { get; set; } = new List<RequiredUaModel>();
    }

    public class RequiredUaModel
    {
        public string FileName { get; set; }

        public bool CanBeUsed { get; set; }

        public UANodeSet UaNodeSet { get; set; }
    }
}
