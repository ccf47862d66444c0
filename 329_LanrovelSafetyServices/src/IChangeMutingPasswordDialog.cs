namespace Lanrovel.Safety.Services;

/// <summary>
/// The dialog that the dialog factory hands out for DialogType.ChangeMutingPassword.
/// </summary>
public interface IChangeMutingPasswordDialog
	: IDialogControl
{
}
