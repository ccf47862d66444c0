using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Parameters
{
	/// <summary>
	/// Base implementation of an UI data model
	/// </summary>
	public abstract class AbstractViewModel : IParameterDataModel
	{
		/// <summary>
		/// Event for notifying the <see cref="UpdateHandler"/> about changes in the UI control
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Notifies the <see cref="UpdateHandler"/> about changes in the UI control
		/// </summary>
		protected void NotifyPropertyChanged(string info)
		{
			// With EnableEvents false the UpdateHandler never sees the change, so IsChanged stays
			// false and a non-forced save writes nothing.
			if (PropertyChanged != null && EnableEvents)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}



		/// <summary>
		/// Loads data from device object into the UI
		/// </summary>
		/// <param name="con">connector</param>
		public abstract void LoadData(IConnector con);

		/// <summary>
		/// Saves data from UI into the device object 
		/// </summary>
		/// <param name="con">connector</param>
		public abstract void SaveData(IConnector con);

		/// <summary>
		/// Check if the UI control model must be reloaded after parameter change
		/// </summary>
		/// <param name="sender">sender of the event</param>
		/// <param name="e">change event args</param>
		public virtual bool CheckReload(object sender, ParameterChangedEventArgs e) { return false; }


		/// <summary>
		/// Indicates that the <see cref="UpdateHandler"/> is currently loading data into the UI control.
		/// This is used for ignore events from the UI control during loading.
		/// </summary>
		public bool IsLoading { get; set; }

		/// <summary>
		/// Indicates that the <see cref="UpdateHandler"/> is currently saving data from the UI control.
		/// This is used for ignore events from the DeviceEditor action controller.
		/// </summary>
		public bool IsSaving { get; set; }

		/// <summary>
		/// Set by UpdateHandler on the first PropertyChanged after a load or save. Cleared after
		/// every load and save, even failed ones.
		/// </summary>
		public bool IsChanged { get; set; }

		/// <summary>
		/// Lets a view fill its controls without marking the model as changed.
		/// </summary>
		public bool EnableEvents { get; set; } = true;
	}
}
