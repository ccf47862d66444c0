/*
 * A showable dialog whose nullable bool result can be true, false or unset.
 */
namespace Lanrovel.Safety.Services;

public interface IDialogControl
{
	void ShowControl();
	bool? ControlResult { get; set; }
}
