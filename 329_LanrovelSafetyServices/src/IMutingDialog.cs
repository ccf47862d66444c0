namespace Lanrovel.Safety.Services;

/// <summary>
/// The dialog that the dialog factory hands out for DialogType.Muting.
/// </summary>
public interface IMutingDialog
	: IDialogControl
{
}
