namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.DictionaryView;

    /// <summary>
    /// Service interface for the <see cref="RepositoryView"/>.
    /// </summary>
    [Service]
    public interface IRepositoryView
    {
        /// <summary>
        /// Gets the package dictionary view file.
        /// </summary>
        FileInfo PackageDictionaryViewFile { get; }

        /// <summary>
        /// Creates the view.
        /// </summary>
        PackageDictionaryView CreateView();

        /// <summary>
        /// Loads the view.
        /// </summary>
        PackageDictionaryView LoadView();

        /// <summary>
        /// Loads the view.
        /// </summary>
        /// <param name="dictionaryViewFile">The dictionary view file.</param>
        PackageDictionaryView LoadView(FileInfo dictionaryViewFile);

        /// <summary>
        /// Sets the package dictionary.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="packages">The packages.</param>
        void SetPackageDictionary(PackageDictionaryView view, Lanrovel.Engineering.IReadOnlyCollection<PackageManifest> packages);
    }
}
