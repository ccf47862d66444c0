namespace Lanrovel.Safety.Services
{
	/// <summary>
	/// Selects which dialog IDialogFactory builds; each value maps to one dialog control.
	/// </summary>
	public enum DialogType
	{
		ChangePassword,
		EnterPassword,
		SetServiceState,
		ProgressBar,
		ChangeMutingPassword,
		VerifyMutingPassword,
		Muting,
		ChangeCipSafetyPassword,
		VerifyCipSafetyPassword,
		ResetCipSafetyOutputConnectionOwnership,
		// The name the verification module asks for the password dialog by.
		Password = EnterPassword,
		// The name the muting password command asks for its dialog by.
		ChangeMutingPasswordWindow = ChangeMutingPassword,
		// The names the transfer controller and the editor ask for the progress dialog by.
		ProgressBarDialog = ProgressBar,
		HourGlass = ProgressBar,
		// The names the editor's dialog factory and commands ask for these dialogs by.
		CipSafetyChangePassword = ChangeCipSafetyPassword,
		CipSafetyVerifyPassword = VerifyCipSafetyPassword,
		VerifyMutingPasswordWindow = VerifyMutingPassword,
		MutingParameterSetWindow = Muting,
		ServiceState = SetServiceState
	}
}
