using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    /// <summary>
    /// Pairs the top-level variables with the data types they may refer to. Both sequences are
    /// marked as not thread safe for static or instance use, so a caller should enumerate them from
    /// one thread.
    /// </summary>
    [ReleasedInterface]
    public interface IVariablesAndDataTypes
    {
        /// <summary>
        /// Gets the top level variables
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        IEnumerable<IVariable> ToplevelVariables { get; }
        /// <summary>
        /// Gets the data types
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        IEnumerable<IDataType> DataTypes { get; }
    }

#if OTHER_VERSION // an empty version of IProviderCodegeneration, which ../IProviderCodegeneration.cs holds in full
    /// <summary>
    /// Interface for codegeneration for an NcObject.
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCodegeneration
    {
    }

#endif
    /// <summary>
    /// Library information interface.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryInfo
    {
        /// <summary>
        /// Returns true if the library is marked as elementary library to be inserted into the library manager as "system library".
        /// </summary>
        [ReleasedMember]
        bool InsertAsSystemLibrary { get; }

        /// <summary>
        /// Returns the library name as is is configured in detectlibrary configuration file.
        /// </summary>
        [ReleasedMember]
        string LibraryName { get; }
    }

    /// <summary>
    /// Library information interface for placeholder libraries.
    /// </summary>
    [ReleasedInterface]
    public interface IPlaceholderLibraryInfo : ILibraryInfo
    {
        /// <summary>
        /// Returns the library name like ResolutionSymbolicName when ResolutionSymbolicName would be used as directive.
        /// </summary>
        [ReleasedMember]
        string PlaceholderName { get; }

        /// <summary>
        /// Returns the library name of the default resolution.
        /// </summary>
        [ReleasedMember]
        string DefaultResolution { get; }

        /// <summary>
        /// A Guid identifying the <see cref="IPlaceholderResolver"/>, which can register compiler messages
        /// in its BeginCompile method. Note that for a system library "SYSLIB_" InsertAsSystemLibrary must return true!
        /// </summary>
        [ReleasedMember]
        Guid ResolverGuid { get; }
    }
}
