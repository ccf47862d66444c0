// The project's own data source contracts of the OPC UA mapping editor, which no part holds: what a
// data source project (e.g. 553's symbol configuration) offers to the mapping back end. Only the
// members that the parts use.
namespace Lanrovel.OpcUaModel.DataSources.Contracts
{
    /// <summary>
    /// The model a data source project was read from.
    /// </summary>
    public interface IDataSourceModel
    {
    }
}

namespace Lanrovel.OpcUaModel.DataSources.Contracts.Project
{
    public interface IDataSourceProject
    {
        IDataSourceModel DataSourceModel { get; }
    }
}
