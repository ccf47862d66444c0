using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The manifest interface was created to extract information from an archive witjout extracting and installing the package. Extraction and installation are side 
	/// effekts, that occure, when the original PackageDB is met.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageManifest
	{
		/// <summary>
		/// Gets the id.
		/// </summary>
		/// <value>The id.</value>
		Guid Id { get;}
		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>The version.</value>
		Version Version { get;}
		/// <summary>
		/// Gets the id2.
		/// </summary>
		/// <value>The id2.</value>
		string Id2 { get; }
		/// <summary>
		/// Gets the required installer version.
		/// </summary>
		/// <value>The required installer version.</value>
		Version RequiredInstallerVersion { get;}
		/// <summary>
		/// Gets the icon.
		/// </summary>
		/// <value>The icon.</value>
		Icon Icon { get;}
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		ILocalizedString Name { get;}
		/// <summary>
		/// Gets the vendor.
		/// </summary>
		/// <value>The vendor.</value>
		ILocalizedString Vendor { get;}
		/// <summary>
		/// Gets the copyright.
		/// </summary>
		/// <value>The copyright.</value>
		ILocalizedString Copyright { get;}
		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		ILocalizedString Description { get;}
		/// <summary>
		/// Gets the references.
		/// </summary>
		/// <value>The references.</value>
		ICollection<IReferenceInformation> References { get; }

		/// <summary>
		/// This attribute indicates, that the package can not be uninstalled or modified
		/// </summary>
		bool ProhibitUninstallation { get; }

		/// <summary>
		/// True, iif the package is to be 64 bit compatible.
		/// </summary>
		bool Is64BitCompatible { get; }
	}
}
