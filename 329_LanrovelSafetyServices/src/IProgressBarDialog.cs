/*
 * A dialog control that can also be closed through CloseControl.
 */
namespace Lanrovel.Safety.Services;

public interface IProgressBarDialog
	: IDialogControl
{
	void CloseControl();
}
