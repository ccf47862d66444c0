using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Represents a loaded library that is compiled into the created application.
    /// </summary>
    [ReleasedInterface]
	public interface ILibraryObject
	{
        /// <summary>
        /// Gets the handle of the loaded library's project.
        /// </summary>
        int LibraryHandle { get; }

        /// <summary>
        /// Gets the objects of the libraries this library depends on.
        /// </summary>
        ILibraryObject[] DependentLibraries { get; }

        /// <summary>
        /// Gets the path of the loaded library's symbol configuration.
        /// </summary>
        string LibraryPath { get; }

        /// <summary>
        /// Gets or sets the project converter of the library.
        /// </summary>
        IProjectConverter ProjectConverter { get; set; }
	
        /// <summary>
        /// Gets the default namespace of the library.
        /// </summary>
        string LibraryNamespace { get; }
    }
}
