using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Interface IVisualExtensionInstallationContext
	/// <summary>Provides settings for URepository install functions that install to or read from a visualization extension</summary>
	[ReleasedInterface]
	public interface IVisualExtensionInstallationContext : IVisualInstallationContext
	{
		#region Method get/set OptionalCompany
		/// <summary>Gets or sets the optional company of the extension or empty string if the settings should be ignored</summary>
		string Company { get; set; }
		#endregion

	
		#region Method get/set Extension
		/// <summary>Gets or sets the extension name</summary>
		string Extension { get; set; }
		#endregion

		#region Method get/set Version
		/// <summary>Gets or sets the version of the extension</summary>
		string Version { get; set; }
		#endregion
	}
	#endregion
}
