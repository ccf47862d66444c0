namespace Lanrovel.Safety.Services;

/// <summary>
/// The dialog that the dialog factory hands out for DialogType.ChangePassword.
/// </summary>
public interface IChangePasswordDialog
	: IDialogControl
{
}
