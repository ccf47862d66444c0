using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;
using System.IO;

namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    /// <summary>
    /// Base interface for classes that compares the manifest data of the specified package with the well known package view and determines the
    /// package classification.
    /// </summary>
    /// <remarks>
    /// The classification of a package is used to determine the package to be shown in a target navigator.
    /// 
    /// There is a known mapping between the directory names in the dictionary storage directory and the folders used in device software revisions. This mapping is used to
    /// describe the 'well known' views. 
    /// 
    /// At the moment we have tree types of classifications of packages: Canonical, Extensions and Customizations.
    /// 
    /// The canonical package of type Lanrovel represents the device software revision itself. In general, the type Lanrovel is assigned to packages supplied by Lanrovel.
    /// However, as seen from the perspective of a device, this package is canonical because it represents the device software revision.
    /// The canonical package of type IEC represents all IEC 61131-3 standard functions. Standard functions are described originally in the IEC 61131-3 standard.
    /// 
    /// Extensions extent the software device revision by new functionality (i.e. like Fieldbus interfaces or application libraries), but does not modify the basic device behaviour. 
    /// 
    /// Customizations *modify* the behaviour of a device or an application library package. Customizations are described by special in/out data changes done in the device installation 
    /// package. Customizations can have positive effects on the application program such as adapted warning/error messages, but can also have negative effects such as modified
    /// default values of configuration parameters. 
    /// 
    /// For instance, the so called index translation can be seen as a means to customize the specified behavior (of a device or application library). In this case,
    /// the indices of device in/out data have been changed, e.g. to include new in/put data elements in the physical memory map of a field device.
    /// 
    /// How the detection of a package type is done?
    /// 
    /// All packages inherit exactly one classification type from a base class. In case of an exportable package, the type is derived from the manifest data of the package.
    /// There are three mutually exclusive types of classifications: Canonical, Extensions and Customizations.
    /// 
    /// For each manifest data of the specified package, the strategy tries to determine the corresponding view node in the structure of the 
    /// well known view (view on the dictionary). First start with the static path defined by node names as defined in the 'DisplayNodes'
    /// property of the manifest data.
    /// 
    /// If the package upper or lower version are empty, the best fit is determined depending on the package version specified.
    /// 
    /// If that lookup fails, the node pattern are checked. A node pattern is a regular expression which is used to match the node name.
    /// 
    /// The system will throw an exception, if there is no matching view node, or finds a further view node with the specified custom identitifikation value of the manifest data.
    /// </remarks>
    public interface IPackageGroupStrategy
    {
        /// <summary>
        /// Determines whether this instance supports determine the package classification of the specified package file by comparing with the specified package dictionary view.
        /// </summary>
        /// <param name="packageFile">The package file.</param>
        /// <returns><c>true</c> if the specified package file supported; otherwise, <c>false</c>.</returns>
        bool Supports(FileInfo packageFile);
        
        /// <summary>
        /// Determines whether this instance supports determine the package classification of the specified package by comparing with the specified package dictionary view.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <returns><c>true</c> if the specified package file supported; otherwise, <c>false</c>.</returns>
        bool Supports(LPK package);

        /// <summary>
        /// Gets the classification of a 'variants'-package.
        /// </summary>
        /// <param name="packageFile">The package file.</param>
        /// <param name="packageDictionaryView">The package dictionary view.</param>
        /// <returns>
        /// The determined and assigned classification. Otherwise, <c>null</c> if the package can't be assigned to a classification.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">packageDictionaryView</exception>
        /// <exception cref="System.ArgumentException">The metadata type of the specifed package file is not variants.</exception>
        /// <remarks>
        /// Classifications for all packages are extracted from the platform directory stored in
        /// the LanrovelDictionaryView.xml file. The location for this file is determined by
        /// the constant PackageDictionaryView found in constant module.
        /// </remarks>
        PackageClassification GetPackageClassification(FileInfo packageFile, PackageDictionaryView packageDictionaryView);

        /// <summary>
        /// Gets the classification of a 'variants'-package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageDictionaryView">The package dictionary view.</param>
        /// <returns>
        /// The determined and assigned classification. Otherwise, <c>null</c> if the package can't be assigned to a classification.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">packageDictionaryView</exception>
        /// <exception cref="System.ArgumentException">The metadata type of the specifed package file is not variants.</exception>
        /// <remarks>
        /// Classifications for all packages are extracted from the platform directory stored in
        /// the LanrovelDictionaryView.xml file. The location for this file is determined by
        /// the constant PackageDictionaryView found in constant module.
        /// </remarks>
        PackageClassification GetPackageClassification(LPK package, PackageDictionaryView packageDictionaryView);

    }
}
