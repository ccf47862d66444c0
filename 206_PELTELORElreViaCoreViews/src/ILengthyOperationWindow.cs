/*
 * Runs a lengthy action, which gets an IProgressCallback and yields a T, while a dialog is shown
 * over owner; onAbort maps a T to a T, and the optional configuration defaults to null.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ILengthyOperationWindow
	{
		T StartProgressAndShowDialog<T> (Form owner, LengthyAction<IProgressCallback, T> lengthyAction, AbortAction<T, T> onAbort, LengthyOperationWindowConfiguration optionalConfiguration = null);
	}
}
