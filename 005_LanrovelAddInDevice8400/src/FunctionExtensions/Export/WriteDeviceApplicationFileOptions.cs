namespace Lanrovel.AddIn.Device8400.FunctionExtensions.Export
{
	/// <summary>
	///    Options that control what information is written to a device application (lfl)
	///    file
	/// </summary>
	public class WriteDeviceApplicationFileOptions
  {
		/// <summary>
		///    Specifies which parameters from user parameter set will be included
		/// </summary>
		public enum ParameterSelection
    {
			/// <summary>
			///    Include all parameters
			/// </summary>
			AllParameters,
			/// <summary>
			///    Don't include safe data
			/// </summary>
			NoSafeParameters
		}

		/// <summary>
		///    Gets or sets the password the device will query to make any changes
		///    (null for no password protection)
		/// </summary>
		/// <value>
		///    The device password
		/// </value>
		public string DevicePassword { get; set; }
		/// <summary>
		///    Gets or sets the loader password for downloading to a safe (null for no
		///    password protection)
		/// </summary>
		/// <value>
		///    The loader password
		/// </value>
		public string LoaderPassword { get; set; }
		/// <summary>
		///    Gets or sets the user parameter selection
		/// </summary>
		/// <value>
		///    The user parameter selection
		/// </value>
		public ParameterSelection UserParameterSelection { get; set; }
	}
}
