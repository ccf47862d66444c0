using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Represents plugin installation info. Plugin installed by package
	/// has own installation info of type IPluginInfo. The IPluginInfo
	/// informs about GUID and version of a corresponding plugin.
	/// </summary>
	[ReleasedInterface()]
	public interface IPluginInfo
	{
		/// <summary>
		/// Gets GUID of a corresponding plugin.
		/// </summary>
		/// <value>GUID of a corresponding plugin.</value>
		Guid PluginGuid{get;}
		/// <summary>
		/// Gets version of a corresponding plugin. It can be null.
		/// </summary>
		/// <value>Version of a corresponding plugin.</value>
		Version PluginVersion{get;}
	}
}
