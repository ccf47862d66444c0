using System.Collections.Generic;
using DataSource.SymbolConfiguration.Persistence.Interface.SerializationModel;
using Lanrovel.OpcUaModel.DataSources.Contracts;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel;
using Newtonsoft.Json;

namespace Lanrovel.OpcUaModel.SymbolConfiguration.Project
{
    /// <summary>
    /// Read-only view over an exported symbol configuration: a tree of variable nodes and the list
    /// of data types their Type names refer to.
    /// </summary>
    public interface ISymbolConfigDataSourceProject : IDataSourceProject
    {
        /// <summary>
        /// Types are matched to nodes by name only, so a node whose Type names no listed type
        /// resolves to null in lookups.
        /// </summary>
        IReadOnlyList<ScTypeModel> AllTypes { get; }
        IReadOnlyList<ScNodeModel> RootNodes { get; }

        /// <summary>
        /// Gets the type model for the symbol path.
        /// </summary>
        ScTypeModel? GetTypeModel(string symbolPath);

        /// <summary>
        /// Searches a symbol path. Symbol path must be separated by dot characters.
        /// Returns null if the symbol path does not exist.
        /// </summary>
        ScNodeModel? FindItem(string symbolPath);

        /// <summary>
        /// The deserialized configuration the nodes and types were parsed from.
        /// </summary>
        Symbolconfiguration DataSource { get; }

        /// <summary>
        /// Returns the enumeration's base type like "byte" or "int". If this is not an enumeration, null is returned.
        /// </summary>
        string? GetBaseTypeOfEnumeration(string typeName);
    }

    static class SchemaConstants
    {
        // ReSharper disable InconsistentNaming
        public static class Pouclass
        {
            /// <summary>
            /// Pouclass values of user-defined types; STRUCTURE and UNION are compared ignoring
            /// case.
            /// </summary>
            public const string ACTION = "ACTION";
            public const string FUNCTION = "FUNCTION";
            public const string FUNCTION_BLOCK = "FUNCTION_BLOCK";
            public const string METHOD = "METHOD";
            public const string PROGRAM = "PROGRAM";
            public const string STRUCTURE = "STRUCTURE";
            public const string UNION = "UNION";
        }
        // ReSharper restore InconsistentNaming
    }
}
