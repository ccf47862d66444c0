using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Represents an input assistant for editing the text list entries.
	/// </summary>
	[ReleasedInterface]
	public interface IInputAssistantTextListEditor
	{
		/// <summary>
		/// Initializes the input assistant.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		void Initialize(int nProjectHandle, Guid objectGuid);

		/// <summary>
		/// Opens the TextList input assistant dialog.
		/// If <c>null</c> is returned then the selection was canceled.
		/// </summary>
		/// <param name="owner">The window owner.</param>
		/// <returns>Variable for edit field or <c>null</c> if canceled.</returns>
		string OpenTextListInputAssistantDialog(IWin32Window owner);

		/// <summary>
		/// Registers the EventHandler for the event IntelliSenseDone.
		/// </summary>
		/// <param name="eventH">The event handler.</param>
		void RegisterIntelliSenseDoneEvent(EventHandler eventH);

		/// <summary>
		/// Unregisters the EventHandler for the event IntelliSenseDone.
		/// </summary>
		/// <param name="eventH">The event handler.</param>
		void UnregisterIntelliSenseDoneEvent(EventHandler eventH);

		/// <summary>
		/// Sets the working textbox.
		/// </summary>
		/// <param name="tbox">The text box.</param>
		void SetWorkingTextBox(TextBox tbox);


		/// <summary>
		/// Sets the text list filter.
		/// </summary>
		/// <param name="xIncludeGlobal">if set to <c>true</c> include all text lists.</param>
		/// <param name="xIncludeLibraries">if set to <c>true</c> include all text lists of referenced librariers.</param>
		/// <param name="xIncludeHidden">if set to <c>true</c> include all text lists hidden for runtime users.</param>
		/// <param name="xIncludeNotDownloaded">if set to <c>true</c> include all text lists which are not downloaded into the target.</param>
		/// <param name="xExcludeVisuLibraries">if set to <c>true</c> excludes the visualization libraries has to be set true in visu dialogs.</param>
		void SetTextListFilter(bool xIncludeGlobal, bool xIncludeLibraries, bool xIncludeHidden, bool xIncludeNotDownloaded, bool xExcludeVisuLibraries);

	}
}
