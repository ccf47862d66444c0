using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Creates items out of manifest elements holding the application specific unknown 
	/// package contents.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageManagerExtensionItemFactory
	{
		/// <summary>
		/// Creates an item from a manifest element. If the manifest element is not understood, null should be returned.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="package">The package.</param>
		/// <param name="helper">Some helper functionality.</param>
		/// <returns></returns>
		IItem Create(XmlElement element, IPackage4 package, IPackageManagerExtensionHelper helper);

		/// <summary>
		/// Provides the translation of the supplied item for logging.
		/// </summary>
		/// <param name="state">The item installation state.</param>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		string GetLogText(InstallationState state, IItem item);
	}

	/// <summary>
	/// Extends a package item factory by the capability to provide supported types.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageManagerExtensionItemFactory2 : IPackageManagerExtensionItemFactory
	{
		/// <summary>
		/// Gets the collection of supported items as described in CreateItem().
		/// </summary>
		/// <value>The supported items.</value>
		IEnumerable<String> SupportedItems { get;} 
	}
}
