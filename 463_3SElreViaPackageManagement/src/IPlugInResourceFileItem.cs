using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// A resource file tied to one plugin, identified by PlugInGuid and Version.
	/// </summary>
	[ReleasedInterface()]
	public interface IPlugInResourceFileItem : IResourceFileItem
	{
		/// <summary>
		/// Gets the GUID of the PlugIn, this resource file belongs to.
		/// </summary>
		/// <value>The GUID of the PlugIn.</value>
		Guid PlugInGuid{get;}
		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>The version.</value>
		Version Version {get;}
	}
}
