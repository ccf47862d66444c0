using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
	/// The IPackage interface provides access to the package information and the extracted directory
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationInfo
	{
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
		Guid Id{get;}
        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
		Version Version{get;}
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        ILocalizedString Name { get;}
        /// <summary>
        /// Gets the vendor.
        /// </summary>
        /// <value>The vendor.</value>
        ILocalizedString Vendor{get;}
        /// <summary>
        /// Gets the copyright.
        /// </summary>
        /// <value>The copyright.</value>
        ILocalizedString Copyright{get;}
		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
        ILocalizedString Description{get;}
		/// <summary>
		/// Gets the icon.
		/// </summary>
		/// <value>The icon.</value>
        Icon Icon{get;}

        /// <summary>
        /// Gets the required installer version.
        /// </summary>
        /// <value>The required installer version.</value>
		Version RequiredInstallerVersion{get; }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
        DateTime Timestamp { get; }
	}
}
