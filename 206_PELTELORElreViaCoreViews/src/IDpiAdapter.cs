/*
 * Adapts a Windows Forms control for DPI; the second overload passes a Size by reference, so the
 * implementation may change the caller's size.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IDpiAdapter
	{
		void AdaptControl (Control control);
		void AdaptControl (Control control, ref Size size);
	}
}
