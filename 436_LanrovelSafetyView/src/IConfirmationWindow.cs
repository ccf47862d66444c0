namespace Lanrovel.Safety.View
{
	/// <summary>
	/// The window in which the user confirms the safety addresses of the devices.
	/// </summary>
	public interface IConfirmationWindow : IVerificationWindow
	{
	}
}
