namespace Lanrovel.SafetyParameterEditor.Controller
{
	/// <summary>
	/// Interface for the ParameterSet Transfer Controller
	/// </summary>
	public interface ITransferParametersetController
	{
		/// <summary>
		/// Uploads the Parameterset from the Device.
		/// </summary>
		/// <param name="showMessages">True to show download message dialogs.</param>
		/// <returns>True for a successfull operation, otherwise false.</returns>
		bool UploadParameterset(bool showMessages);
	}
}
