/*
 * Abstracts a WPF window so callers can show it modally, optionally with a parent.
 */
using System.Windows;

namespace Lanrovel.Safety.View
{
	public interface IWindow
	{
		bool? ShowDialog();
		bool? ShowDialog(Window parent);
		DependencyObject Window { get; }
	}
}
