using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.Mapping.Contracts.Project;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services
{
    /// <summary>
    /// Repository for user defined Opc Ua Model and Mappings
    /// </summary>
    public interface IRepository
    {
        /// <summary>
        /// User defined Opc Ua Model 
        /// </summary>
        InformationModelProject InformationModelProject { get; }

        /// <summary>
        /// Mappings from symbols to Opc Ua Nodes
        /// </summary>
        MappingModelProject MappingModelProject { get; }

        /// <summary>
        /// The source from which the symbol configuration is obtained.
        /// </summary>
        IDataSourceProject DataSourceProject { get; }

        /// <summary>
        /// Each import brings in one part of the project: the information model, the mappings or
        /// the data source.
        /// </summary>
        void ImportInformationModelProject(InformationModelProject informationModelProject);
        void ImportMappingItems(MappingModelProject mappingModelProject);
        void ImportDataSourceProject(IDataSourceProject dataSourceProject);
    }
}
