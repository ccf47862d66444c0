using PELTELOR.ElreVia.PackageManagement;
using _3S.ElreVia.PackageManagement;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualStyles
{
	/// <summary>
	/// Factory for visualization style extension item
	/// </summary>
    [TypeGuid("{712CC57C-5E04-427B-ACEB-88B4C337F55E}")]
	public class VisualizationStyleExtensionItemFactory : IPackageManagerExtensionItemFactory
	{
		#region IPackageManagerExtensionItemFactory Members

		/// <summary>
		/// Creates a <see cref="IItem"/> from a XML element
		/// </summary>
		/// <param name="element">element with data of the <see cref="IItem"/></param>
		/// <param name="package">the package</param>
		/// <param name="helper">helper object</param>
		/// <returns>the created <see cref="IItem"/></returns>
		public IItem Create(XmlElement element, IPackage4 package, IPackageManagerExtensionHelper helper)
		{
			// Only "VisualizationStyle" elements are handled; returning null lets other factories
			// claim the element.
			if (element.Name == "VisualizationStyle")
			{
				return new VisualizationStyleItem(element, package, helper);
			}
			return null;
		}

		/// <summary>
		/// Returns the log text for the installation process
		/// </summary>
		/// <param name="state">installation state</param>
		/// <param name="item">installed item</param>
		/// <returns>log text</returns>
		public string GetLogText(InstallationState state, IItem item)
		{
			VisualizationStyleItem visuItem = item as VisualizationStyleItem;
			if (visuItem == null)
			{
				return null;
			}
			// Always reports the first repository source, the same one this item installs into;
			// this throws if no source exists.
			IRepositorySource repositorySource = Repository.Singleton.Sources[0];
			return GetRepositoryInstallationText(state, repositorySource.Name, visuItem);
		}

		private string GetRepositoryInstallationText(InstallationState state, string stRepositoryName, IItem item)
		{
			switch (state)
			{
				case InstallationState.Installed:
					return string.Format(Resources.Strings.UserLogSuccessfullyInstalledInRepository, item.GetKindText(), item.GetDataText(), stRepositoryName);

				case InstallationState.AlreadyExists:
					return string.Format(Resources.Strings.UserLogAlreadyExistingInRepository, item.GetKindText(), item.GetDataText(), stRepositoryName);

				case InstallationState.Overwritten:
					return string.Format(Resources.Strings.UserLogSuccessfullyOverwrittenInRepository, item.GetKindText(), item.GetDataText(), stRepositoryName);

				// Any other state produces an empty log line rather than null.
				default:
					return string.Empty;
			}   
		}

		#endregion
        
	}
}
