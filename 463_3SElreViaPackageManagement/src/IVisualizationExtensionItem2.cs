/*
 * Extends the visualization extension item contract with settable repository, company, version,
 * name and path properties. The interface is marked obsolete, so any code that uses it gets a
 * compiler warning.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Information about an AddOn for the visualization.
    /// </summary>
    [ReleasedInterface("3.5.11.0")]
    [System.Obsolete("Due to the modularization of the PackageManager, visualization items have been moved to the corresponding AddOn. See IExtensionItemFactory.")]
    public interface IVisualizationExtensionItem2 : IVisualizationExtensionItem, IItem
    {
        [ReleasedProperty("3.5.11.0")]
        string Repository { get; set; }

        [ReleasedProperty("3.5.11.0")]
        string Company { get; set; }

        /// <summary>
        /// This is System.Version, so values compare by numeric component rather than as text.
        /// </summary>
        [ReleasedProperty("3.5.11.0")]
        Version Version { get; set; }

        [ReleasedProperty("3.5.11.0")]
        string Name { get; set; }

        [ReleasedProperty("3.5.11.0")]
        IPath Path { get; set; }
    }
}
