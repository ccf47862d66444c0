namespace Lanrovel.Safety.Services;

/// <summary>
/// The dialog that the dialog factory hands out for DialogType.ChangeCipSafetyPassword.
/// </summary>
public interface IChangeCipSafetyPasswordDialog
	: IDialogControl
{
}
