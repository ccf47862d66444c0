namespace Lanrovel.Safety.Services;

/// <summary>
/// The dialog that the dialog factory hands out for DialogType.VerifyMutingPassword.
/// </summary>
public interface IVerifyMutingPasswordDialog
	: IDialogControl
{
}
