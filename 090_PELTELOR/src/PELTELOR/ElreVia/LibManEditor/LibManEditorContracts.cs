using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	// The library manager editor's contracts that its part (573) implements and calls, and that 512's input assistant
	// calls (ILibraryUIServices3); declared by no part, written from their callers with the members they use.

	/// <summary>
	/// The library manager editor that tells and sets the selected libraries and the shown extension page.
	/// </summary>
	public interface ILibManEditor4 : ILibManEditor3
	{
		ILibManObject GetLibManObject(bool bToModify);
		bool IsLibraryTreeFocused { get; }
		string SelectedExtensionPageIdentifier { get; set; }
		void SetSelectedNodes(long[] itemIds);
	}

	/// <summary>
	/// Takes the placeholders changed in the placeholder dialog.
	/// </summary>
	public interface IPlaceholderDialogConsumer
	{
		ILibManObject9 GetLibManObject(bool bCached);
		void PlaceholdersChanged(IEnumerable<string> changedPlaceholders);
	}

	/// <summary>
	/// The library dialogs the library manager editor offers to other plug-ins.
	/// </summary>
	public interface ILibraryUIServices
	{
		bool ExportLibrary(IWin32Window owner, IManagedLibrary managedLibrary);
		IManagedLibrary ConvertAndInstallLibrary(IWin32Window owner, IManagedLibraryRepository repos, string stPath, Guid converterFactoryGuid);
	}

	public interface ILibraryUIServices2 : ILibraryUIServices
	{
	}

	public interface ILibraryUIServices3 : ILibraryUIServices2
	{
		/// <summary>
		/// Lets the user add libraries to the library manager of the given object; gives the names of the added ones.
		/// </summary>
		IEnumerable<string> DisplayAddLibraryDialog(IWin32Window owner, int nProjectHandle, Guid objectGuid);
	}

	public interface ILibraryUIServices4 : ILibraryUIServices3
	{
		void DisplayPlaceholdersDialog(IWin32Window owner, IPlaceholderDialogConsumer consumer);
		string SelectLibrary(IWin32Window owner, string stCaption, string stDescription);
	}

	/// <summary>
	/// A library file chosen for installing, with the converter that reads it.
	/// </summary>
	public interface ILibraryToInstall
	{
		Guid ConverterFactory { get; set; }
		string LocalPath { get; set; }
	}

	/// <summary>
	/// Lets the user choose the library files to install.
	/// </summary>
	public interface ISelectLibraryToInstallProvider
	{
		ILibraryToInstall[] SelectLibrariesToInstall(IWin32Window parentWindow);
	}

	/// <summary>
	/// Called with a converted library project before it is installed; false stops the install.
	/// </summary>
	public interface IConvertAndInstallLibraryHook
	{
		bool PrepareInstallConvertedLibrary(IWin32Window owner, int nProjectHandle);
	}

	/// <summary>
	/// A view of a library item shown as a tab in the library manager editor's contents.
	/// </summary>
	public interface ILibManEditorViewFactory
	{
		string Name { get; }
		Icon SmallIcon { get; }
		bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid);
		Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid);
	}

	public interface ILibManEditorViewFactory2 : ILibManEditorViewFactory
	{
		Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner);
	}

	public interface ILibManEditorViewFactory3 : ILibManEditorViewFactory2
	{
		Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner, bool bTopLevelItem);
	}

	public interface ILibManEditorViewFactory4 : ILibManEditorViewFactory3
	{
		bool SupportsVariableSelection { get; }
		Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner, bool bTopLevelItem, string variableToSelect, out Control variableControlToFocus);
	}

	/// <summary>
	/// A view of the library manager editor that takes the standard commands (copy, find...).
	/// </summary>
	public interface ILibManEditorViewHasExtendedFunctions
	{
		bool CanExecuteStandardCommand(Guid commandGuid);
		void ExecuteStandardCommand(Guid commandGuid);
	}

	/// <summary>
	/// A plug-in that adds pages beside the library list of the library manager editor.
	/// </summary>
	public interface ILibManEditorExtension
	{
		void Initialize(ILibManEditor4 editor);
		IEnumerable<ILibManEditorExtensionPage> Pages { get; }
		void Reload();
		void Save(bool bCommit);
	}

	public interface ILibManEditorExtensionPage
	{
		string Caption { get; }
		Control Control { get; }
		string Identifier { get; }
	}

	/// <summary>
	/// An extension page with a selection inside a library.
	/// </summary>
	public interface ILibManEditorExtensionPage2 : ILibManEditorExtensionPage
	{
		bool ContainsRange(long nLibraryId, int nLength);
		void GetSelection(out long nPosition, out int nLength);
		void Select(long nLibraryId, int nLength);
	}
}

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// An object that paints its own preview (666's visual object), shown by the editor's graphical view and 661's print.
	/// </summary>
	public interface IGraphicalPreviewProvider
	{
		void Paint(Graphics g, Rectangle rect);
	}

	/// <summary>
	/// A plug-in that edits the list of views the editor offers for a library item (661's customization).
	/// </summary>
	public interface ICustomizedLibManEditorViewFactorySelector
	{
		void EditEditorViewFactoryList(IList<ILibManEditorViewFactory> matchingFactories, ILibManItem lmi, int projectHandle, Guid objectGuid);
	}
}
