/*
 * Gives WPF windows a base class that implements IWindow by forwarding to Window.ShowDialog.
 */
using System.Windows;

namespace Lanrovel.Safety.View
{
	public abstract class SafetyWindowBase : Window, IWindow
	{
		public bool? ShowDialog(Window parent)
		{
			// Owner has to be set before the dialog opens, because WPF rejects changing it
			// afterwards.
			Owner = parent;
			return ShowDialog();
		}

		public virtual DependencyObject Window
		{
			get { return this; }
		}

		bool? IWindow.ShowDialog()
		{
			return base.ShowDialog();
		}
	}
}
