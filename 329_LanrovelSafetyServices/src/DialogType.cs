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
		Password = EnterPassword
	}
}
