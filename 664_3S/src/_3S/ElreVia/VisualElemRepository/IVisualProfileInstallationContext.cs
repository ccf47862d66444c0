using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Interface IVisualProfileInstallationContext
	/// <summary>Provides settings for URepository install functions that install to or read from a visualization profile</summary>
	[ReleasedInterface]
	public interface IVisualProfileInstallationContext : IVisualInstallationContext
	{
		#region Property OptElementLibraryPlaceholderDefinitions
		/// <summary>Gets or sets the dictionary that contains an entry for every optional library placeholder. "key" is the placeholder id and "value" the version number under which an element shall be installed, e.g. "1.01.20"</summary>
		Dictionary<string, string> OptElementLibraryPlaceholderDefinitions { get; set; }
		#endregion
	}
	#endregion
}
