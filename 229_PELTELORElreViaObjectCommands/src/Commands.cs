/*
 * Provides the object-management services behind adding, exporting and importing project objects,
 * plus the tree-table pieces that show import contents and conflict choices. The conflict editor
 * and GetHumanReadableConflictResolution both rely on the ConflictResolutions list position
 * matching the ConflictResolve enum's integer value. AddObjectService finds a parent node in the
 * POU view or the device view, shows AddObjectDialog and remembers the created object's Guid.
 * Export converts project-structure nodes to structured-view nodes, rejects mixed projects and
 * hands off to ExportCommand.PerformExport. Import reads stream entries, runs them through the
 * caller's filter and hands the survivors to ImportCommand2.DoImport, while ShowContentsDialog
 * displays entries read-only through ShowContentsTreeTableModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows;

using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Commands;
using System.Xml.XPath;
using PELTELOR.ElreVia.Core.Options;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core.Progress;
using PELTELOR.ElreVia.Core.Messages;
using System.Runtime.Remoting;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// The class retrieves the possible conflict resolution.
	/// </summary>
	public class ConflictResolutionDropDownTreeTableViewEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// The combo's SelectedIndex is returned as the cell value, and that index equals the
		/// ConflictResolve value through the ConflictResolutions ordering; with nothing selected
		/// WinForms gives -1. Any other control falls back to its Text.
		/// </summary>
		public object AcceptEdit(Controls.Controls.TreeTableViewNode node, Control control)
		{
			ComboBox aControl;

			if ((aControl = control as ComboBox) != null) {
				return aControl.SelectedIndex;
			} 

			return control.Text;
		}

		/// <summary>
		/// Throws when the node is null or belongs to no view; otherwise it returns a drop-down
		/// combo placed over the cell and preselected with the entry's current resolution.
		/// </summary>
		public Control BeginEdit(Controls.Controls.TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			TreeTableView view = node.View;

			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// The current cell value is used only to record its runtime type in the combo's Tag.
			object value = node.CellValues[nColumnIndex];

			// get proper bounds for editor control
			var bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.RealEstate);
			// Only the height is scaled; for example an 18-pixel row yields a 72-pixel rectangle,
			// while left, top and width stay those of the cell.
			bounds.Height = bounds.Height * 4;

			// DropDownList lets the user only pick a listed item and not type text, so AcceptEdit
			// takes its SelectedIndex path.
			ComboBox aControl = new ComboBox {
				Parent = view,
				DropDownStyle = ComboBoxStyle.DropDownList,
				BackColor = view.BackColor,
				Bounds = bounds,
				Font = view.Font,
				ForeColor = view.ForeColor,
				Tag = (value != null) ? value.GetType() : null
			};

			var importObj = view.GetModelNode(node) as ImportObjectNode;

			// Items go in list order, so item index n corresponds to enum value n.
			foreach (var display in ConflictResolutions) {
				aControl.Items.Add(display);
			}

			// If the entry does not implement IHasConflictResolution, or has no resolution yet, no
			// item is preselected.
			var hasConflictResolution = importObj.Entry as IHasConflictResolution;

			if (hasConflictResolution != null) {
				if (hasConflictResolution.ConflictResolution.HasValue) {
					aControl.SelectedIndex = (int)hasConflictResolution.ConflictResolution.Value;
				}
			}

			return aControl;
		}

		/// <summary>
		/// Returns true for every node and column.
		/// </summary>
		public bool OneClickEdit(Controls.Controls.TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}

		/// <summary>
		/// Cache filled on the first read of ConflictResolutions and reused afterwards.
		/// </summary>
		private static IList<string> _conflictResolutions;

		/// <summary>
		/// Dots are removed from each resource text; a text such as "Rename..." would become
		/// "Rename".
		/// </summary>
		internal static IList<string> ConflictResolutions {
			get {
				// the list have to align with sequence in the enumeration ConflictResolve.

				// The plugin has a hardcoded dependency to the sequence.

				if (_conflictResolutions == null)
					_conflictResolutions = new List<string> {
						Strings.ResolveConflict_Rename.Replace(".", ""),
						Strings.ResolveConflict_Replace.Replace(".", ""),
						Strings.ResolveConflict_Skip.Replace(".", "") };
				
				return _conflictResolutions;
			}
		}

		/// <summary>
		/// A null value gives an empty string. An integer value below the list count gives the list
		/// entry; for example, value 2 gives the third text (the Skip one). A larger value falls
		/// back to the enum member name from Enum.GetName.
		/// </summary>
		internal static string GetHumanReadableConflictResolution(ConflictResolve? conflictResolve)
		{
			if (conflictResolve == null)
				return String.Empty;

			ConflictResolve value = (ConflictResolve)conflictResolve;

			if ((int)value < ConflictResolutions.Count)
				return ConflictResolutions[(int)value];

			return Enum.GetName(typeof(ConflictResolve), conflictResolve);
		}
	}

	/// <summary>
	/// Stores the selected object factory in the options of the current user.
	/// </summary>
	internal abstract class OptionsHelper {
		/// <summary>
		/// Name of the value that holds the Guid inside the sub-key.
		/// </summary>
		private const string SELECTED_OBJECT_FACTORY = "SelectedObjectFactory";
		/// <summary>
		/// Sub-key created under the current user's option root to hold this helper's value.
		/// </summary>
		private const string SUB_KEY = @"{B5D3A6E1-A7D6-44a0-8217-13E2C236B3B3}";
	
		/// <summary>
		/// Reading yields Guid.Empty when no Guid-typed value is stored, so Empty stands for no
		/// stored factory.
		/// </summary>
		public static Guid SelectedObjectFactory {
			get {
				if (OptionKey.HasValue(SELECTED_OBJECT_FACTORY, typeof(Guid)))
					return (Guid)OptionKey[SELECTED_OBJECT_FACTORY];
				else
                    return Guid.Empty;
			}
			set {
				// Writes straight through to the option key; there is no local copy to keep in
				// sync.
				OptionKey[SELECTED_OBJECT_FACTORY] = value;
			}
		}

        /// <summary>
        /// Each get and set calls CreateSubKey again instead of caching the key.
        /// </summary>
        private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser)
						.CreateSubKey(SUB_KEY);
			}
		}
	}

	/// <summary>
	/// The AddObject command.
	/// </summary>
	[TypeGuidAttribute("{22C27AE6-4E33-497b-9097-1B46837E4290}")]
	class AddObjectService : IAddObjectService2
	{
        /// <summary>
        /// The parent lookup first tries the POU view and then the device view. These are the same
        /// Guids as NativeXmlExportService's view constants.
        /// </summary>
        private static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
        private static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		
		/// <summary>
		/// Holds the Guid of the object made by the last successful Invoke. Both overloads reset it
		/// to Empty first, so a cancelled dialog leaves Empty.
		/// </summary>
		private Guid _objectGuid = Guid.Empty;

		public Guid ObjectGuid {
			get {
				return _objectGuid;
			}
		}

		/// <summary>
		/// Returns Cancel without showing a dialog when there is no primary project, or when a
		/// non-empty parent Guid is found in neither view. An empty parent Guid passes a null
		/// parent node on.
		/// </summary>
		public DialogResult Invoke(string stDialogTitle, Guid parentObjectGuid, 
			string stDefaultName, ValidObjectTypeDelegate filter, bool bOpenEditor) {
			_objectGuid = Guid.Empty;

			IProject project = APEnvironment.Engine.Projects.PrimaryProject;

			if (project == null)
				return DialogResult.Cancel;

			ISVNode parentSVNode = null;
			
			if (parentObjectGuid != Guid.Empty) {
				parentSVNode = APEnvironment.ObjectMgr.GetStructuredView(project.Handle, GUID_SVPOUS).GetNode(parentObjectGuid);
                if (parentSVNode == null)
                    parentSVNode = APEnvironment.ObjectMgr.GetStructuredView(project.Handle, GUID_SVDEVICES).GetNode(parentObjectGuid);

				if (parentSVNode == null)
					return DialogResult.Cancel;
			}

			return Invoke(stDialogTitle, parentSVNode, 
			stDefaultName, filter, bOpenEditor);
		}

		public DialogResult Invoke(string stDialogTitle, ISVNode parentSVNode,
			string stDefaultName, ValidObjectTypeDelegate filter, bool bOpenEditor)
		{
			// Cleared here as well, because callers may use this overload directly.
			_objectGuid = Guid.Empty;

			AddObjectDialog dialog = new AddObjectDialog();

			dialog.Initialize(stDialogTitle, parentSVNode, stDefaultName, filter);

			// Modal, owned by the main frame window.
			DialogResult dialogResult = dialog.ShowDialog(APEnvironment.FrameForm);

			// OK with an empty object Guid is still returned as OK, but nothing is stored or
			// opened.
			if (dialogResult == DialogResult.OK && dialog.ObjectGuid != Guid.Empty) {
				_objectGuid = dialog.ObjectGuid;

				// The editor is opened in the primary project, whatever project the parent node
				// came from.
				if (bOpenEditor)
					ObjectCommandHelper.EditObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, dialog.ObjectGuid);
			}

			return dialogResult;
		}
	}

	/// <summary>
	/// The Export command.
	/// </summary>
	[TypeGuidAttribute("{44080962-426F-4d1f-951A-FA5ADA0A0550}")]
	public class NativeXmlExportService : INativeXmlExportService2
	{
		internal static readonly Guid GUID_DEVICE_VIEW = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		internal static readonly Guid GUID_POU_VIEW = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

	    /// <summary>
	    /// Defaults to AskUser until a caller sets another mode.
	    /// </summary>
	    private ErrorHandling _errorHandling = ErrorHandling.AskUser;

        /// <summary>
	    /// Determines how errors are handled during the export.
	    /// </summary>
	    public ErrorHandling ErrorHandling {
	        get { return _errorHandling; }
            set { _errorHandling = value; }
	    }

	    /// <summary>
	    /// Maps each project-structure node to the structured-view node with the same object Guid.
	    /// The view is chosen by GetStructuredView, according to the kind of root the node sits
	    /// under.
	    /// </summary>
	    public void Export(IEnumerable<IPSNode> psNodes, string stDestination, 
			bool bOneFilePerSubtree, Profile profile, string stProfileName, IArchiveReporter archiveReporter) {

            // The capacity is preset only for non-generic ICollection sources such as arrays, so
            // the count is known without enumerating.
            LList<ISVNode> nodes = new LList<ISVNode>();

            // set the capacity of the result list if there is a collection i.e. we know the count
            if (psNodes is ICollection)
                nodes.Capacity = ((ICollection)psNodes).Count;

            foreach (IPSNode node in psNodes) {
                IStructuredView structuredView = NativeXmlExportService.GetStructuredView(node);
                ISVNode svNode = structuredView.GetNode(node.ObjectGuid);
                nodes.Add(svNode);
            }

            this.Export(nodes, stDestination, bOneFilePerSubtree, profile, stProfileName, archiveReporter);
		}

        /// <summary>
        /// Sequences that are not already an ICollection&lt;ISVNode&gt; are copied into an array.
        /// The nodes are then enumerated twice: once for the project check and once by the export.
        /// </summary>
        public void Export(IEnumerable<ISVNode> nodeSequence, string stDestination, bool bOneFilePerSubtree, Profile profile, string stProfileName, IArchiveReporter archiveReporter)
        {
            ICollection<ISVNode> svNodes = nodeSequence as ICollection<ISVNode>;

            if (svNodes == null)
            {
                if (nodeSequence is List<ISVNode>)
                {
                    svNodes = (nodeSequence as List<ISVNode>).ToArray();
                }
                else if (nodeSequence is LList<ISVNode>)
                {
                    svNodes = (nodeSequence as LList<ISVNode>).ToArray();
                }
                else
                {
                    svNodes = (new LList<ISVNode>(nodeSequence)).ToArray();
                }
            }

            // only nodes from one project sould be export together
	        int? projectHandle = null;
	        // The first node's handle becomes the reference; for handles 5, 5, 7 the third node
	        // throws. An empty sequence skips the check and is still passed to the export.
	        foreach (var node in svNodes) {
                if(!projectHandle.HasValue)
                    projectHandle = node.ProjectHandle;
                else if(projectHandle.Value != node.ProjectHandle)
                    throw new InvalidOperationException("All nodes have to be from the same project!");
	        }

            ExportCommand.PerformExport(
                svNodes,
                bOneFilePerSubtree, 
                stDestination,
                profile,
                stProfileName,
                archiveReporter,
                this.ErrorHandling,
                false);
        }

		/// <summary>
		/// Follows ParentNode links to the topmost node. If that root's object type implements
		/// IDeviceObject, the device view of the node's project is returned, otherwise the POU
		/// view.
		/// </summary>
		internal static IStructuredView GetStructuredView(IPSNode node) {
            // determine whether it's device or a pou
            IPSNode rootNode = node;

            while (rootNode.ParentNode != null) {
                rootNode = rootNode.ParentNode;
            }

		    if (typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(rootNode.ObjectType))
            {
                return APEnvironment.ObjectMgr.GetStructuredView(node.ProjectHandle, GUID_DEVICE_VIEW);
            }
            else
            {
                return APEnvironment.ObjectMgr.GetStructuredView(node.ProjectHandle, GUID_POU_VIEW);
            }
		}
	}

	/// <summary>
	/// The import command.
	/// </summary>
	[TypeGuidAttribute("{C8A8DDDB-A7E9-45e9-8BBF-512970C98725}")]
	public class NativeXmlImportService : INativeXmlImportService2
	{
		/// <summary>
		/// Defaults to AskUser; passed unchanged to every DoImport call.
		/// </summary>
		private ErrorHandling _errorHandling = ErrorHandling.AskUser;

        /// <summary>
	    /// Determines how errors are handled during the import.
	    /// </summary>
	    public ErrorHandling ErrorHandling {
	        get { return this._errorHandling; }
            set { this._errorHandling = value; }
	    }

        /// <summary>
        /// Reads every entry from the files and exposes them to the caller's filter as
        /// ISVObjectStreamEntry. The filter's result is converted back to IPSObjectStreamEntry and
        /// imported under rootNode. filterEntries is invoked directly, so it must not be null. A
        /// null or empty filter result returns NoFilesToImport without importing.
        /// </summary>
        public NativeXmlImportResult Import(IPSNode rootNode, IEnumerable<string> fileNames, EntryFilter filterEntries, INativeImportProgressReporter reporter)
		{
            IPSObjectStreamEntry[] entries = ImportCommand2.ReadEntries(rootNode.ProjectHandle, fileNames);
            IPSObjectStreamEntry[] filteredEntries = ConvertToPSObjectStreamEntries(filterEntries(ConvertToSVObjectStreamEntries(entries)));
            if (filteredEntries == null || filteredEntries.Length == 0)
            {
                return NativeXmlImportResult.NoFilesToImport;
            }

            return ImportCommand2.DoImport(rootNode.ProjectHandle, rootNode, filteredEntries, reporter, this.ErrorHandling);
		}

        /// <summary>
        /// Null in gives null out. Otherwise entries not implementing the target interface are
        /// dropped silently, so three entries with one non-matching give an array of two.
        /// </summary>
        private static IPSObjectStreamEntry[] ConvertToPSObjectStreamEntries(ISVObjectStreamEntry[] entries)
        {
            if (entries != null) {
                var toEntries = new LList<IPSObjectStreamEntry>();
                foreach (var e in entries) {
                    if (e is IPSObjectStreamEntry) {
                        toEntries.Add((IPSObjectStreamEntry)e);
                    }
                }
                return toEntries.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Same rules as the reverse conversion: null passes through, and non-matching entries are
        /// dropped.
        /// </summary>
        private static ISVObjectStreamEntry[] ConvertToSVObjectStreamEntries(IPSObjectStreamEntry[] entries)
        {
            if (entries != null) {
                var toEntries = new LList<ISVObjectStreamEntry>();
                foreach (var e in entries) {
                    if (e is ISVObjectStreamEntry) {
                        toEntries.Add((ISVObjectStreamEntry)e);
                    }
                }

                return toEntries.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Finds the project-structure node with the same object Guid and delegates to the IPSNode
        /// overload. If the structure or node is not found, it returns NoFilesToImport, the same
        /// result as an empty selection.
        /// </summary>
        public NativeXmlImportResult Import(ISVNode rootNode, IEnumerable<string> fileNames, EntryFilter filterEntries, INativeImportProgressReporter reporter)
        {
            var projectStructure = ((IObjectManager8)APEnvironment.ObjectMgr).GetProjectStructure(rootNode.ProjectHandle);
            IPSNode pstructRootNode = null;
            if(projectStructure != null) {
                pstructRootNode = projectStructure.FindNode(rootNode.ObjectGuid, true);
            }

            if(pstructRootNode != null) {
                return this.Import(pstructRootNode, fileNames, filterEntries, reporter);
            } else {
                return NativeXmlImportResult.NoFilesToImport;
            }
        }

        /// <summary>
        /// Same read-filter-convert pipeline as the node overloads, but DoImport receives a null
        /// root node.
        /// </summary>
        public NativeXmlImportResult Import(int nProjectHandle, IEnumerable<string> fileNames, EntryFilter filterEntries, INativeImportProgressReporter reporter)
        {
            IPSObjectStreamEntry[] entries = ImportCommand2.ReadEntries(nProjectHandle, fileNames);
            IPSObjectStreamEntry[] filteredEntries = ConvertToPSObjectStreamEntries(filterEntries(ConvertToSVObjectStreamEntries(entries)));
            if (filteredEntries == null || filteredEntries.Length == 0)
            {
                return NativeXmlImportResult.NoFilesToImport;
            }

            return ImportCommand2.DoImport(nProjectHandle, null, filteredEntries, reporter, this.ErrorHandling);
        }
    }

    [Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_import.htm")]
	public class ShowContentsDialog : Form
	{
		private System.ComponentModel.IContainer components;

        private Button _closeButton;

        private TreeTableView _treeTableView;

		#region Constructors

		public ShowContentsDialog( )
		{
			InitializeComponent();
		}

		#endregion

		#region Methods
		/// <summary>
		/// Must be called after construction; until then the view has no model, since the designer
		/// code sets Model to null.
		/// </summary>
		internal void Initialize(int projectHandle, IEnumerable<IPSObjectStreamEntry> entries)
		{
			this._treeTableView.Model = new ShowContentsTreeTableModel(projectHandle, entries);
		}

		#endregion

		#region Dispose of the components
        /// <summary>
        /// Disposes the designer component container only on explicit disposal, then lets the base
        /// form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// The close button has DialogResult Cancel and is the form's CancelButton, so Escape and
		/// the button both close the dialog. Sizes, positions and texts come from the form's
		/// resources.
		/// </summary>
		private void InitializeComponent( )
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowContentsDialog));
            this._closeButton = new System.Windows.Forms.Button();
            this._treeTableView = new Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeButton.Name = "_closeButton";
            this._closeButton.UseVisualStyleBackColor = true;
            // 
            // _treeTableView
            // 
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.BackColor = System.Drawing.Color.White;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            // 
            // ShowContentsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this._closeButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShowContentsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// Builds a tree of stream entries with a conflict flag on each node. The third base argument
	/// is passed as false here.
	/// </summary>
	class ShowContentsTreeTableModel : AbstractImportObjectsModel
	{
		#region Constructor

		internal ShowContentsTreeTableModel(int projectHandle, IEnumerable<IPSObjectStreamEntry> entries) 
			: base(projectHandle, entries, false) {
			
            // Entries whose parent is null become root rows, each flagged by
            // ImportObjectsModel.CheckForConflicts at creation.
            foreach (IPSObjectStreamEntry streamEntry in GetAllChildEntries(null)) {
            
                ImportObjectNode treeTableNode = new ImportObjectNode(null, streamEntry, this, ImportObjectsModel.CheckForConflicts(streamEntry));
			    this.UnderlyingModel.AddRootNode(treeTableNode);
            }

            // select and sort the rows; so that they are sorted correctly at initial display
            this.Sort(null, true, Comparer.Singleton);
		}

		#endregion

        /// <summary>
        /// Children are all child entries of the node's own entry; selectedMetaObject is not
        /// consulted.
        /// </summary>
        internal override IEnumerable<IPSObjectStreamEntry> GetChildEntries(ImportObjectNode node, IMetaObject selectedMetaObject)
        {
            return GetAllChildEntries(node.Entry);
        }
	}
}
