/*
 * Adds an ActiveViewChanged event together with a public method that raises it, so code outside
 * the frame can trigger the notification.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame8 : IFrame7
	{
		void RaiseActiveViewChanged ();
		event EventHandler ActiveViewChanged;
	}
}
