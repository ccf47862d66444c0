/*
 * Service contract that creates a dictionary view or loads one from a file, and fills a view with
 * a given set of package manifests.
 */
using System.IO;
using DrameTro.DictionaryView;
using DrameTro.Manifest;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IRepositoryView {
        PackageDictionaryView CreateView();
        PackageDictionaryView LoadView(FileInfo viewFile);
        void SetPackageDictionary(PackageDictionaryView view, IReadOnlyCollection<PackageManifest> packages);
    }
}
