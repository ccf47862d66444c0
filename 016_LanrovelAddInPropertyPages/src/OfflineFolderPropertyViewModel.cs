using Lanrovel.Engineering;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Model.ProjectManager;
using Unity;


namespace Lanrovel.AddIn.PropertyPages
{
	/// <summary>
	/// The view model for the offline folder property view.
	/// </summary>
	public class OfflineFolderPropertyViewModel : BindableObject
	{
		#region Constructors 

		/// <summary>
		/// Constructor for OfflineFolderPropertyViewModel.
		/// </summary>
		/// <param name="offlineFolder">The offline folder.</param>
		public OfflineFolderPropertyViewModel(IOfflineFolder offlineFolder)
		{
			// Set before service injection, although the folder is only read when Description is
			// accessed.
			OfflineFolder = offlineFolder;

			// Fills the [Dependency] properties, so OfflineFrameFacade is null until this call
			// returns and Description must not be used earlier.
			SystemManager.InjectServices(this);
		}

		#endregion // Constructors

		#region Public properties

		/// <summary>
		/// Gets or sets the offline frame facade.
		/// </summary>
		/// <value>The offline frame facade.</value>
		[Dependency]
		public Lanrovel.Engineering.ApplicationLogic.Contracts.Services.IOfflineFrameFacade OfflineFrameFacade { get; set; }
		/// <summary>
		/// Gets the offline folder.
		/// </summary>
		/// <value>The offline folder.</value>
		public IOfflineFolder OfflineFolder { get; private set; }
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				// Read from the facade on every get, so the binding shows the folder's current
				// description rather than a cached copy.
				return OfflineFrameFacade.GetDescription(OfflineFolder);
			}

			set
			{
				// The facade is updated before the change notice, so any binding that re-reads
				// Description sees the new value.
				OfflineFrameFacade.UpdateDescription(OfflineFolder, value);
				// Raised on every set, even when the value is unchanged.
				OnPropertyChanged("Description");
			}
		}

		#endregion // Public properties
	}
}
