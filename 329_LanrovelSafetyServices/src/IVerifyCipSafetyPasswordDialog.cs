namespace Lanrovel.Safety.Services;

/// <summary>
/// The dialog that the dialog factory hands out for DialogType.VerifyCipSafetyPassword.
/// </summary>
public interface IVerifyCipSafetyPasswordDialog
	: IDialogControl
{
}
