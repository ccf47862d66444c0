/*
 * Contract for strategies that check whether they handle a package, given as a file or an LPK
 * instance, and classify it against a dictionary view.
 */
using System.IO;
using DrameTro.DictionaryView;

namespace DrameTro.PackageGroups
{
    public interface IPackageGroupStrategy
    {
        bool Supports(FileInfo packageFile);
        bool Supports(LPK package);
        PackageClassification GetPackageClassification(FileInfo packageFile, PackageDictionaryView packageDictionaryView);
        PackageClassification GetPackageClassification(LPK package, PackageDictionaryView packageDictionaryView);
    }
}
