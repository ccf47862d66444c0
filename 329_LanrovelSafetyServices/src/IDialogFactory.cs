/*
 * Returns a dialog control for a DialogType; aliased enum names share values, so they request
 * identical dialogs.
 */
namespace Lanrovel.Safety.Services;

public interface IDialogFactory
{
	IDialogControl GetDialogControl( DialogType dialogType );
}
