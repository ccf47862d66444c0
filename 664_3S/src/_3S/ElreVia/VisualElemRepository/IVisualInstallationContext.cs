using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Interface IVisualInstallationContext
	/// <summary>Provides settings for URepository install functions that install to or read from a visualization profile</summary>
	[ReleasedInterface]
	public interface IVisualInstallationContext
	{
		#region Property ProfileName
		/// <summary>Gets or sets name of the profile to which the element shall be installed (can be an empty string if not needed)</summary>
		string ProfileName { get; set; }
		#endregion

		#region Property Library
		/// <summary>Gets or sets name of the library (if unknown you can use "*" to search all libraries)</summary>
		string Library { get; set; }
		#endregion

		#region Property MainLibrary
		/// <summary>Gets or sets the main library, that includes the library (* if not needed)</summary>
		string MainLibrary { get; set; }
		#endregion

		#region Property ElementPouName
		/// <summary>Gets or sets the name of the element-POU/interface, having been included unter CATEGORY::category[VISUALIZATIONELEMENT]. Contains part that is supposed 'instead of' (...)function block(...).<br/>That's all we need to get a full InsertElement.</summary>
		string ElementPouName { get; set; }
		#endregion

		#region Property LibraryPlaceholderPath
		/// <summary>Gets or sets the path of the repository (file system path to a profile or extension folder) from which the element shall be installed.
		/// If empty, the repository is used that is returned by <see cref="SourceLocator.InstalledSource"/> (should be used in IDE context only).
		/// This replaces former repository property when OptionalCompany at <see cref="IVisualExtensionInstallationContext.Company"/> is not empty.</summary>
		string LibraryPlaceholderPath { get; set; }
		#endregion
	}
	#endregion
}
