using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DocExport
{
    /// <summary>
    /// A Documentation Contribution allows a component to add information to documentations.
    /// </summary>
    [ReleasedInterface]
    public interface IDocumentationContributor
    {
        /// <summary>
        /// Can Contribute a specific ElreVia project object to the existing documentation.
        /// This method is called before each object is processed.
        /// </summary>
        /// <param name="projectHandle">Handle of the current project</param>
        /// <param name="objectGuid">GUID of the project object, in which the DocumentationContribution may add information.</param>
        /// <returns><c>True</c> if the object is supported, other wise <c>false</c></returns>
        bool CanContributeForObject(int projectHandle, Guid objectGuid);

        /// <summary>
        /// Collects the contributions. This method is called for every project.
        /// It is also called for every library in use, if and only if the library is part of a
        /// zipped archive.
        /// When <c>rootPath</c> is <c>null</c>, then this method is called for
        /// the current project.
        /// 
        /// Return <c>null</c> as content to skip processing of the library.
        /// </summary>
        /// <param name="projectHandle">Handle of the current project.</param>
        /// <param name="rootPath">Root path, where doc nodes can be placed in.</param>
        /// <returns>List of all documentation contributions.</returns>
        IList<IDocumentationContribution> CollectContributions(int projectHandle, string rootPath);
    }
}
