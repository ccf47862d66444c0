using PELTELOR.ElreVia.Core.Components;
using System.IO;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Interface for a managed library repository
    /// </summary>
    [ReleasedInterface]
    public interface IManagedLibraryRepository
    {
        /// <summary>
        /// Gets whether the repository is editable.
        /// </summary>
        /// <value>
        /// <see static="true" /> if editable; otherwise, <see static="false" />.
        /// </value>
        /// <remarks>
        /// If <see cref="IManagedLibraryRepository.Editable" /> is static="true", the properties <see cref="IManagedLibraryRepository.Name" /> and
        /// <see cref="IManagedLibraryRepository.RootFolder" /> are settable, the methods <see cref="IManagedLibraryManager.RemoveRepository(IManagedLibraryRepository, bool)" />
        /// and <see cref="IManagedLibraryManager.InsertRepository(int, IManagedLibraryRepository)" />  of the <see cref="IManagedLibraryManager"/> have to be considered.
        /// </remarks>
        bool Editable { get; }
        /// <summary>
        /// Gets or sets the display name of the repository.
        /// </summary>
        /// <value>
        /// The name of the repository.
        /// </value>
        /// <remarks>
        /// The setter is only available if <see cref="IManagedLibraryRepository.Editable" /> returns static="true".
        /// </remarks>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the root folder where all libraries of the repository reside.
        /// </summary>
        /// <value>
        /// The root folder of the repository.
        /// </value>
        /// <remarks>
        /// The setter is only available if <see cref="IManagedLibraryRepository.Editable" /> returns static="true".
        /// </remarks>
        string RootFolder { get; set; }

        /// <summary>
        /// Occurs when a library has been installed into the repository.
        /// </summary>
        event ManagedLibraryEventHandler Installed;
        /// <summary>
        /// Occurs when a library has been uninstalled from the repository.
        /// </summary>
        event ManagedLibraryEventHandler Uninstalled;
    }

    /// <summary>
    /// Interface for a managed library repository
    /// </summary>
    [ReleasedInterface]
    public interface IManagedLibraryRepository2 : IManagedLibraryRepository
    {
        /// <summary>
        /// Gets the file path of the specified library that resides in this repository.
        /// </summary>
        string GetFilePath(IManagedLibrary managedLibrary);
    }    
    
    /// <summary>
    /// Interface for a managed library repository
    /// </summary>
    [ReleasedInterface]
    public interface IManagedLibraryRepository3 : IManagedLibraryRepository2
    {
        /// <summary>
        /// Creates a library profile stream for custom data. Since the .library file is ZIP-based, the stream can be used to store any kind of files inside the ZIP archive.
        /// </summary>
        /// <returns>Stream to profile file within the .library file; to be closed by caller</returns>
        Stream CreateLibraryProfileStream();

        /// <summary>
        /// Opens a library profile stream that reads custom data.
        /// </summary>
        /// <returns>Stream to profile file within the .library file or null if the .library files does not have an embedded profile stream; has to be closed by caller</returns>
        Stream OpenLibraryProfileStream();
    }

    /// <summary>
    /// Interface for a managed library repository
    /// </summary>
    [ReleasedInterface]
    public interface IManagedLibraryRepository4 : IManagedLibraryRepository3
    {
        /// <summary>
        /// Moves a managed library that is to be removed into a quarantine folder (<repository>/_war/<title>.<version>.<company>.library).
        /// </summary>
        /// <param name="managedLibrary">Library that is to be uninstalled.</param>
        /// <remarks>The library browser cache is updated afterwards. The (empty) default repository directory is deleted if it is empty afterwards.</remarks>
        void MoveLibraryIntoQuarantine(IManagedLibrary managedLibrary);
    }

    /// <summary>
    /// Interface for a managed library repository
    /// </summary>
    [ReleasedInterface]
    public interface IManagedLibraryRepository5 : IManagedLibraryRepository4
    {
    	/// <summary>
        /// Gets or sets whether the default library browser cache shall apply repository updates.
        /// </summary>
        /// <remarks>This allows more efficient library repository installations and updates by avoiding unnecessary iptions where one and the same library repository is installed multiple times or no cache population is required.</remarks>
        bool OmitUpdateLibraryBrowserCache { get; set; }
    }
}
