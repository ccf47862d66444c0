/*
 * Exposes an InterceptKeys flag and key-down and key-up handlers, whose bool results report
 * whether the key was handled.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IKeyHandlingView
	{
		bool InterceptKeys { get; }
		bool HandleKeyDown (KeyEventArgs key);
		bool HandleKeyUp (KeyEventArgs key);
	}
}
