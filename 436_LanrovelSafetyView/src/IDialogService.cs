/*
 * Declares the view's dialog operations: save and load file prompts, message boxes, and lookup of
 * windows by type, so callers depend only on this interface.
 */
using System.Reflection;
using System.Windows;

namespace Lanrovel.Safety.View
{
	[Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
	public interface IDialogService
	{
		string OpenSaveDialog(string filter);
		string OpenSaveDialog(string filter, string defaultExtension, string defaultFileName);
		string OpenLoadDialog(string filter);
		MessageBoxResult ShowMessage(string message, string title, MessageBoxButton buttonTypes, MessageBoxImage imageType);
		int FilterIndex { get; }
		string Filter { get; }
		/// <summary>
		/// The IWindow constraint means any window returned here can be shown modally.
		/// </summary>
		T GetWindow<T>() where T : IWindow;
	}
}
