/*
 * Shows the visual elements found in libraries as a tree table and installs the selected ones into
 * the repository chosen in the owning RepositoryDialog, under its profile or extension. A
 * CachingLibraryReader reads the libraries, and its CurrentData feeds an AvailableElementsModel.
 * That model builds a tree of AvailableElementNode rows: library, then element, then sub-element.
 * The selected elements and libraries are cached lazily and cleared whenever the selection or the
 * content changes. Installing wraps the per-element installs in BeginUpdate/EndUpdate on both the
 * repository and the tree view, and reports progress through the dialog's lengthy-operation
 * callback. Rows for elements that are already installed are drawn in dark green.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Summary description for AvailableElementsControl.
	/// </summary>
	public class AvailableElementsControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Owning dialog. It supplies the selected repository, profile, extension, cursor and
		/// progress UI, and its events trigger this control's refreshes.
		/// </summary>
		private RepositoryDialog _reposDialog;
		/// <summary>
		/// Created by UpdateContent when it reads libraries in; its CurrentData is the source for
		/// every new model. It stays null until the first read that is not cancelled.
		/// </summary>
		private CachingLibraryReader _libraryReader;
		/// <summary>
		/// Cache behind SelectedElements; null means it is recomputed on the next access.
		/// UpdateContent and a selection change both clear it.
		/// </summary>
		private IVisualElementIdentification[] _selectedElements;
		/// <summary>
		/// Cache behind SelectedLibraries, with the same null-means-recompute rule as
		/// _selectedElements.
		/// </summary>
		private string[] _selectedLibraryNodes;
		
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
		private System.Windows.Forms.Button _installElementButton;
		private System.Windows.Forms.Button _instalLibraryButton;
		private System.Windows.Forms.Button _detailsButton;
		/// <summary>
		/// Progress callback of the running element install. OnEndUpdateCallback reads it to
		/// forward EndUpdate percentages.
		/// </summary>
		private IProgressCallback _longOperation;
		/// <summary>
		/// Last absolute percentage reported by EndUpdate, kept so each callback can report only
		/// the increment. It is reset to 0 after every install.
		/// </summary>
		private int _iCurrentlyFinished;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// True once content has been built from a reader; a cancelled read leaves it false.
		/// ResetLoad clears it so that the next ReloadContent reads the libraries again instead of
		/// reusing the cached data.
		/// </summary>
		private bool _bLoaded;
		/// <summary>
		/// Guards ReloadContent and UpdateControlStates so neither one touches the tree or the
		/// dialog state before OnLoad has finished.
		/// </summary>
		private bool _bOnLoadCalled;

		/// <summary>
		/// Hooks the dialog's repository, profile and close events before the child controls are
		/// built; dlg must not be null.
		/// </summary>
		public AvailableElementsControl(RepositoryDialog dlg)
		{
			if (dlg == null)
				throw new ArgumentNullException("dlg");
			this._reposDialog = dlg;
			this._reposDialog.SelectedRepositoryChanged += new EventHandler(this.OnSelectedRepositoryChanged);
			this._reposDialog.ProfileChanged += new EventHandler(this.OnProfileSelectionChanged);
			dlg.Closed += new EventHandler(this.OnDialogClosed);
			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AvailableElementsControl));
			this._installElementButton = new System.Windows.Forms.Button();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._instalLibraryButton = new System.Windows.Forms.Button();
			this._detailsButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _installElementButton
			// 
			resources.ApplyResources(this._installElementButton, "_installElementButton");
			this._installElementButton.Name = "_installElementButton";
			this._installElementButton.Click += new System.EventHandler(this._installElementButton_Click);
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = true;
			this._treeTableView.ShowRootLines = true;
			this._treeTableView.ToggleOnDblClk = false;
			this._treeTableView.SelectionChanged += new System.EventHandler(this._treeTableView_SelectionChanged);
			// 
			// _instalLibraryButton
			// 
			resources.ApplyResources(this._instalLibraryButton, "_instalLibraryButton");
			this._instalLibraryButton.Name = "_instalLibraryButton";
			this._instalLibraryButton.Click += new System.EventHandler(this._instalLibraryButton_Click);
			// 
			// _detailsButton
			// 
			resources.ApplyResources(this._detailsButton, "_detailsButton");
			this._detailsButton.Name = "_detailsButton";
			this._detailsButton.Click += new System.EventHandler(this._detailsButton_Click);
			// 
			// AvailableElementsControl
			// 
			this.Controls.Add(this._detailsButton);
			this.Controls.Add(this._instalLibraryButton);
			this.Controls.Add(this._treeTableView);
			this.Controls.Add(this._installElementButton);
			resources.ApplyResources(this, "$this");
			this.Name = "AvailableElementsControl";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The first load always reads the libraries in.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			try
			{
				// The wait cursor goes on the whole dialog, and the finally block restores it even
				// if reading throws.
				this._reposDialog.Cursor = Cursors.WaitCursor;
				this.UpdateContent(true);
				this.UpdateControlStates();
			}
			finally
			{
				this._reposDialog.Cursor = Cursors.Default;
			}
			// Set last, so a load that throws leaves ReloadContent and UpdateControlStates
			// inactive.
			this._bOnLoadCalled = true;
		}

		/// <summary>
		/// Reads the libraries again only when no successful read is recorded, which happens after
		/// a cancelled read or after ResetLoad. Otherwise it rebuilds the model from the reader's
		/// cached data, which resets the selection.
		/// </summary>
		public void ReloadContent()
		{
			if (!this._bOnLoadCalled)
			{
				return;
			}
			try
			{
				this._reposDialog.Cursor = Cursors.WaitCursor;
				this.UpdateContent(!this._bLoaded);
				this.UpdateControlStates();
			}
			finally
			{
				this._reposDialog.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Install requires a concrete repository (not the AllRepositoryLocations aggregate), a
		/// non-empty active profile text, and at least one element resolved from the selection.
		/// Details requires exactly one element. Example: selecting a library row with three
		/// elements gives SelectedElements.Length 3, so Details is disabled. The library button is
		/// never changed here.
		/// </summary>
		private void UpdateControlStates()
		{
			if (!this._bOnLoadCalled)
			{
				return;
			}

			IRepositorySource repoSource = this._reposDialog.SelectedRepository;
			bool bRepoSelected = (repoSource != null) && (repoSource != AllRepositoryLocations.Singleton);
			// The code reads Length directly, so an empty profile text counts as no profile
			// selected.
			bool bProfileSelected = this._reposDialog.SelectedActiveProfileText.Length > 0;

			this._installElementButton.Enabled = bRepoSelected && bProfileSelected && (this.SelectedElements.Length > 0);
			this._detailsButton.Enabled = (this.SelectedElements.Length == 1);
		}

		private void _detailsButton_Click(object sender, System.EventArgs e)
		{
			DisplayDetails();
		}

		/// <summary>
		/// Only clears the flag; the actual reread happens at the next ReloadContent.
		/// </summary>
		public void ResetLoad()
		{
			this._bLoaded = false;
		}

		/// <summary>
		/// With bReadIn set, a fresh reader is created. If the user cancels, the method returns
		/// with _bLoaded false and the old model and caches untouched. Without bReadIn, the
		/// existing reader's data is reused.
		/// </summary>
		private void UpdateContent(bool bReadIn)
		{
			if (bReadIn)
			{
				try
				{
					this._libraryReader = new CachingLibraryReader(true, this._reposDialog.OnlyLookAtRecentLibs, this._reposDialog);
				}
				catch (CancelledByUserException)
				{
					this._bLoaded = false;
					return;
				}
			}
			this._bLoaded = true;

			// The old model is detached before it is replaced, so its RepositorySourceUpdated
			// handler stops rebuilding a tree that is no longer shown.
			if (this._treeTableView.Model != null)
			{
				((AvailableElementsModel) this._treeTableView.Model).Detach();
			}
			this._treeTableView.Model = new AvailableElementsModel(this._libraryReader.CurrentData);
			// The new model has new node objects, so any cached selection would be stale.
			this._selectedElements = null;
			this._selectedLibraryNodes = null;

			// Guards against a view without columns before narrowing the name column to 50.
			if (this._treeTableView.Columns.Count > 0)
			{
				this._treeTableView.Columns[0].Width = 50;
			}
		}

		/// <summary>
		/// Collects element identifications under a node, recursing. An element node adds itself. A
		/// library node adds each of its element children. A sub-element node adds nothing: it is
		/// not an element node and has no children. The dictionary removes duplicates while keeping
		/// first-seen order. Example: selecting a library and also one of its elements adds that
		/// element only once.
		/// </summary>
		private void AddElementNode(List<IVisualElementIdentification> lst, Dictionary<IVisualElementIdentification, object> htAlreadyAdded, AvailableElementNode modelNode)
		{
			if (modelNode.ElementNode)
			{
				if (!htAlreadyAdded.ContainsKey(modelNode.Element))
				{
					lst.Add(modelNode.Element);
					htAlreadyAdded.Add(modelNode.Element, null);
				}
			}
			else
			{
				for (int i=0; i<modelNode.ChildCount; i++)
				{
					AvailableElementNode childNode = modelNode.GetChild(i) as AvailableElementNode;
					if (childNode != null)
					{
						AddElementNode(lst, htAlreadyAdded, childNode);
					}
				}
			}
		}

		/// <summary>
		/// Built once per selection from the tree's selected nodes. Every selected view node must
		/// map to an AvailableElementNode, or the cast throws.
		/// </summary>
		private IVisualElementIdentification[] SelectedElements
		{
			get
			{
				if (this._selectedElements == null)
				{
					List<IVisualElementIdentification> lst = new List<IVisualElementIdentification>();
					Dictionary<IVisualElementIdentification, object> htAlreadyAdded = new Dictionary<IVisualElementIdentification, object>();
					for (int i=0; i<_treeTableView.SelectedNodes.Count; i++)
					{
						TreeTableViewNode node = _treeTableView.SelectedNodes[i];
						AvailableElementNode modelNode = (AvailableElementNode) this._treeTableView.GetModelNode(node);
						AddElementNode(lst, htAlreadyAdded, modelNode);
					}
					this._selectedElements = lst.ToArray();
				}
				return this._selectedElements;
			}
		}

		/// <summary>
		/// Only library rows contribute; each one adds its library's display name.
		/// </summary>
		private string[] SelectedLibraries
		{
			get
			{
				if (this._selectedLibraryNodes == null)
				{
					List<string> lst = new List<string>();
					for (int i=0; i<_treeTableView.SelectedNodes.Count; i++)
					{
						TreeTableViewNode node = _treeTableView.SelectedNodes[i];
						AvailableElementNode modelNode = (AvailableElementNode) this._treeTableView.GetModelNode(node);
						if (modelNode.LibraryNode)
						{
							lst.Add(modelNode.Library.DisplayName);
						}
					}
					this._selectedLibraryNodes = lst.ToArray();
				}
				return this._selectedLibraryNodes;
			}
		}

		private void DisplayDetails()
		{
			APEnvironment.MessageService.Error("TODO", "TODO");
		}

		/// <summary>
		/// Runs the library repository command as a batch. Any exception from it is shown to the
		/// user, not rethrown.
		/// </summary>
		private void _instalLibraryButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				IStandardCommand repoCmd = APEnvironment.CreateLibraryRepositoryCommand();
				repoCmd.ExecuteBatch(repoCmd.CreateBatchArguments());
			}
			catch (Exception exInLib)
			{
				APEnvironment.MessageService.Error(exInLib.Message, "VisualElemRepository_InstallLib_Errror");
			}
			// out of the try/finally block of repo command: re-read libs regardless of success or failure (developer may just forget library without install) 
			this.UpdateContent(true);
			this.UpdateControlStates();
		}

		/// <summary>
		/// Either the toolkit-dongle check or the overwrite prompt can abort before any state
		/// changes. The asserts rely on UpdateControlStates having enabled this button only when a
		/// concrete repository and a profile are selected.
		/// </summary>
		private void _installElementButton_Click(object sender, System.EventArgs e)
		{
			if (RepositoryDialog.CheckVisuElementToolkitDongleMissing())
				return;

			IVisualElementRepository repository = APEnvironment.VisualElementRepository;

			IRepositorySource repoSource = this._reposDialog.SelectedRepository;
			Debug.Assert(repoSource != null && repoSource != AllRepositoryLocations.Singleton);

			IVisualizationProfile profile = this._reposDialog.SelectedActiveProfile;
			Debug.Assert(profile != null);

			if (!this._reposDialog.PromptOverwriteProfile((VisualizationProfile)profile, repoSource.Name))
				return;

			// The install cannot be aborted. Its first progress task has one unit per selected
			// element.
			this._longOperation = this._reposDialog.StartLengthyOperation();
			this._longOperation.Abortable = false;
			try
			{
				this._reposDialog.Cursor = Cursors.WaitCursor;
				this._longOperation.NextTask(Strings.InstallingElements_Title,
											(this.SelectedElements.Length),
											Strings.Elements_Unit);
				// The view and repository updates are opened before the loop. The finally blocks
				// close them: repository.EndUpdate runs even if the loop throws, and the view's
				// EndUpdate runs even if repository.EndUpdate throws.
				this._treeTableView.BeginUpdate();
				repository.BeginUpdate();
				// The main library is determined once and shared by all selected elements.
				string stMainLib = DetermineMainLibrary();

				// The dictionary is built only for profile installs and is keyed by the
				// placeholder name derived from each installation library. Elements from the same
				// library therefore share one entry.
				Dictionary<string, string> dictElementLibsPlaceholders = null;
				if (!this._reposDialog.UseExtension)
				{
					// Profile installation can contain library placeholders, too
					dictElementLibsPlaceholders = new Dictionary<string, string>();
					foreach (IVisualElementIdentification element in this.SelectedElements)
					{
						dictElementLibsPlaceholders[LibrariesInformationUtil.VisuLibraryPlaceholderName(element.InstallationLibrary)] = element.InstallationLibrary;
					}
				}
				LibraryPlaceholderDefinitions placeholdersMain = LibrariesInformationUtil.CreateVisuLibraryPlaceholderDefinitionsIf(stMainLib);
				foreach (IVisualElementIdentification element in this.SelectedElements)
				{
					// Each element is installed inside its own try, so a failing element is
					// reported and the loop goes on. Progress advances after every element,
					// whether it succeeded or failed.
					this.SafeInstallElement(repoSource, element, stMainLib, dictElementLibsPlaceholders, placeholdersMain);
					this._longOperation.TaskProgress(element.Name);
				}
			}
			catch (Exception exInstall)
			{
				APEnvironment.MessageService.Error(exInstall.Message, "VisualElemRepository_InstallElement_Error");
			}
			finally
			{
				try
				{
					// The 100-unit finishing task matches the percentages that EndUpdate reports
					// through OnEndUpdateCallback.
					this._longOperation.NextTask(Strings.FinishingOperation_Title, 100, null);
					repository.EndUpdate(new PercentageLongRunningCallback(this.OnEndUpdateCallback));
				}
				catch (Exception exEndUpd)
				{
					Utilities.HandleUpdateException(exEndUpd);
				}
				finally
				{
					this._treeTableView.EndUpdate();

					this._longOperation.Finish();
					this._iCurrentlyFinished = 0;
					this._reposDialog.Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Turns absolute percentages into increments. Example: callbacks of 30, 30 and 75 report
		/// 30, 0 and 45, and the total reaches 100 when EndUpdate reports 100.
		/// </summary>
		private void OnEndUpdateCallback(int iFinishedPercent)
		{
			if (this._longOperation != null)
			{
				int iDiffPercent = iFinishedPercent - this._iCurrentlyFinished;
				this._longOperation.TaskProgress("", iDiffPercent);
				this._iCurrentlyFinished = iFinishedPercent;
			}
		}

		private void OnSelectedRepositoryChanged(object sender, System.EventArgs e)
		{
			this.UpdateControlStates();
		}

		private void OnProfileSelectionChanged(object sender, System.EventArgs e)
		{
			this.UpdateControlStates();
		}

		/// <summary>
		/// The caches are cleared first because UpdateControlStates reads SelectedElements and must
		/// see the new selection.
		/// </summary>
		private void _treeTableView_SelectionChanged(object sender, System.EventArgs e)
		{
			this._selectedElements = null;
			this._selectedLibraryNodes = null;
			this.UpdateControlStates();
		}

		/// <summary>
		/// Picks the main library in three steps. First, the first library of the selected profile
		/// whose usage is MainElementLibrary. Otherwise, the first selected element whose
		/// installation library is found and yields placeholder definitions. Otherwise, null.
		/// </summary>
		private string DetermineMainLibrary()
		{
			// Get some library candidates for the main lib
			if (this._reposDialog.SelectedProfile != null)
			{
				foreach (SingleLibraryInformation single in this._reposDialog.SelectedProfile.ProfileInfo.Libraries._Libraries)
				{
					if (single.UsageType == VisuLibraryUsage.MainElementLibrary)
					{
						return single.DisplayName;
					}
				}
			}
			foreach (IVisualElementIdentification id in this.SelectedElements)
			{
				IManagedLibrary elementLib = Utilities.FindLibraryByDisplayName(id.InstallationLibrary);
				if (elementLib != null && LibrariesInformationUtil.CreateVisuLibraryPlaceholderDefinitionsIf(elementLib) != null)
				{
					return elementLib.DisplayName;
				}
			}
			return null;
		}

		/// <summary>
		/// In extension mode, the context takes company, extension name and version from the
		/// selected extension and uses SelectedProfileText. In profile mode, it uses
		/// SelectedActiveProfileText plus the library placeholder dictionary. Any exception is
		/// reported for this element only.
		/// </summary>
		private void SafeInstallElement(IRepositorySource repo, IVisualElementIdentification element, string stMainLib,
						Dictionary<string, string> dictElementLibsPlaceholders, LibraryPlaceholderDefinitions placeholdersMain)
		{
			try
			{
				if (this._reposDialog.UseExtension)
				{
					IVisualizationExtension version = this._reposDialog.SelectedExtension as IVisualizationExtension;
					VisualExtensionInstallationContext context = new VisualExtensionInstallationContext();
					context.ProfileName = this._reposDialog.SelectedProfileText;
					context.Company = version.Company;
					context.Extension = version.Name;
					context.Version = version.Version;
					context.Library = element.InstallationLibrary;
					context.MainLibrary = stMainLib;
					context.ElementPouName = element.TypeName;
					APEnvironment.VisualElementRepository.InstallElementInExtension(repo, context, placeholdersMain);
				}
				else
				{
					VisualProfileInstallationContext context = new VisualProfileInstallationContext();
					context.ProfileName = this._reposDialog.SelectedActiveProfileText;
					context.Library = element.InstallationLibrary;
					context.MainLibrary = stMainLib;
					context.ElementPouName = element.TypeName;
					context.OptElementLibraryPlaceholderDefinitions = dictElementLibsPlaceholders;
					APEnvironment.VisualElementRepository.InstallElement(repo, context);
				}
			}
			catch (Exception ex)
			{
				HandleInstallException(ex, element);
			}
		}

		/// <summary>
		/// Reading the element name is itself guarded so that reporting cannot throw. Example:
		/// element "Lamp" with message "X" gives "Lamp:\r\nX"; if the name cannot be read, only "X"
		/// is shown.
		/// </summary>
		private void HandleInstallException(Exception ex, IVisualElementIdentification element)
		{
			string stElement = string.Empty;
			try
			{
				stElement = element.Name;
			}
			catch {}
			string stMessage = (stElement.Length == 0) ? ex.Message : string.Format("{0}:\r\n{1}", stElement, ex.Message);
			APEnvironment.MessageService.Error(stMessage, "VisualElemRepository_HandleInstallException");
		}

		/// <summary>
		/// Detaching on close stops the model from rebuilding on repository updates once the dialog
		/// is gone.
		/// </summary>
		private void OnDialogClosed(object sender, System.EventArgs e)
		{
			if (this._treeTableView.Model != null)
			{
				((AvailableElementsModel) this._treeTableView.Model).Detach();
			}
		}
	}

	#region AvailableElementNode Helper class
	/// <summary>
	/// Tree row of one of three kinds; exactly one kind flag is true for each node. A library root
	/// is built from LibraryElementsData and has element children. An element has one child for
	/// each of its sub-element types. A sub-element refers to its parent's element by index and has
	/// no children. Repository and profile texts are filled only for element and sub-element nodes.
	/// </summary>
	class AvailableElementNode : ITreeTableNode
	{
		private bool _bLibNode;
		private bool _bElementNode;
		private bool _bSubElementNode;
		private IVisualElementIdentification _element;
		/// <summary>
		/// -1 marks a node that is not a sub-element.
		/// </summary>
		private int _iSubIndex = -1;
		/// <summary>
		/// Sorted, comma-joined names of the repositories where the element is installed. It stays
		/// null for library nodes, and a non-empty value makes Installed true.
		/// </summary>
		private string _stRepositories;
		/// <summary>
		/// Comma-joined profile names with one entry per matching installed element, so a name can
		/// repeat.
		/// </summary>
		private string _stProfiles;
		private IManagedLibrary _lib;
		private AvailableElementNode _parent;

		private AvailableElementNode[] _children;

		/// <summary>
		/// An iSubIndex of -1 makes an element node; any other value must be a valid index into
		/// SubElementTypes. Element nodes create their sub-element children immediately, so the
		/// whole tree is built eagerly. Every node also scans all installed elements.
		/// </summary>
		public AvailableElementNode(AvailableElementNode parent, IVisualElementIdentification element, int iSubIndex)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (iSubIndex != -1 && (iSubIndex < 0 || iSubIndex >= element.SubElementTypes.Length))
				throw new ArgumentOutOfRangeException("iSubIndex");

			this._bSubElementNode = (iSubIndex != -1);
			this._bElementNode = (!this._bSubElementNode);
			this._element = element;
			this._iSubIndex = iSubIndex;
			this._parent = parent;
			this.FillRepositoryAndProfile();
			if (this.ElementNode)
			{
				FillChildNodes(null, element);
			}
		}
		public AvailableElementNode(AvailableElementNode parent, IVisualElementIdentification element)
			: this(parent, element, -1)
		{
		}
		
		/// <summary>
		/// Library root with no parent; its element children are created at once.
		/// </summary>
		public AvailableElementNode(LibraryElementsData data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			this._lib = data.Library;
			this._bLibNode = true;
			FillChildNodes(data, null);
		}

		/// <summary>
		/// Throws for library nodes. A sub-element node returns its parent element's
		/// identification.
		/// </summary>
		public IVisualElementIdentification Element
		{
			get
			{
				if (this.LibraryNode) throw new InvalidOperationException("Element only supported by element nodes");
				return this._element;
			}
		}
		public IManagedLibrary Library
		{
			get
			{
				if (!this.LibraryNode) throw new InvalidOperationException("Library only supported by library nodes");
				return this._lib;
			}
		}
		public int SubElementIndex
		{
			get
			{
				if (!this.SubElementNode) throw new InvalidOperationException("SubElementIndex not supported by this element");
				return this._iSubIndex;
			}
		}
		public bool LibraryNode
		{
			get {return this._bLibNode;}
		}
		public bool ElementNode
		{
			get {return this._bElementNode;}
		}
		public bool SubElementNode
		{
			get {return this._bSubElementNode;}
		}
		/// <summary>
		/// Only element and sub-element nodes can be true, because library nodes never fill
		/// _stRepositories.
		/// </summary>
		public bool Installed
		{
			get {return (!string.IsNullOrEmpty(this._stRepositories));}
		}

		/// <summary>
		/// _children stays null for sub-element nodes, and both members treat null as having no
		/// children.
		/// </summary>
		public bool HasChildren
		{
			get {return (this._children != null  &&  this._children.Length > 0);}
		}
		public int ChildCount
		{
			get
			{
				if (this._children == null)
				{
					return 0;
				}
				return this._children.Length;
			}
		}
		/// <summary>
		/// Column indexes match the COLUMN_* constants below. In the name cell, an element uses its
		/// own icon only when it has exactly one small icon, and a sub-element uses the icon at its
		/// own index. A library row shows the library icon with an empty name; its title appears in
		/// column 1. Any exception turns the cell into the exception message with no icon.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					try
					{
						string stName = string.Empty;
						Image icon = Common.Images.VisualElemSmall;
						if (ElementNode)
						{
							stName = _element.Name;
							if (_element.SmallIcons.Length == 1 && _element.SmallIcons[0] != null)
							{
								icon = _element.SmallIcons[0].ToBitmap();
							}
						}
						else if (SubElementNode)
						{
							stName = _element.SubElementTypes[_iSubIndex];
							if (_element.SmallIcons.Length > 0 && _element.SmallIcons[_iSubIndex] != null)
							{
								icon = _element.SmallIcons[_iSubIndex].ToBitmap();
							}
						}
						else if (LibraryNode)
						{
							icon = Common.Images.LibrarySmall;
						}
						return new IconLabelTreeTableViewCellData(icon, stName);
					}
					catch (Exception excp)
					{
						return new IconLabelTreeTableViewCellData(null, excp.Message);
					}
				// Library rows use their own library. Element rows look the library up by display
				// name. Any exception shows "???".
				case 1:
					try
					{
						if (LibraryNode)
						{
							return _lib.Title;
						}
						else
						{
							return _element.InstallationLibrary;
						}
					}
					catch
					{
						return "???";
					}
				case 2:
					try
					{
						if (LibraryNode)
						{
							return _lib.Company;
						}
						else
						{
							return Utilities.FindLibraryByDisplayName(_element.InstallationLibrary).Company;
						}
					}
					catch
					{
						return "???";
					}
				case 3:
					try
					{
						if (LibraryNode)
						{
							return _lib.Version;
						}
						else
						{
							return Utilities.FindLibraryByDisplayName(_element.InstallationLibrary).Version;
						}
					}
					catch
					{
						return "???";
					}
				// Library rows always show empty repository and profile cells.
				case 4:
					if (this._stRepositories == null)
					{
						return string.Empty;
					}
					return this._stRepositories;
				case 5:
					if (this._stProfiles == null)
					{
						return string.Empty;
					}
					return this._stProfiles;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("Cannot modify the cells of this node.");
		}
		/// <summary>
		/// Returns -1 for nodes of another type; the assert is active only in debug builds.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			Debug.Assert(this._children != null);
			if (node is AvailableElementNode)
			{
				return Array.IndexOf(this._children, node);
			}
			return -1;
		}
		/// <summary>
		/// Swaps two children in place, so GetChild and GetIndex reflect the new order.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			Debug.Assert(this._children != null);
			AvailableElementNode temp = this._children[nIndex1];
			this._children[nIndex1] = this._children[nIndex2];
			this._children[nIndex2] = temp;
		}
		public ITreeTableNode GetChild(int nIndex)
		{
			Debug.Assert(this._children != null);
			return this._children[nIndex];
		}
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		public ITreeTableNode Parent
		{
			get
			{
				return this._parent;
			}
		}

		/// <summary>
		/// Fills the children according to the node kind; the asserts state which argument each
		/// kind expects. Any other kind gets an empty array.
		/// </summary>
		private void FillChildNodes(LibraryElementsData data, IVisualElementIdentification id)
		{
			if (LibraryNode)
			{
				Debug.Assert(data != null  &&  id == null);
				ArrayList lstChildren = new ArrayList();
				foreach (IVisualElementIdentification child in data.FoundElements)
				{
					lstChildren.Add(new AvailableElementNode(this, child));
				}
				this._children = new AvailableElementNode[lstChildren.Count];
				lstChildren.CopyTo(_children);
			}
			else if (ElementNode)
			{
				Debug.Assert(data == null  &&  id != null);
				ArrayList lstChildren = new ArrayList();
				for (int i=0; i<id.SubElementTypes.Length; i++)
				{
					lstChildren.Add(new AvailableElementNode(this, id, i));
				}
				this._children = new AvailableElementNode[lstChildren.Count];
				lstChildren.CopyTo(_children);
			}
			else
			{
				this._children = new AvailableElementNode[0];
			}
		}

		/// <summary>
		/// Scans all installed elements for entries whose installation library matches ignoring
		/// case and whose name matches exactly. Sub-element nodes share their parent's element, so
		/// they show the same values. Repository names are deduplicated and sorted; profiles keep
		/// scan order. Example: matches in repositories B, A, B with profiles P1, P2, P3 give "A,
		/// B" and "P1, P2, P3".
		/// </summary>
		private void FillRepositoryAndProfile()
		{
			Debug.Assert(this._element != null);

			// Determine installed repositories
			IVisualElementIdentification4[] aRepositories = APEnvironment.VisualElementRepository.GetAllInstalledElements(true);
			Dictionary<string, object> htRepositories = new Dictionary<string, object>();
			StringBuilder sbProfiles = new StringBuilder();

			foreach (IVisualElementIdentification4 element in aRepositories)
			{
				if (element.InstallationLibrary.Equals(this._element.InstallationLibrary, StringComparison.OrdinalIgnoreCase)
					&& element.Name == this._element.Name)
				{
					// Worst case: check each element in each library
					if (sbProfiles.Length > 0)
						sbProfiles.Append(", ");
					if (!htRepositories.ContainsKey(element.Source.Name))
					{
						htRepositories.Add(element.Source.Name, null);
					}
					sbProfiles.Append(element.InstallationProfile.Profile.Name);
				}
			}

			this._stProfiles = sbProfiles.ToString();
			string[] aCachedRepositoryNames = new string[htRepositories.Count];
			htRepositories.Keys.CopyTo(aCachedRepositoryNames, 0);
			Array.Sort(aCachedRepositoryNames);
			this._stRepositories = string.Join(", ", aCachedRepositoryNames);
		}
		private const int COLUMN_NAME = 0;
		private const int COLUMN_LIBRARY = 1;
		private const int COLUMN_VENDOR = 2;
		private const int COLUMN_VERSION = 3;
		private const int COLUMN_REPOS = 4;
		private const int COLUMN_PROFILES = 5;
	}
	#endregion

	/// <summary>
	/// Defines six columns in the order used by AvailableElementNode.GetValue, with one root per
	/// library data entry. It subscribes to RepositorySourceUpdated on construction and rebuilds
	/// every root on each update, until Detach is called. A rebuild reuses the same data array, so
	/// it refreshes the installed state but not the list of libraries.
	/// </summary>
	class AvailableElementsModel : AbstractTreeTableModel
	{
		private LibraryElementsData[] _data;

		public AvailableElementsModel(LibraryElementsData[] data)
		{
			this._data = data;

			this.UnderlyingModel.AddColumn(Strings.Column_Name, HorizontalAlignment.Left, AvailableElementsIconLabelTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.Column_Library, HorizontalAlignment.Left, AvailableElementsTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.Column_Vendor, HorizontalAlignment.Left, AvailableElementsTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.Column_Version, HorizontalAlignment.Left, AvailableElementsTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.Column_Repositories, HorizontalAlignment.Left, AvailableElementsTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.Column_Profiles, HorizontalAlignment.Left, AvailableElementsTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);

			APEnvironment.VisualElementRepository.RepositorySourceUpdated += new RepositorySourceUpdatedEventHandler(this.OnRepositorySourceUpdated);

			this.Refill();
		}
		public void Detach()
		{
			// Removing a freshly created delegate works because delegate equality compares target
			// and method.
			APEnvironment.VisualElementRepository.RepositorySourceUpdated -= new RepositorySourceUpdatedEventHandler(this.OnRepositorySourceUpdated);
		}

		private void Refill()
		{
			this.UnderlyingModel.ClearRootNodes();
			foreach (LibraryElementsData data in this._data)
			{
				this.UnderlyingModel.AddRootNode(new AvailableElementNode(data));
			}
		}

		private void OnRepositorySourceUpdated(object sender, RepositorySourceUpdatedEventArgs e)
		{
			this.Refill();
		}

	}

	/// <summary>
	/// Draws text cells of installed elements in dark green; all other rows use the base color.
	/// </summary>
	class AvailableElementsTextTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public static readonly AvailableElementsTextTreeTableViewRenderer Singleton = new AvailableElementsTextTreeTableViewRenderer();
		
		public AvailableElementsTextTreeTableViewRenderer()
			: base(false)
		{
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			AvailableElementNode modelNode = node.View.GetModelNode(node) as AvailableElementNode;
			if (modelNode != null && modelNode.Installed)
			{
				return new SolidBrush(Color.DarkGreen);
			}
			return base.GetForeColorBrush(node, nColumnIndex);
		}
	}

	/// <summary>
	/// Applies the same dark-green rule as the text renderer to the icon-and-name column.
	/// </summary>
	class AvailableElementsIconLabelTreeTableViewRenderer : IconLabelTreeTableViewRenderer
	{
		public static readonly AvailableElementsIconLabelTreeTableViewRenderer Singleton = new AvailableElementsIconLabelTreeTableViewRenderer();
		
		public AvailableElementsIconLabelTreeTableViewRenderer()
			: base(false)
		{
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			AvailableElementNode modelNode = node.View.GetModelNode(node) as AvailableElementNode;
			if (modelNode != null && modelNode.Installed)
			{
				return new SolidBrush(Color.DarkGreen);
			}
			return base.GetForeColorBrush(node, nColumnIndex);
		}
	}
}
