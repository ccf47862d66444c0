/*
 * A password dialog with a flag for also checking the default password.
 */
namespace Lanrovel.Safety.Services;

public interface IEnterPasswordDialog
	: IDialogControl
{
	bool CheckDefaultPassword { get; set; }
}
