namespace Lanrovel.Safety.Services;

/// <summary>
/// The dialog that the dialog factory hands out for DialogType.ResetCipSafetyOutputConnectionOwnership.
/// </summary>
public interface IResetCipSafetyOutputConnectionOwnershipDialog
	: IDialogControl
{
}
