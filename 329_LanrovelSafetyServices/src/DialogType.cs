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
		ResetCipSafetyOutputConnectionOwnership
	}
}
