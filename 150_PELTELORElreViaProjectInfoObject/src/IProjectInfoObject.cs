using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>
    /// The project's descriptive key/value properties (title, version, company, ...), one object per project.
    /// </summary>
    public interface IProjectInfoObject : IObject
    {
        object GetValue(string stKey);

        void PutValue(string stKey, object value);

        void RemoveValue(string stKey);

        bool ContainsValue(string stKey);

        string[] Keys { get; }

        // The well-known values, under the keys of their names (the IEC exchange plug-in, 507, reads the names).
        string Title { get; }

        IVersion Version { get; }

        string Company { get; }

        string Author { get; }

        string Description { get; }
    }

    public interface IProjectInfoObject2 : IProjectInfoObject
    {
        bool GeneratePropertyAccessorFunctions { get; set; }

        bool IsPropertyAccessor(Guid guid);
    }

    public interface IProjectInfoObject3 : IProjectInfoObject2
    {
        bool GenerateProjectInfoFunctions { get; set; }

        bool GenerateLibraryInfoFunctions { get; set; }
    }

    public interface IProjectInfoObject4 : IProjectInfoObject3
    {
        IEnumerable<Guid> RetrieveInfoFunctionGuids();

        bool IsInfoFunction(Guid guid);
    }

    /// <summary>
    /// A version value stored in the project information (four parts, like System.Version).
    /// </summary>
    public interface IVersion
    {
        int Major { get; }

        int Minor { get; }

        int Build { get; }

        int Revision { get; }

        Version ToVersion();

        /// <summary>Sets the four parts from text such as "3.5.1.0".</summary>
        void FromString(string stVersion);

        /// <summary>Sets the four parts from the version.</summary>
        void FromVersion(Version version);
    }

    /// <summary>
    /// The read with a default that the library manager editor (573) calls.
    /// </summary>
    public static class ProjectInfoObjectExtensions
    {
        /// <summary>The value of the key, or the default where the project information has none.</summary>
        public static object GetValue(this IProjectInfoObject projectInfo, string stKey, object defaultValue)
        {
            return projectInfo.ContainsValue(stKey) ? projectInfo.GetValue(stKey) : defaultValue;
        }
    }
}
