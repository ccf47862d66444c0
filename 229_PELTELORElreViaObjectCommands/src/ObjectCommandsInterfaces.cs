using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ObjectCommands
{
	// The contracts of the object commands that other plug-ins call (export and import services,
	// the add-object dialog, the multiple selection dialog), declared by no part: written from
	// their callers here and in the plug-ins that use them (572, 625, 663).

	/// <summary>How the export and import services deal with errors; flags.</summary>
	[Flags]
	public enum ErrorHandling
	{
		Ignore = 0,
		/// <summary>Each error is added to the export/import messages.</summary>
		ReportErrors = 1,
		/// <summary>A summary of the run is shown at its end.</summary>
		ReportAtEnd = 2,
		/// <summary>The last error is thrown to the caller.</summary>
		ThrowErrors = 4,
		/// <summary>The import's names: errors logged only, or thrown.</summary>
		Silent = ReportErrors,
		Throw = ThrowErrors,
		/// <summary>The interactive way: errors logged and summed up to the user.</summary>
		AskUser = ReportErrors | ReportAtEnd,
		Default = AskUser,
		/// <summary>The names the machine-module tool (572) gives them: errors logged; the last error thrown.</summary>
		ShowErrors = ReportErrors,
		ThrowMask = ThrowErrors
	}

	/// <summary>The outcome of an import.</summary>
	public enum NativeXmlImportResult
	{
		Ok,
		OKButSkippedObjects,
		ExceptionDuringImport,
		CouldNotImport,
		NoFilesToImport,
		/// <summary>The names the machine-module tool (572) gives the outcomes; SuccessOutdated: imported from an older format.</summary>
		SuccessComplete = Ok,
		SuccessSomeObjectsSkipped = OKButSkippedObjects,
		FailureErrorsOccured = ExceptionDuringImport,
		SuccessOutdated = 4610
	}

	/// <summary>Chooses the entries of the read files to import.</summary>
	public delegate ISVObjectStreamEntry[] EntryFilter(ISVObjectStreamEntry[] entries);

	/// <summary>Hears of the objects pasted, of their name conflicts and of the objects skipped.</summary>
	public interface INativeImportProgressReporter
	{
		void HandleProgress(object sender, StructuredViewPasteNodeEventArgs e);

		void HandleConflict(object sender, StructuredViewPasteConflictEventArgs e);

		void HandleSkip(object sender, StructuredViewPasteSkipEventArgs e);
	}

	/// <summary>Exports nodes of a project into export files.</summary>
	public interface INativeXmlExportService2
	{
		ErrorHandling ErrorHandling { get; set; }

		void Export(IEnumerable<IPSNode> psNodes, string stDestination, bool bOneFilePerSubtree, Profile profile, string stProfileName, IArchiveReporter archiveReporter);

		void Export(IEnumerable<ISVNode> nodeSequence, string stDestination, bool bOneFilePerSubtree, Profile profile, string stProfileName, IArchiveReporter archiveReporter);
	}

	/// <summary>A plug-in's say on whether an entry to import may sit below the selected object; null leaves it to the others.</summary>
	public interface INativeXmlImportTargetChecker
	{
		bool? AcceptsParentObject(IPSObjectStreamEntry entry, int nProjectHandle, Guid parentObjectGuid, IObject parentObject);
	}

	/// <summary>The add-object dialog below a node of a structured view; the guid of the object it added.</summary>
	public interface IAddObjectService2 : IAddObjectService
	{
		Guid ObjectGuid { get; }

		DialogResult Invoke(string stDialogTitle, ISVNode parentSVNode, string stDefaultName, ValidObjectTypeDelegate filter, bool bOpenEditor);
	}

	/// <summary>An item of the multiple selection dialog.</summary>
	public interface IMultipleSelectionItem
	{
		string Name { get; }
	}

	/// <summary>The items the multiple selection dialog offers.</summary>
	public interface IMultipleSelectionProvider
	{
		ICollection<IMultipleSelectionItem> GetSelectableItems();
	}

	/// <summary>How many items the user may or must select.</summary>
	public enum SelectionCardinality
	{
		exactly,
		atLeast1,
		atLeast,
		MaxOne
	}

	public interface ISelectionConfiguration
	{
		SelectionCardinality SelectionCardinality { get; }

		int Count { get; }

		bool AllowAll { get; }

		bool AllowEmptySelection { get; }
	}

	/// <summary>A dialog to select several items of a list.</summary>
	public interface IMultipleSelectionDialog
	{
		void Initialize(ICollection<IMetaObjectStub> mosApplObjects, Type typeToDisplay, Icon associatedIcon, Icon dialogIcon, string stTypeName, string[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration);

		DialogResult ShowDialog(IWin32Window owner);

		ICollection<IMetaObjectStub> SelectedItems { get; }

		bool AllSelected { get; }
	}

	public interface IMultipleSelectionDialog2 : IMultipleSelectionDialog
	{
		void Initialize(ICollection<IMetaObjectStub> mosApplObjects, Type typeToDisplay, Icon associatedIcon, Icon dialogIcon, string stTypeName, string[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration, IHasAssociatedOnlineHelpTopic optOnlineHelp);
	}

	public interface IMultipleSelectionDialog3 : IMultipleSelectionDialog2
	{
		void Initialize(IMultipleSelectionProvider selectionProvider, Icon associatedIcon, Icon dialogIcon, string stTypeName, string[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration, IHasAssociatedOnlineHelpTopic optOnlineHelp);

		ICollection<IMultipleSelectionItem> GetSelectedItems();
	}
}
