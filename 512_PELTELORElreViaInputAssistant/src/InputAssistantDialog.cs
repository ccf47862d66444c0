/*
 * Lets the user pick an item from input-assistant categories or from a free-text search, then
 * passes the resulting text to an IInputAssistantTarget. The caller constructs the form, calls
 * Initialize with target, project handle, object GUID and optional application GUIDs, and then
 * shows it. On load, LoadDialog restores the last tab, category and item from OptionsHelper.
 * Selection handlers keep the OK button, the argument and namespace checkboxes and the
 * documentation pane in step. OK or a double click runs InsertIntoTarget. OnClosed saves size and
 * column widths, then disposes views and sets models to null, so nothing may be called on the form
 * after it closes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using PELTELOR.ElreVia.ControlsContrib.Menus;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// In the categories tab only one of four item views is visible at a time: the tree, the image
	/// list, the text list or the certificate list. UpdateItems picks which one from the interface
	/// of the selected category.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_input_assistant.htm")]
	[AssociatedOnlineHelpTopic("core.InputAssistant.SmartCoding.chm::/Input_Assistant.htm")]
	public class InputAssistantDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Large image list of _itemsViewImages; UpdateItems seeds it with one information icon so
		/// every image entry can use index 0.
		/// </summary>
		private System.Windows.Forms.ImageList _imageList2;
		/// <summary>
		/// Small image list of _itemsViewImages, seeded the same way as _imageList2.
		/// </summary>
		private System.Windows.Forms.ImageList _imageList1;
		private System.Windows.Forms.ContextMenuStrip _contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem _viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _largeIconsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _smallIconsToolStripMenuItem;
		private System.Windows.Forms.Label _documentationLabel;
		private System.Windows.Forms.Panel _tabPanel;
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _tabPageTextSearch;
		private System.Windows.Forms.TabPage _tabPageCategories;
		private System.Windows.Forms.CheckBox _checkBoxInsertWithNamespace;
		private System.Windows.Forms.ComboBox _comboBoxFilterCategories;
		private System.Windows.Forms.CheckBox _structuredViewCheckBox;
		private System.Windows.Forms.CheckBox _argumentsCheckBox;
		/// <summary>
		/// Tree view for ordinary categories; its model is _itemModel, which Initialize creates and
		/// binds.
		/// </summary>
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _itemsView;
		private TreeTableView _categoryView;
		private InputAssistantCategoryModel _categoryModel;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Label _labelFilterCategories;
		/// <summary>
		/// Owner-drawn icon view for image-list categories; each entry's text is the item name,
		/// which keys _htImageItems.
		/// </summary>
		private System.Windows.Forms.ListView _itemsViewImages;
		private System.Windows.Forms.PictureBox _incompletePictureBox;
		private System.Windows.Forms.Label _incompleteLabel;
		private System.Windows.Forms.TextBox _findWhatTextBox;
		private System.Windows.Forms.Label _resultLabelTextSearch;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _textSearchView;
		private TextSearchItemModel _textSearchModel;
		private System.Windows.Forms.Label _labelFilterTextSearch;
		private System.Windows.Forms.ComboBox _comboBoxFilterTextSearch;
		private InputAssistantScope _assistantScope;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		/// <summary>
		/// Details view for text-list categories; the first column holds the item's Origin, which
		/// is also its key in _htTextsItems.
		/// </summary>
		private System.Windows.Forms.ListView _itemsViewTexts;
		/// <summary>
		/// Details view for certificate categories; the first column holds CertID, which is also
		/// its key in _htCertItems.
		/// </summary>
		private System.Windows.Forms.ListView _itemsViewCert;
		private System.Windows.Forms.SplitContainer _documentationSplitContainer;
		private ReadonlyTextBox _commentTextBox;
		private TreeTableView _documentationView;
		/// <summary>
		/// Small icons for the certificate view, filled from the category's GetCertImg only while
		/// the list is still empty.
		/// </summary>
		private System.Windows.Forms.ImageList _imageList3;
		private System.Windows.Forms.Button _btAddLibrary;

		/// <summary>
		/// Layout baselines captured in the constructor before the saved size is applied: the
		/// designed height, a minimum width, and the tab panel's original top and height that
		/// ShowIncompleteIndication offsets from.
		/// </summary>
		private int _nLargeHeight;
		private int _nSmallWidth;
		private int _nOriginalY;
		private int _nOriginalHeight;
		/// <summary>
		/// GUID of the application object that owns the edited object, or Guid.Empty when there is
		/// none; used by argument formatters and by library loading.
		/// </summary>
		private Guid _applicationObjectGuid;
		private IInputAssistantTarget _target;
		private InputAssistantItemModel _itemModel;
		/// <summary>
		/// Path of a temp file with an .html extension; deleted at construction and again on close.
		/// </summary>
		private string _stDocumentationTempFile;
		/// <summary>
		/// True while UpdateItems repopulates the category filter combo, so that
		/// OnComboBoxCategoryFilterSelectedValueChanged ignores those programmatic changes.
		/// </summary>
		private bool _bInUpdateItems = false;
		/// <summary>
		/// Polls every 1000 ms while libraries are still queued for loading; started only by the
		/// constructor.
		/// </summary>
		private System.Windows.Forms.Timer _incompleteTimer;
		private System.ComponentModel.IContainer components;
		private int _projectHandle = -1;
		private Guid _objectGuid = Guid.Empty;
		/// <summary>
		/// Maps the text shown in each ListView's first column to its item;
		/// SelectedCategoryViewItem resolves the selected row through these maps.
		/// </summary>
		private Hashtable _htImageItems = new Hashtable();
		private Hashtable _htTextsItems = new Hashtable();
		private Hashtable _htCertItems = new Hashtable();
		/// <summary>
		/// Scaled-down copies of images that are too large for their draw rectangle, keyed by item.
		/// The form owns them and disposes them when the image list is rebuilt or the form closes.
		/// </summary>
		private Dictionary<IInputAssistantItem6, Image> _ImageCache = new Dictionary<IInputAssistantItem6, Image>();
		/// <summary>
		/// Markers expected in element 0 of the array returned by the add-library dialog;
		/// AddLibrary dispatches on them.
		/// </summary>
		private const string PLACEHOLDER_INFO = "AddPlaceholderInfo";
		private const string LIBRARY_INFO = "AddLibraryInfo";

		public Guid ObjectApplicationGuid
		{
			get
			{
				return _applicationObjectGuid;
			}
		}

		/// <summary>
		/// -1 until Initialize runs; UpdateDialog and the add-library path read it back.
		/// </summary>
		int ProjectHandle
		{
			get { return _projectHandle; }
			set { _projectHandle = value; }
		}

		Guid ObjectGuid
		{
			get { return _objectGuid; }
			set { _objectGuid = value; }
		}

		/// <summary>
		/// Designer controls exist only after InitializeComponent, so every baseline below must be
		/// read after it and before the persisted dialog size replaces Size.
		/// </summary>
		public InputAssistantDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Everything below touches persisted options and environment services, so it is
			// skipped in design mode.
			if (!DesignMode)
			{
				_nLargeHeight = Height;
				// Minimum width is the cancel button's right edge plus the margin between the item
				// view and the form's right edge. Example: cancel right 400, width 600, view right
				// 580 gives 420.
				_nSmallWidth = _cancelButton.Right + Width - _itemsView.Right;
				_nOriginalY = _tabPanel.Top;
				_nOriginalHeight = _tabPanel.Height;

				// Setting Checked can fire the CheckedChanged handlers, which write the same
				// values back; the structured-view handler then returns early because _itemModel
				// is still null.
				_structuredViewCheckBox.Checked = OptionsHelper.StructuredView;
				_argumentsCheckBox.Checked = OptionsHelper.WithArgumentsInImplementation;
				_checkBoxInsertWithNamespace.Checked = OptionsHelper.InsertWithNamespace;

				if (OptionsHelper.HasDialogSize())
				{
					Size = OptionsHelper.DialogSize;
				}

				UpdateShowDocumentation();

				// GetTempFileName creates an empty .tmp file. It is deleted right away and only
				// its name is kept, with the extension changed to .html.
				_stDocumentationTempFile = Path.GetTempFileName();
				DeleteDocumentationTempFile();
				_stDocumentationTempFile = Path.ChangeExtension(_stDocumentationTempFile, ".html");
				// Starts with the documentation text panel collapsed and an empty inputs/outputs
				// model.
				UpdateDocumentation(null);
				_incompletePictureBox.Image = Bitmap.FromHicon(SystemIcons.Information.Handle);

				// While libraries are still loading, the notice is shown and the timer is started;
				// its tick reloads the items once the queue is empty.
				if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
				{
					ShowIncompleteIndication(true);
					_incompleteTimer.Enabled = true;
				}

				// These two handlers are wired here rather than in the designer code; OnClosed
				// detaches them.
				_itemsView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(OnItemsViewColumnClick);
				_itemsView.ColumnRClick += OnItemsViewColumnRClick;
			}
		}

		/// <summary>
		/// Must run before the form loads, because LoadDialog and every selection handler
		/// dereference the scope and models created here. UpdateDialog calls it again with null
		/// application GUIDs, replacing all three.
		/// </summary>
		public void Initialize(
			IInputAssistantTarget target,
			int nProjectHandle,
			Guid objectGuid,
			IList<Guid> liAppGuids
		)
		{
			_target = target;
			this.ProjectHandle = nProjectHandle;
			this.ObjectGuid = objectGuid;

			// Declaration editors have their own persisted arguments setting; it overrides the
			// implementation setting that the constructor applied.
			if (_target is IInputAssistantTarget3 && (_target as IInputAssistantTarget3).IsDeclarationEditor())
			{
				_argumentsCheckBox.Checked = OptionsHelper.WithArgumentsInDeclaration;
			}

			_applicationObjectGuid = Guid.Empty;

			// The owning application is looked up only for an existing object; otherwise the GUID
			// stays empty.
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				_applicationObjectGuid = APEnvironment.ObjectManagerUtilities.FindOwningObject(nProjectHandle, objectGuid, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject))?.ObjectGuid ?? Guid.Empty;
			}

			_assistantScope = new InputAssistantScope(nProjectHandle, objectGuid, liAppGuids);
			_categoryModel = new InputAssistantCategoryModel(target, _assistantScope);
			_categoryView.Model = _categoryModel;
			// Column visibility starts from persisted options; the model is bound to _itemsView
			// and then restores its saved widths.
			_itemModel = new InputAssistantItemModel(nProjectHandle, objectGuid, OptionsHelper.ShowAddressColumn, OptionsHelper.ShowOriginColumn, OptionsHelper.ShowTypeColumn, _itemsView);
			_itemsView.Model = _itemModel;
			_itemModel.RestoreColumnWidths();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Population waits until load time, by which point Initialize has supplied the target
			// and the models.
			LoadDialog();
		}

		/// <summary>
		/// The saved item and path are read first, because selecting the tab and the category below
		/// fires handlers that overwrite OptionsHelper.SelectedItem and the saved path.
		/// </summary>
		private void LoadDialog()
		{
			// Save default options before changes
			string originalItem = OptionsHelper.SelectedItem;
			IEnumerable<string> itemPath = OptionsHelper.SelectedItemPath;

			// The text search runs over the category model's categories, so Initialize must
			// already have run.
			_textSearchModel = new TextSearchItemModel(_categoryModel.Categories, _assistantScope, _textSearchView);
			_textSearchView.Model = _textSearchModel;
			_textSearchModel.Initialize();

			FillCategories();

			// Setting SelectedIndex fires the change event only if the index actually changes, so
			// the handler is also called directly to sync the OK button and the documentation.
			_tabControl.SelectedIndex = OptionsHelper.SelectedTab;
			OnSelectedTabIndexChanged(null, null);

			// Selecting a category fires OnCategoryViewSelectionChanged, which runs UpdateItems
			// and selects the first item.
			SelectCategory();

			if (_itemModel.Sentinel.ChildCount > 0)
			{
				bool isSelected = false;

				// The saved path is tried first. If it is not matched in full, the single saved
				// qualified name is used instead.
				if (itemPath.Any())
				{
					isSelected = SelectItemPath(itemPath);
				}
				if (!isSelected && !String.IsNullOrEmpty(originalItem))
				{
					SelectItem(originalItem);
				}
			}

			// Image-list categories get one more UpdateItems pass, which refills _itemsViewImages
			// and the _htImageItems lookup.
			IInputAssistantCategory category = SelectedCategory;
			if (category != null && category is IInputAssistantImageListCategory)
			{
				UpdateItems();
			}
		}

		/// <summary>
		/// Only top-level category nodes are scanned for the persisted name. If none matches, the
		/// first top-level category is selected; with no categories nothing is selected.
		/// </summary>
		private void SelectCategory()
		{
			// Select the last selected category
			string stSelectedCategoryName = OptionsHelper.SelectedCategoryName;
			if (_categoryView.Model.Sentinel.ChildCount > 0)
			{
				bool bCategoryFound = false;
				foreach (TreeTableViewNode category in _categoryView.Nodes)
				{
					InputAssistantCategoryNode node = _categoryView.GetModelNode(category) as InputAssistantCategoryNode;
					if (node != null)
					{
						if (node.Category.Name == stSelectedCategoryName)
						{
							category.Selected = true;
							category.Focus(0);
							category.EnsureVisible(0);
							bCategoryFound = true;
							break;
						}
					}
				}
				if (!bCategoryFound)
				{
					TreeTableViewNode category = _categoryView.GetViewNode(_categoryView.Model.Sentinel.GetChild(0));
					category.Selected = true;
					category.Focus(0);
				}
			}
		}

		/// <summary>
		/// The combo holds a None entry followed by one entry per category. The persisted filter is
		/// reselected by comparing category TypeGuid values; when no entry matches, None is
		/// selected.
		/// </summary>
		private void FillCategories()
		{
			_comboBoxFilterTextSearch.Items.Clear();
			TextSearchFilterItem selectedSearchFilterItem = null;
			Guid selectedTextSearchFilter = OptionsHelper.SelectedTextSearchFilter;

			TextSearchFilterItem searchFilterItem = new TextSearchFilterItem(null);
			_comboBoxFilterTextSearch.Items.Add(searchFilterItem);
			foreach (IInputAssistantCategory category in _categoryModel.Categories)
			{
				TextSearchFilterItem item = new TextSearchFilterItem(category);
				_comboBoxFilterTextSearch.Items.Add(item);

				if (selectedTextSearchFilter == item.CategoryGuid)
				{
					selectedSearchFilterItem = item;
				}
			}
			if (selectedSearchFilterItem != null)
			{
				// Changing SelectedItem fires OnComboBoxTextSearchFilterSelectedValueChanged,
				// which reruns the search only if the GUID differs from the saved one.
				_comboBoxFilterTextSearch.SelectedItem = selectedSearchFilterItem;
			}
			else
			{
				_comboBoxFilterTextSearch.SelectedItem = searchFilterItem;
			}
		}

		private void SelectItem(string stItemToSelect)
		{
			// The item model resolves the qualified name to the chain of nodes from the root down
			// to the item.
			InputAssistantItemNode[] itemPathToSelect = _itemModel.FindItemNodePath(stItemToSelect);
			SelectItemPath(itemPathToSelect, stItemToSelect);
		}

		/// <summary>
		/// Expands every ancestor on the path, then focuses and selects the last node. With no path
		/// it falls back to the first root item, and with an empty model it disables OK. The image
		/// view is kept in sync separately by matching entry text.
		/// </summary>
		private void SelectItemPath(InputAssistantItemNode[] itemPathToSelect, string stItemToSelect)
		{
			if (itemPathToSelect != null && itemPathToSelect.Length > 0)
			{
				// All nodes except the last are ancestors; expanding them makes the target node
				// visible in the tree.
				for (int idxItem = 0; idxItem < itemPathToSelect.Length - 1; ++idxItem)
				{
					TreeTableViewNode node = _itemsView.GetViewNode(itemPathToSelect[idxItem]);
					System.Diagnostics.Debug.Assert(node != null);
					node.Expand();
				}

				TreeTableViewNode itemToSelect = _itemsView.GetViewNode(itemPathToSelect[itemPathToSelect.Length - 1]);
				System.Diagnostics.Debug.Assert(itemToSelect != null);
				itemToSelect.Focus(0, true);
				itemToSelect.Selected = true;
				itemToSelect.EnsureVisible(0);
			}
			else if (_itemModel.Sentinel.ChildCount > 0)
			{
				TreeTableViewNode item = _itemsView.GetViewNode(_itemModel.Sentinel.GetChild(0));
				System.Diagnostics.Debug.Assert(item != null);
				item.Focus(0, true);
				item.Selected = true;
				item.EnsureVisible(0);
			}
			else
			{
				_okButton.Enabled = false;
			}

			// Image entries are matched by exact display text, and Selected is written only when
			// it differs from the wanted state.
			if (_itemsViewImages.Visible)
			{
				_itemsViewImages.BeginUpdate();
				foreach (ListViewItem item in _itemsViewImages.Items)
				{
					if (item.Text.Equals(stItemToSelect))
					{
						if (!item.Selected)
							item.Selected = true;
					}
					else
					{
						if (item.Selected)
							item.Selected = false;
					}
				}
				_itemsViewImages.EndUpdate();
			}
		}

		/// <summary>
		/// Returns true only when the node path has as many entries as the saved path. Example: 3
		/// saved names but 2 nodes found gives false, so LoadDialog falls back to the qualified
		/// name.
		/// </summary>
		private bool SelectItemPath(IEnumerable<string> stItemPathToSelect)
		{
			if (stItemPathToSelect.Any())
			{
				InputAssistantItemNode[] itemPathToSelect = _itemModel.FindItemNodePath(stItemPathToSelect);
				SelectItemPath(itemPathToSelect, stItemPathToSelect.Last());
				return itemPathToSelect != null && stItemPathToSelect.Count() == itemPathToSelect.Length;
			}
			return false;
		}

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
			_documentationView.Dispose();
			_documentationView = null;
		}

		#endregion

		protected override void OnClosed(EventArgs e)
		{
			// Handlers are detached before the views are cleared below, so that clearing does not
			// run the selection logic again.
			_itemsView.ColumnClick -= OnItemsViewColumnClick;
			_itemsView.ColumnRClick -= OnItemsViewColumnRClick;

			_categoryView.SelectionChanged -= OnCategoryViewSelectionChanged;

			// Size and column widths must be saved before the views are cleared and disposed.
			OptionsHelper.DialogSize = Size;
			_itemModel.SaveColumnWidths();

			// Clients of the input assistant may rely on its cleanup logic (maybe for
			// unregistering themselves). Therefore always remove any controls from the
			// input assistant that are still hanging around and maybe have been registered
			// at the input assistant (e.g. SmartCoding embeds the documentation form into the
			// input assistant. We have now reached the point where management lifetime of objects
			// change from the client code (in this case SmartCodign) to the memory manager.
			// In order to no longer have children on the input asssitant that SmartCoding
			// registered itself on, we cleanup all remaining children (maybe by mistake or thoughtlessly).
			// Otherwise there is the risk that SmartCoding still holds references to the category which
			// SmartCoding has registered itself on. Since SmartCoding has it also registered within the input asssitant,
			// the category must be held alive by BOTH, the category and the input assistant, which the memory manager
			// cannot solve, therefore a memory leak. So child controls that cannot be removed must be disposed within
			// input assistant (they have theit eyes on the category and the category knows itself, that's why they can
			// be disposed)
			while (_tabControl.Controls.Count > 0)
			{
				// Index 0 is taken each time because RemoveAt shifts the remaining tab pages down.
				Control ctrl = _tabControl.Controls[0];
				_tabControl.Controls.RemoveAt(0);
				ctrl.Dispose();
			}

			//========================================================
			// free the text search tab
			if (_textSearchModel != null)
			{
				_textSearchModel.Clear();
				_textSearchModel = null;
			}
			if (_textSearchView != null)
			{
				_textSearchView.Clear();
				_textSearchView.Dispose();
				_textSearchView = null;
			}

			//========================================================
			// free category tabs
			_itemModel.SetRootNodes(null);

			// The scaled copies belong to this form and are disposed; the items' own images are
			// left alone.
			foreach (Image image in _ImageCache.Values)
			{
				image.Dispose();
			}
			_ImageCache.Clear();
			_itemsView.Clear();
			_itemsViewImages.Clear();
			_itemsViewTexts.Clear();
			_itemsViewCert.Clear();
			_categoryView.Clear();

			// free imageLists
			_imageList1.Dispose();
			_imageList2.Dispose();

			_itemsView.Dispose();
			_itemsViewImages.Dispose();
			_itemsViewTexts.Dispose();
			_itemsViewCert.Dispose();
			_categoryView.Dispose();

			// so we don't cause exception should user call a method after closing the form
			_itemModel = null;
			_itemsView = null;
			_itemsViewImages = null;
			_itemsViewTexts = null;
			_itemsViewCert = null;
			_categoryView = null;
			_target = null;

			//========================================================

			_comboBoxFilterTextSearch.Items.Clear();
			_comboBoxFilterTextSearch.Dispose();
			_comboBoxFilterTextSearch = null;

			_incompleteTimer.Dispose();
			_incompleteTimer = null;

			_categoryModel.ClearRootNodes();
			_categoryModel = null;

			_assistantScope = null;

			_htImageItems.Clear();
			_htTextsItems.Clear();
			_htCertItems.Clear();

			if (components != null)
			{
				components.Dispose();
				components = null;
			}

			base.OnClosed(e);
			DeleteDocumentationTempFile();
		}

		/// <summary>
		/// Any exception from the existence check or the deletion is swallowed, so cleanup never
		/// stops the close.
		/// </summary>
		private void DeleteDocumentationTempFile()
		{
			try
			{
				if (AuthFile.Exists(_stDocumentationTempFile))
				{
					AuthFile.Delete(_stDocumentationTempFile);
				}
			}
			catch {}
		}

		/// <summary>
		/// Always shows the documentation area and resets the form to the designed height. The
		/// minimum size becomes designed height by baseline width, and the maximum becomes 1500 by
		/// 1000; the option is persisted as true.
		/// </summary>
		private void UpdateShowDocumentation()
		{
			_documentationLabel.Visible = true;
			_documentationView.Visible = true;
			Height = _nLargeHeight;
			Size size = MinimumSize;
			size.Height = _nLargeHeight;
			size.Width = _nSmallWidth;
			MinimumSize = size;
			size = MaximumSize;
			size.Height = 1000;
			size.Width = 1500;
			MaximumSize = size;
			OptionsHelper.ShowDocumentation = true;
		}

		/// <summary>
		/// Shows the item's text documentation in the upper split panel and its inputs and outputs
		/// in the lower tree. With a null item or no text the upper panel collapses to zero. Text
		/// without inputs/outputs takes the full height. With both, the text gets one line height
		/// per line, up to half the container, and scrolls beyond that.
		/// </summary>
		private void UpdateDocumentation(IInputAssistantItem inputAssistantItem)
		{
			string stHtmlDocumentation = null;
			IEnumerable<IDocumentationItem> inputsOutputs = null;
			bool bHasInputsOutputs = false;
			if (inputAssistantItem != null)
			{
				// Items that implement IInputAssistantItemSupportsDocumentation replace
				// HtmlDocumentation with their Documentation text and also supply inputs and
				// outputs.
				stHtmlDocumentation = inputAssistantItem.HtmlDocumentation;
				IInputAssistantItemSupportsDocumentation item = inputAssistantItem as IInputAssistantItemSupportsDocumentation;
				if (item != null)
				{
					stHtmlDocumentation = item.Documentation;
					inputsOutputs = item.InputsOutputs;
					bHasInputsOutputs = inputsOutputs != null && inputsOutputs.ToLList().Count > 0; ;
				}
			}

			int splitComuntLength = _documentationSplitContainer.Height;
			if (stHtmlDocumentation == null)
			{
				_documentationSplitContainer.SplitterWidth = 1;
				_documentationSplitContainer.Panel1MinSize = 0;
				// Panel2MinSize is set to height minus one, so the empty upper panel cannot be
				// dragged open.
				_documentationSplitContainer.Panel2MinSize = splitComuntLength - 1;
				_documentationSplitContainer.SplitterDistance = 0;
			}
			else
			{
				_documentationSplitContainer.Panel1MinSize = 25;

				_commentTextBox.Text = APEnvironment.CreateToolTipService().ConvertReStructuredTextDocuCommentToPlainText(stHtmlDocumentation);

				// The line count comes from the raw documentation split on CRLF, not from the
				// converted plain text.
				string[] lines = stHtmlDocumentation.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				int nLinesCount = lines.Length;
				int iSingleLineHeight = TextRenderer.MeasureText("X", _commentTextBox.Font).Height;

				if (bHasInputsOutputs)
				{
					_documentationSplitContainer.Panel2MinSize = 25;
					_documentationSplitContainer.SplitterWidth = 4;

					// Example: 4 lines at 15 px = 60 against a 300 px container (half = 150) puts
					// the splitter at 60 with no scrollbar and locks Panel1 to 60. 12 lines = 180
					// exceeds 150, so the splitter sits at 150 with a vertical scrollbar.
					int iCommentHeight = iSingleLineHeight * nLinesCount;
					int iQTreeviewHeight = splitComuntLength / 2;

					if (iCommentHeight <= iQTreeviewHeight)
					{
						_documentationSplitContainer.SplitterDistance = iCommentHeight;
						_commentTextBox.ScrollBars = ScrollBars.None;
						_documentationSplitContainer.Panel1MinSize = iCommentHeight;
					}
					else
					{
						_documentationSplitContainer.SplitterDistance = iQTreeviewHeight;
						_commentTextBox.ScrollBars = ScrollBars.Vertical;
					}
				}
				else
				{
					_documentationSplitContainer.SplitterWidth = 1;
					_documentationSplitContainer.Panel1MinSize = 0;
					_documentationSplitContainer.Panel2MinSize = 0;
					_documentationSplitContainer.SplitterDistance = splitComuntLength;
				}
			}

			// A new model is assigned every time, so the lower tree is emptied whenever there are
			// no inputs or outputs.
			bool bHasOptionalInputs = HasOptionalInputs(inputsOutputs);
			InputsOutputsModel model = new InputsOutputsModel(bHasOptionalInputs);
			if (inputsOutputs != null)
			{
				foreach (IDocumentationItem io in inputsOutputs)
				{
					model.AddNode(new InputsOutputsNode(io, bHasOptionalInputs));
				}
			}
			_documentationView.Model = model;
		}

		/// <summary>
		/// True as soon as one input has a non-empty initial value; the flag shapes both the model
		/// and each node built from it.
		/// </summary>
		private bool HasOptionalInputs(IEnumerable<IDocumentationItem> inputsOutputs)
		{
			if (inputsOutputs != null)
			{
				foreach (IDocumentationItem io in inputsOutputs)
				{
					if (VarFlag.Input == io.KindOf && !String.IsNullOrEmpty(io.Initial))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// While the notice shows, the tab panel moves down by the notice label's height plus 8 px
		/// and shrinks by the same amount; hiding restores the baselines. Example: a 26 px label
		/// gives a 34 px shift.
		/// </summary>
		void ShowIncompleteIndication(bool bShow)
		{
			int iDelta = bShow ? _incompleteLabel.Height + 8 : 0;
			_incompletePictureBox.Visible = bShow;
			_incompleteLabel.Visible = bShow;
			_tabPanel.Location = new Point(_tabPanel.Left, _nOriginalY + iDelta);
			_tabPanel.Height = _nOriginalHeight - iDelta;
		}

		/// <summary>
		/// Keeps rToAdjust's size and moves it so its center matches rect's center, using integer
		/// halves. Example: 40x20 centered in (0,0,100,60) becomes (30,20,40,20). rect is passed by
		/// ref but is not modified.
		/// </summary>
		void Center(ref Rectangle rToAdjust, ref Rectangle rect)
		{
			Point ptRect = new Point(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2));
			Rectangle rNew = new Rectangle(ptRect.X - (rToAdjust.Width / 2), ptRect.Y - (rToAdjust.Height / 2),
				rToAdjust.Width, rToAdjust.Height);
			rToAdjust = rNew;
		}

		/// <summary>
		/// Owner-draws each image entry. It scales the item's image into the area above the caption
		/// and caches scaled copies. When the entry is selected it overlays a translucent
		/// highlight, then draws the caption with ellipsis trimming.
		/// </summary>
		private void _itemsViewImages_DrawItem(
			object sender,
			System.Windows.Forms.DrawListViewItemEventArgs e
		)
		{
			// The caption strip is one font height tall, doubled when the text is wider than the
			// entry bounds.
			int iHeight = _itemsViewImages.Font.Height;
			SizeF sizeF = e.Graphics.MeasureString(e.Item.Text, _itemsViewImages.Font);
			if (sizeF.Width > e.Bounds.Width)
			{
				iHeight *= 2;
			}

			// test if height of CalcText larger as available space
			if (e.Bounds.Height <= iHeight)
			{
				return;
			}

			Rectangle rText = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
			Rectangle rImage = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - iHeight);

			// In large-icon mode a fixed 128 px tall cell is used instead of the reported bounds.
			if (View.LargeIcon == _itemsViewImages.View)
			{
				rText = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, 128);
				rImage = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, 128 - iHeight);
			}

			// rCalcText is the caption strip: inset 2 px on each side and placed directly below
			// the image area.
			Rectangle rOriginalSize = new Rectangle();
			Rectangle rCalcText = rText;
			rCalcText.X += 2;
			rCalcText.Width -= 4;
			rCalcText.Y += rImage.Height;
			rCalcText.Height = iHeight;

			e.DrawBackground();

			IInputAssistantItem6 inputAssistantItem = _htImageItems[e.Item.Text] as IInputAssistantItem6;

			Image image = null;
			if ((null != inputAssistantItem) && (null != inputAssistantItem.Image))
			{
				image = inputAssistantItem.Image;
				GraphicsUnit units = GraphicsUnit.Pixel;
				rOriginalSize = Rectangle.Truncate(image.GetBounds(ref units));
				// x and y are the ratios of image size to available size, and the larger ratio
				// above 1 scales both sides so the aspect ratio is kept. Example: 256x128 into
				// 100x100 gives x=2.56 and y=1.28, so the image becomes 100x50. Equal ratios above
				// 1 fill the area exactly; images that fit keep their size.
				double x = (rOriginalSize.Width * 1.0) / rImage.Width;
				double y = (rOriginalSize.Height * 1.0) / rImage.Height;
				if ((x > y) && (x > 1))
				{
					rOriginalSize.Width = (int)(rOriginalSize.Width / x);
					rOriginalSize.Height = (int)(rOriginalSize.Height / x);
				}
				else if ((y > x) && (y > 1))
				{
					rOriginalSize.Width = (int)(rOriginalSize.Width / y);
					rOriginalSize.Height = (int)(rOriginalSize.Height / y);
				}
				else if ((x > 1) || (y > 1))
				{
					rOriginalSize.Width = (int)(rOriginalSize.Width / x);
					rOriginalSize.Height = (int)(rOriginalSize.Height / y);
				}
				Center(ref rOriginalSize, ref rImage);
				Image imageToDraw = image;
				// A scaled copy is made once per item and reused from _ImageCache on later paints;
				// images that fit are drawn directly.
				if (x > 1 || y > 1)
				{
					if (!_ImageCache.TryGetValue(inputAssistantItem, out imageToDraw))
					{
						Bitmap bitmap = new Bitmap(rOriginalSize.Width, rOriginalSize.Height);
						Graphics graphics = Graphics.FromImage(bitmap);
						graphics.DrawImage(image, 0, 0, rOriginalSize.Width, rOriginalSize.Height);
						graphics.Dispose();
						imageToDraw = bitmap;
						_ImageCache.Add(inputAssistantItem, imageToDraw);
					}
				}
				e.Graphics.DrawImage(imageToDraw, rOriginalSize);
			}

			bool bSelected = false;
			if (e.Item.Selected)
			{
				// The selection uses the same blue at half opacity over the image and fully opaque
				// behind the caption; the caption is then drawn in white.
				Color color = Color.FromArgb(128, 51, 153, 255);
				Brush transBrush = new SolidBrush(color);
				Brush brush = new SolidBrush(Color.FromArgb(255, 51, 153, 255));
				if (image != null)
				{
					e.Graphics.FillRectangle(transBrush, rOriginalSize);
				}
				e.Graphics.FillRectangle(brush, rCalcText);
				bSelected = true;
			}
			StringFormat sFormatCalcText = new StringFormat();
			sFormatCalcText.Trimming = StringTrimming.EllipsisCharacter;
			sFormatCalcText.Alignment = StringAlignment.Center;
			sFormatCalcText.LineAlignment = StringAlignment.Far;
			e.Graphics.DrawString(e.Item.Text, _itemsViewImages.Font,
				new SolidBrush(bSelected ? Color.White : Color.Black), rCalcText, sFormatCalcText);
		}

		/// <summary>
		/// Rebuilds the categories tab for the selected category. It decides tree versus flat
		/// display, refreshes the variables filter combo, hands the category to _itemModel, and
		/// fills the matching ListView for image, text-list and certificate categories. The finally
		/// block always ends the tree update, restores the cursor and resets the namespace and
		/// structured-view checkboxes.
		/// </summary>
		private void UpdateItems()
		{
			if (_itemModel == null)
			{
				return;
			}

			IInputAssistantCategory category = null;
			try
			{
				_bInUpdateItems = true;
				category = SelectedCategory;

				IInputAssistantCategory2 category2 = category as IInputAssistantCategory2;
				bool structuredView = _structuredViewCheckBox.Checked;
				// Categories flagged FORCE_SHOW_ROOTLINES are always displayed structured,
				// whatever the checkbox says.
				if (category2 != null && !structuredView && category2.GetFlag(CategoryFlags.FORCE_SHOW_ROOTLINES))
				{
					structuredView = true;
				}

				Cursor = Cursors.WaitCursor;
				_itemsView.BeginUpdate();
				_itemsView.ShowRootLines = structuredView;

				Filter categoryFilter = Filter.NONE;
				IVariablesInputAssistantCategory2 variablesCategory2 = category as IVariablesInputAssistantCategory2;
				// For variables categories with VARIABLES_FILTER_EX the filter combo is rebuilt on
				// every call and the persisted filter is reselected, defaulting to None;
				// _bInUpdateItems keeps the combo's change handler from reacting.
				if (variablesCategory2 != null && variablesCategory2.GetFlag(CategoryFlags.VARIABLES_FILTER_EX))
				{
					_comboBoxFilterCategories.Items.Clear();
					CategoryFilterItem filterItem = new CategoryFilterItem(Filter.NONE, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "None"));
					_comboBoxFilterCategories.Items.Add(filterItem);
					_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.VAR_LOCAL, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LocalVariables")));
					_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.VAR_GLOBAL, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GlobalVariables")));
					_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.VAR_INPUT, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Inputs")));
					_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.VAR_OUTPUT, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Outputs")));
					_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.VAR_IN_OUT, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Mappings")));
					_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.PARAMETER, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Parameter")));
					_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.VAR_CONSTANT, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Constants")));
					_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.VAR_ADDRESS, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address")));
					categoryFilter = OptionsHelper.GetCategoryFilter(category);
					_comboBoxFilterCategories.SelectedItem = filterItem;
					foreach (CategoryFilterItem variableFilterItem in _comboBoxFilterCategories.Items)
					{
						if (variableFilterItem.Filter == categoryFilter)
						{
							_comboBoxFilterCategories.SelectedItem = variableFilterItem;
							break;
						}
					}
					_labelFilterCategories.Visible = true;
					_comboBoxFilterCategories.Visible = true;
				}
				else
				{
					_labelFilterCategories.Visible = false;
					_comboBoxFilterCategories.Visible = false;
				}

				// Every variables category receives a filter; it is Filter.NONE unless the
				// extended filter combo was shown.
				if (variablesCategory2 != null)
				{
					variablesCategory2.SetFilter(categoryFilter);
				}

				// The item model is updated for every category type, including those displayed
				// through a ListView.
				_itemModel.SetCategory(category, structuredView, _assistantScope);

				if (category != null && category is IInputAssistantImageListCategory)
				{
					_itemsView.Visible = false;
					_itemsViewTexts.Visible = false;
					_itemsViewCert.Visible = false;
					_itemsViewImages.Visible = true;
					_itemsViewImages.Items.Clear();

					foreach (Image image in _ImageCache.Values)
					{
						image.Dispose();
					}
					_ImageCache.Clear();
					_htImageItems.Clear();
					// Both image lists get one information icon, added once; every entry uses
					// index 0 because the real picture is owner-drawn.
					if (_imageList1.Images.Count == 0)
					{
						_imageList1.Images.Add(Bitmap.FromHicon(SystemIcons.Information.Handle));
						_imageList2.Images.Add(Bitmap.FromHicon(SystemIcons.Information.Handle));
					}
					// Hashtable.Add throws on a duplicate key, so item names must be unique within
					// an image category; the finally block still runs if it throws.
					foreach (IInputAssistantItem6 item in category.GetItems(false, 0, Guid.Empty))
					{
						_itemsViewImages.Items.Add(item.Name, 0);
						_htImageItems.Add(item.Name, item);
					}
				}
				else if (category != null && category is IInputAssistantTextListCategory)
				{
					_itemsView.Visible = false;
					_itemsViewTexts.Visible = true;
					_itemsViewCert.Visible = false;
					_itemsViewImages.Visible = false;

					_itemsViewTexts.View = View.Details;
					_itemsViewTexts.GridLines = true;
					_itemsViewTexts.FullRowSelect = true;
					_itemsViewTexts.Columns.Clear();
					_itemsViewTexts.Columns.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextListID"), 120);
					_itemsViewTexts.Columns.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextListDefault"), 400);
					_itemsViewTexts.Items.Clear();

					_htTextsItems.Clear();
					string[] aItems = new string[3];
					foreach (IInputAssistantItem6 item in category.GetItems(false, 0, Guid.Empty))
					{
						// Each row shows Origin as the ID and Name as the default text. Origin
						// also keys _htTextsItems, so it must be unique within the category.
						aItems[0] = item.Origin;
						aItems[1] = item.Name;
						ListViewItem listItem = new ListViewItem(aItems);
						_itemsViewTexts.Items.Add(listItem);
						_htTextsItems.Add(item.Origin, item);
					}
				}
				else if (category != null && category is IInputAssistantCertificateCategory)
				{
					_itemsView.Visible = false;
					_itemsViewTexts.Visible = false;
					_itemsViewCert.Visible = true;
					_itemsViewImages.Visible = false;

					_itemsViewCert.View = View.Details;
					_itemsViewCert.GridLines = true;
					_itemsViewCert.FullRowSelect = true;
					_itemsViewCert.Columns.Clear();
					_itemsViewCert.Columns.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CertNum"), 40);
					_itemsViewCert.Columns.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CertInfo"), 180);
					_itemsViewCert.Columns.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CertName"), 140);
					_itemsViewCert.Columns.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CertThumb"), 300);
					_itemsViewCert.Items.Clear();

					foreach (Image image in _ImageCache.Values)
					{
						image.Dispose();
					}

					IInputAssistantCertificateCategory certsCategory = category as IInputAssistantCertificateCategory;
					Bitmap[] images = certsCategory.GetCertImg();
					// Certificate icons are loaded only while _imageList3 is empty, so later
					// visits keep the first set.
					if (_imageList3.Images.Count == 0)
					{
						foreach (Bitmap bmp in images)
							_imageList3.Images.Add(bmp);
					}
					_htCertItems.Clear();
					// Name and thumbprint are filled in only when a certificate is present.
					foreach (IInputAssistantItemCert certItem in category.GetItems(false, 0, Guid.Empty))
					{
						string[] aItems = new string[4];
						int imageIndex = -1;
						aItems[0] = certItem.CertID;
						aItems[1] = certItem.CertInfo;//issuedFrom
						if (certItem.Cert != null)
						{
							aItems[2] = certItem.Cert.GetNameInfo(X509NameType.SimpleName, false);
							aItems[3] = certItem.Cert.Thumbprint;
						}
						// An item's icon index is used only when it lies inside _imageList3;
						// otherwise the row has no image.
						if (_imageList3.Images.Count > 0 && certItem.CertImageIndex >= 0 && certItem.CertImageIndex < _imageList3.Images.Count)
						{
							imageIndex = certItem.CertImageIndex;
						}
						ListViewItem listItem;
						if (imageIndex != -1)
						{
							listItem = new ListViewItem(aItems, imageIndex);
						}
						else
						{
							listItem = new ListViewItem(aItems);
						}
						_itemsViewCert.Items.Add(listItem);
						// With duplicate CertIDs the lookup keeps the first item, while every item
						// still gets its own row.
						if (!_htCertItems.ContainsKey(certItem.CertID))
						{
							_htCertItems.Add(certItem.CertID, certItem);
						}
					}
				}
				else
				{
					_itemsView.Visible = true;
					_itemsViewTexts.Visible = false;
					_itemsViewCert.Visible = false;
					_itemsViewImages.Visible = false;
				}
			}
			finally
			{
				_itemsView.EndUpdate();
				Cursor = Cursors.Default;
				// The namespace checkbox stays disabled until an item selection re-enables it in
				// UpdateCheckBoxes.
				_checkBoxInsertWithNamespace.Enabled = false;
				if (category != null)
				{
					// Structured view is offered only when the category allows it and does not
					// force root lines.
					bool structuredView = category.EnableStructuredView;
					IInputAssistantCategory2 category2 = category as IInputAssistantCategory2;
					if (category2 != null && category2.GetFlag(CategoryFlags.FORCE_SHOW_ROOTLINES))
					{
						structuredView = false;
					}
					_structuredViewCheckBox.Enabled = structuredView;
				}
				else
				{
					_structuredViewCheckBox.Enabled = false;
				}
				_bInUpdateItems = false;
			}
		}

		/// <summary>
		/// Walks depth-first from node, or from the roots when node is null. Non-selectable items
		/// are expanded and descended into. The first selectable item found is stored in
		/// nodeToSelect, which is set only while it is still null.
		/// </summary>
		private void ExpandItems(TreeTableViewNode node, ref TreeTableViewNode nodeToSelect)
		{
			TreeTableViewNodeCollection nodes = node != null ? node.Nodes : _itemsView.Nodes;
			System.Diagnostics.Debug.Assert(nodes != null);
			foreach (TreeTableViewNode child in nodes)
			{
				InputAssistantItemNode modelNode = _itemsView.GetModelNode(child) as InputAssistantItemNode;
				if (modelNode != null)
				{
					if (modelNode.Item != null)
					{
						if (modelNode.Item.Selectable)
						{
							if (nodeToSelect == null)
							{
								nodeToSelect = child;
							}
						}
						else
						{
							child.Expand();
							ExpandItems(child, ref nodeToSelect);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the category behind the first selected category node. Failing that, it returns
		/// the target's category when the target offers exactly one, and null otherwise.
		/// </summary>
		private IInputAssistantCategory SelectedCategory
		{
			get
			{
				if (_categoryView.SelectedNodes.Count > 0)
				{
					TreeTableViewNode node = _categoryView.SelectedNodes[0];
					InputAssistantCategoryNode modelNode = _categoryView.GetModelNode(node) as InputAssistantCategoryNode;
					if (modelNode != null)
					{
						return modelNode.Category;
					}
				}
				// If there is no selected category try to get the only one of the target.
				// This may happen for example when using text search with one selected filter,
				// so that the category view is invisible and does not transfer the selection.
				if (_target != null)
				{
					IInputAssistantCategory[] categories = _target.GetInputAssistantCategories();
					if (categories != null && categories.Length == 1)
					{
						return categories[0];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The visible ListViews are checked first, mapping the first selected row's text through
		/// that view's lookup table; the tree view is checked last. Hidden views are skipped even
		/// if they still hold a selection.
		/// </summary>
		private IInputAssistantItem SelectedCategoryViewItem
		{
			get
			{
				if (_itemsViewImages.Visible && _itemsViewImages.SelectedItems.Count > 0)
				{
					string stItem = _itemsViewImages.SelectedItems[0].Text;
					return _htImageItems[stItem] as IInputAssistantItem6;
				}
				if (_itemsViewTexts.Visible && _itemsViewTexts.SelectedItems.Count > 0)
				{
					string stItem = _itemsViewTexts.SelectedItems[0].Text;
					return _htTextsItems[stItem] as IInputAssistantItem6;
				}
				if (_itemsViewCert.Visible && _itemsViewCert.SelectedItems.Count > 0)
				{
					string stCertID = _itemsViewCert.SelectedItems[0].Text;
					return _htCertItems[stCertID] as IInputAssistantItem;
				}
				if (_itemsView.SelectedNodes.Count > 0)
				{
					TreeTableViewNode node = _itemsView.SelectedNodes[0];
					InputAssistantItemNode modelNode = _itemsView.GetModelNode(node) as InputAssistantItemNode;
					if (modelNode != null)
					{
						return modelNode.Item;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the selected tree item and its ancestors, root first; the result is empty when
		/// nothing is selected.
		/// </summary>
		private IEnumerable<IInputAssistantItem> SelectedCategoryViewItemPath
		{
			get
			{
				if (_itemsView.SelectedNodes.Count > 0)
				{
					TreeTableViewNode node = _itemsView.SelectedNodes[0];
					InputAssistantItemNode modelNode = _itemsView.GetModelNode(node) as InputAssistantItemNode;
					return GetSelectedCategoryViewItemPath(modelNode);
				}
				else
				{
					return new IInputAssistantItem[0];
				}
			}
		}

		/// <summary>
		/// Recurses through Parent until the parent is not an InputAssistantItemNode, then adds
		/// items while unwinding, so the root ends up first.
		/// </summary>
		private void CollectSelectedCategoryViewItemPath(List<IInputAssistantItem> lstPath, InputAssistantItemNode childModelNode)
		{
			if (childModelNode != null)
			{
				InputAssistantItemNode parentModelNode = childModelNode.Parent as InputAssistantItemNode;
				CollectSelectedCategoryViewItemPath(lstPath, parentModelNode);
				lstPath.Add(childModelNode.Item);
			}
		}

		private IEnumerable<IInputAssistantItem> GetSelectedCategoryViewItemPath(InputAssistantItemNode childModelNode)
		{
			List<IInputAssistantItem> lstPath = new List<IInputAssistantItem>();
			CollectSelectedCategoryViewItemPath(lstPath, childModelNode);
			return lstPath;
		}

		private IInputAssistantItem SelectedTextSearchItem
		{
			get
			{
				TreeTableViewNode node = _textSearchView.SelectedNodes.Count > 0 ? _textSearchView.SelectedNodes[0] : null;
				TextSearchItemNode modelNode = _textSearchView.GetModelNode(node) as TextSearchItemNode;
				if (modelNode == null)
				{
					return null;
				}
				return modelNode.Item;
			}
		}

		private TextSearchItemNode SelectedTextSearchNode
		{
			get
			{
				TreeTableViewNode node = _textSearchView.SelectedNodes.Count > 0 ? _textSearchView.SelectedNodes[0] : null;
				return _textSearchView.GetModelNode(node) as TextSearchItemNode;
			}
		}

		/// <summary>
		/// Finds the signature that the item would be called with and whether it is callable.
		/// Signature items give theirs directly, variables give their type's signature, and
		/// accesses give one only when the base type is a function block. Any other item returns
		/// null, with bIsCallable true and pcc null.
		/// </summary>
		private ISignature GetCallingSignature(IInputAssistantItem item, out IPreCompileContext pcc, out bool bIsCallable)
		{
			bIsCallable = true;
			pcc = null;

			// TextEditor READ_VARIABLES FB
			ISignatureInputAssistantItem sigItem = item as ISignatureInputAssistantItem;
			if (sigItem != null)
			{
				pcc = sigItem.PreCompileContext;
				ISignature sig = sigItem.Signature;
				bIsCallable = LmmUtils.IsSignatureCallable(pcc, sig);
				return sig;
			}

			// TextEditor READ_VARIABLES FUB_INSTANCE
			IVariableInputAssistantItem varItem = item as IVariableInputAssistantItem;
			if (varItem != null)
			{
				pcc = varItem.PreCompileContext;
				// A variable without a type passes a null type to FindSignature.
				IType type = varItem.Variable?.Type;
				ISignature sig = LmmUtils.FindSignature(pcc, type);
				bIsCallable = LmmUtils.IsSignatureCallable(pcc, sig);
				return sig;
			}

			// TextEditor READ_VARIABLES FBA
			AccessInputAssistantItem accessItem = item as AccessInputAssistantItem;
			if (accessItem != null)
			{
				pcc = accessItem.PreCompileContext;
				IType baseType = accessItem.BaseType;
				if (baseType != null && baseType.Class == TypeClass.FB)
				{
					// Without a precompile context no lookup is made and the signature is null.
					ISignature sig = pcc != null ? LmmUtils.FindSignature(pcc, baseType) : null;
					bIsCallable = LmmUtils.IsSignatureCallable(pcc, sig);
					return sig;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns false, keeping the dialog open, when nothing or a non-selectable item is
		/// selected. Otherwise it builds the argument and item texts and inserts them; exceptions
		/// from the target are swallowed and true is still returned.
		/// </summary>
		private bool InsertIntoTarget()
		{
			IInputAssistantItem item = GetSelectedItem();
			if (item == null || !item.Selectable)
				return false;

			string stArgText = GetItemArgText(item);

			string stItemText = GetItemText(item);

			try
			{
				InsertIntoTarget(item, stArgText, stItemText);
			}
			catch
			{
			}
			return true;
		}

		/// <summary>
		/// Prefers the richest target interface, and only when a category is known.
		/// IInputAssistantTarget4 receives text, arguments, category and item, and
		/// IInputAssistantTarget3 receives text, arguments and category. Any other target gets one
		/// combined string.
		/// </summary>
		private void InsertIntoTarget(IInputAssistantItem selectedItem, string stArgText, string stItemText)
		{
			IInputAssistantCategory2 category = GetSelectedCategory2();

			if (category != null)
			{
				IInputAssistantTarget4 target4 = _target as IInputAssistantTarget4;
				if (target4 != null)
				{
					target4.InputAssistantCompleted(stItemText, stArgText, category, selectedItem);
					return;
				}
			}

			if (category != null)
			{
				IInputAssistantTarget3 target3 = _target as IInputAssistantTarget3;
				if (target3 != null)
				{
					target3.InputAssistantCompleted(stItemText, stArgText, category);
					return;
				}
			}

			// On the text search tab the result's category is passed as the qualifying category,
			// so a search result must be selected here.
			string stInsertionText = GetSelectedInsertionText(SelectedCategory, _tabControl.SelectedIndex == OptionsHelper.nTABINDEX_TEXTSEARCH ? SelectedTextSearchNode.Category : null, selectedItem, stArgText, stItemText);
			_target.InputAssistantCompleted(stInsertionText);
		}

		/// <summary>
		/// Chooses the text by category kind. A default-image category gives a fixed marker, and
		/// certificates give the certificate's simple name or an empty string. Image and text-list
		/// categories give Category.Name or Category.Origin, preferring the text search category's
		/// name. Anything else gives item text plus arguments. Example: image category Icons with
		/// item Logo yields Icons.Logo.
		/// </summary>
		private static string GetSelectedInsertionText(IInputAssistantCategory selectedCategory, IInputAssistantCategory selectedTextSearchCategory, IInputAssistantItem selectedItem, string stArgText, string stItemText)
		{
			if (selectedCategory is IInputAssistantImageDefaultCategory)
			{
				return "<default>";
			}
			if (selectedCategory is IInputAssistantImageListCategory)
			{
				if (selectedTextSearchCategory != null)
				{
					return selectedTextSearchCategory.Name + "." + stItemText;
				}
				else
				{
					return selectedCategory.Name + "." + stItemText;
				}
			}
			if (selectedCategory is IInputAssistantTextListCategory)
			{
				IInputAssistantItem3 item = selectedItem as IInputAssistantItem3;
				if (selectedTextSearchCategory != null)
				{
					return selectedTextSearchCategory.Name + "." + item.Origin;
				}
				else
				{
					return selectedCategory.Name + "." + item.Origin;
				}
			}
			if (selectedCategory is IInputAssistantCertificateCategory)
			{
				IInputAssistantItemCert certItem = selectedItem as IInputAssistantItemCert;
				if (certItem.Cert != null)
				{
					return certItem.Cert.GetNameInfo(X509NameType.SimpleName, false);
				}
				else
				{
					return String.Empty;
				}
			}
			return stItemText + stArgText;
		}

		/// <summary>
		/// On the text search tab with a result selected, the result's own category is used;
		/// otherwise the category view's selection.
		/// </summary>
		private IInputAssistantCategory2 GetSelectedCategory2()
		{
			if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_TEXTSEARCH)
			{
				TextSearchItemNode selectedTextSearchNode = SelectedTextSearchNode;
				if (selectedTextSearchNode != null && selectedTextSearchNode.Item != null)
				{
					return selectedTextSearchNode.Category as IInputAssistantCategory2;
				}
			}
			return SelectedCategory as IInputAssistantCategory2;
		}

		/// <summary>
		/// Starts from QualifiedName. If the namespace box is enabled but unchecked, the GVL prefix
		/// and its dot are removed from unlocked GVL items. A namespace prefix is added when the
		/// box is enabled and checked, or disabled for a locked item, unless the text already
		/// starts with it. Example: GVL.x with prefix GVL, box enabled and unchecked, gives x.
		/// </summary>
		private string GetItemText(IInputAssistantItem selectedItem)
		{
			string stText = selectedItem.QualifiedName;
			IInputAssistantItem5 item5 = selectedItem as IInputAssistantItem5;
			if (item5 != null)
			{
				if (_checkBoxInsertWithNamespace.Enabled && !_checkBoxInsertWithNamespace.Checked && item5.GetFlag(ItemFlags.GVL) && !item5.GetFlag(ItemFlags.LOCKED))
				{
					stText = stText.Replace(item5.GVLPrefix + ".", "");
				}

				if ((_checkBoxInsertWithNamespace.Enabled && _checkBoxInsertWithNamespace.Checked) ||
					(!_checkBoxInsertWithNamespace.Enabled && item5.GetFlag(ItemFlags.LOCKED)))
				{
					string stNamspace = item5.Namespace;
					if (!string.IsNullOrEmpty(stNamspace) && !stText.StartsWith(stNamspace + "."))
					{
						stText = stNamspace + "." + stText;
					}
				}
			}
			return stText;
		}

		private IInputAssistantItem GetSelectedItem()
		{
			if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_CATEGORIES)
			{
				return SelectedCategoryViewItem;
			}
			else
			{
				return SelectedTextSearchItem;
			}
		}

		/// <summary>
		/// In a declaration editor, signature items get their generic placeholder text followed by
		/// function block init arguments. Call arguments are appended only when the arguments box
		/// is enabled and checked and the category is not an image list.
		/// </summary>
		private string GetItemArgText(IInputAssistantItem selectedItem)
		{
			string stArgText = "";

			// append GenericArgPlaceholders and initial values of FBs after code eddition
			if (InDeclaration)
			{
				ISignatureInputAssistantItem item2 = selectedItem as ISignatureInputAssistantItem;
				if (item2 != null)
				{
					stArgText += LmmUtils.GetGenericArgPlaceholder(item2.Signature);
					stArgText += FBInitArgumentsFormatter.GetFbInitArguments(item2.PreCompileContext, item2.Signature);
				}
			}

			bool categoyIsIImageListCat = SelectedCategory is IInputAssistantImageListCategory;

			// append arguments after code eddition
			if (_argumentsCheckBox.Enabled && _argumentsCheckBox.Checked && (!categoyIsIImageListCat))
			{
				stArgText += GetFbCallArguments(selectedItem);
			}

			return stArgText;
		}

		/// <summary>
		/// Properties get no arguments. Aliases are resolved before the formatter is chosen by POU
		/// type, and formatters implementing IInputAssistantArgumentsFormatter3 also receive the
		/// owning application GUID. The result is empty without a signature or a formatter.
		/// </summary>
		private string GetFbCallArguments(IInputAssistantItem selectedItem)
		{
			IPreCompileContext pcc;
			bool bIsCallable;
			ISignature signature = GetCallingSignature(selectedItem, out pcc, out bIsCallable);
			if (signature != null && !signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				signature = LmmUtils.ResolveAlias(pcc, signature);
				IInputAssistantArgumentsFormatter formatter = GetArgumentFormatterForSignature(signature);
				if (formatter != null)
				{
					IInputAssistantArgumentsFormatter3 formatter3 = formatter as IInputAssistantArgumentsFormatter3;
					if (formatter3 != null)
					{
						return formatter3.FormatString(signature, ObjectApplicationGuid);
					}
					return formatter.FormatString(signature);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Maps the operator to one of the target's formatters: SimpleCall and SimpleCallVarargs
		/// use the function block formatter, and Call uses the function formatter. Operators not
		/// listed get null.
		/// </summary>
		private IInputAssistantArgumentsFormatter GetArgumentFormatterForSignature(ISignature signature)
		{
			switch (signature.POUType)
			{
				case Operator.Program:
					{
						return _target.ProgramArgumentsFormatter;
					}
				case Operator.SimpleCall:
				case Operator.SimpleCallVarargs:
					{
						return _target.FunctionBlockArgumentsFormatter;
					}
				case Operator.Call:
					{
						return _target.FunctionArgumentsFormatter;
					}
				case Operator.Action:
					{
						return _target.ActionArgumentsFormatter;
					}
				case Operator.Method:
					{
						return _target.MethodArgumentsFormatter;
					}
			}
			return null;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Texts, positions and sizes come from the form's resource file through ApplyResources.
		/// All event wiring is done here, except for the two column handlers attached in the
		/// constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputAssistantDialog));
			this._incompleteTimer = new System.Windows.Forms.Timer(this.components);
			this._contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._largeIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._smallIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._imageList2 = new System.Windows.Forms.ImageList(this.components);
			this._imageList1 = new System.Windows.Forms.ImageList(this.components);
			this._documentationLabel = new System.Windows.Forms.Label();
			this._tabPanel = new System.Windows.Forms.Panel();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._tabPageTextSearch = new System.Windows.Forms.TabPage();
			this._labelFilterTextSearch = new System.Windows.Forms.Label();
			this._comboBoxFilterTextSearch = new System.Windows.Forms.ComboBox();
			this._textSearchView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._resultLabelTextSearch = new System.Windows.Forms.Label();
			this._findWhatTextBox = new System.Windows.Forms.TextBox();
			this._tabPageCategories = new System.Windows.Forms.TabPage();
			this._itemsViewCert = new System.Windows.Forms.ListView();
			this._imageList3 = new System.Windows.Forms.ImageList(this.components);
			this._itemsViewTexts = new System.Windows.Forms.ListView();
			this._labelFilterCategories = new System.Windows.Forms.Label();
			this._comboBoxFilterCategories = new System.Windows.Forms.ComboBox();
			this._structuredViewCheckBox = new System.Windows.Forms.CheckBox();
			this._itemsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._categoryView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._itemsViewImages = new System.Windows.Forms.ListView();
			this._checkBoxInsertWithNamespace = new System.Windows.Forms.CheckBox();
			this._argumentsCheckBox = new System.Windows.Forms.CheckBox();
			this._incompletePictureBox = new System.Windows.Forms.PictureBox();
			this._incompleteLabel = new System.Windows.Forms.Label();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._documentationSplitContainer = new System.Windows.Forms.SplitContainer();
			this._documentationView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._btAddLibrary = new System.Windows.Forms.Button();
			this._commentTextBox = new PELTELOR.ElreVia.InputAssistant.ReadonlyTextBox();
			this._contextMenuStrip1.SuspendLayout();
			this._tabPanel.SuspendLayout();
			this._tabControl.SuspendLayout();
			this._tabPageTextSearch.SuspendLayout();
			this._tabPageCategories.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._incompletePictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._documentationSplitContainer)).BeginInit();
			this._documentationSplitContainer.Panel1.SuspendLayout();
			this._documentationSplitContainer.Panel2.SuspendLayout();
			this._documentationSplitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// _incompleteTimer
			// 
			this._incompleteTimer.Interval = 1000;
			this._incompleteTimer.Tick += new System.EventHandler(this._incompleteTimer_Tick);
			// 
			// _contextMenuStrip1
			// 
			this._contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._viewToolStripMenuItem});
			this._contextMenuStrip1.Name = "_contextMenuStrip1";
			resources.ApplyResources(this._contextMenuStrip1, "_contextMenuStrip1");
			// 
			// _viewToolStripMenuItem
			// 
			this._viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._largeIconsToolStripMenuItem,
            this._smallIconsToolStripMenuItem});
			this._viewToolStripMenuItem.Name = "_viewToolStripMenuItem";
			resources.ApplyResources(this._viewToolStripMenuItem, "_viewToolStripMenuItem");
			// 
			// _largeIconsToolStripMenuItem
			// 
			this._largeIconsToolStripMenuItem.Name = "_largeIconsToolStripMenuItem";
			resources.ApplyResources(this._largeIconsToolStripMenuItem, "_largeIconsToolStripMenuItem");
			this._largeIconsToolStripMenuItem.Click += new System.EventHandler(this.largeIconsToolStripMenuItem_Click);
			// 
			// _smallIconsToolStripMenuItem
			// 
			this._smallIconsToolStripMenuItem.Name = "_smallIconsToolStripMenuItem";
			resources.ApplyResources(this._smallIconsToolStripMenuItem, "_smallIconsToolStripMenuItem");
			this._smallIconsToolStripMenuItem.Click += new System.EventHandler(this.smallIconsToolStripMenuItem_Click);
			// 
			// _imageList2
			// 
			this._imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this._imageList2, "_imageList2");
			this._imageList2.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _imageList1
			// 
			this._imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this._imageList1, "_imageList1");
			this._imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _documentationLabel
			// 
			resources.ApplyResources(this._documentationLabel, "_documentationLabel");
			this._documentationLabel.Name = "_documentationLabel";
			// 
			// _tabPanel
			// 
			resources.ApplyResources(this._tabPanel, "_tabPanel");
			this._tabPanel.Controls.Add(this._tabControl);
			this._tabPanel.Name = "_tabPanel";
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._tabPageTextSearch);
			this._tabControl.Controls.Add(this._tabPageCategories);
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._tabControl.SelectedIndexChanged += new System.EventHandler(this.OnSelectedTabIndexChanged);
			// 
			// _tabPageTextSearch
			// 
			this._tabPageTextSearch.Controls.Add(this._labelFilterTextSearch);
			this._tabPageTextSearch.Controls.Add(this._comboBoxFilterTextSearch);
			this._tabPageTextSearch.Controls.Add(this._textSearchView);
			this._tabPageTextSearch.Controls.Add(this._resultLabelTextSearch);
			this._tabPageTextSearch.Controls.Add(this._findWhatTextBox);
			resources.ApplyResources(this._tabPageTextSearch, "_tabPageTextSearch");
			this._tabPageTextSearch.Name = "_tabPageTextSearch";
			this._tabPageTextSearch.UseVisualStyleBackColor = true;
			// 
			// _labelFilterTextSearch
			// 
			resources.ApplyResources(this._labelFilterTextSearch, "_labelFilterTextSearch");
			this._labelFilterTextSearch.AutoEllipsis = true;
			this._labelFilterTextSearch.Name = "_labelFilterTextSearch";
			// 
			// _comboBoxFilterTextSearch
			// 
			resources.ApplyResources(this._comboBoxFilterTextSearch, "_comboBoxFilterTextSearch");
			this._comboBoxFilterTextSearch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxFilterTextSearch.ForeColor = System.Drawing.SystemColors.WindowFrame;
			this._comboBoxFilterTextSearch.FormattingEnabled = true;
			this._comboBoxFilterTextSearch.Name = "_comboBoxFilterTextSearch";
			this._comboBoxFilterTextSearch.SelectedValueChanged += new System.EventHandler(this.OnComboBoxTextSearchFilterSelectedValueChanged);
			// 
			// _textSearchView
			// 
			this._textSearchView.AllowColumnReorder = false;
			resources.ApplyResources(this._textSearchView, "_textSearchView");
			this._textSearchView.AutoRestoreSelection = false;
			this._textSearchView.BackColor = System.Drawing.SystemColors.Window;
			this._textSearchView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._textSearchView.DoNotShrinkColumnsAutomatically = false;
			this._textSearchView.ForceFocusOnClick = false;
			this._textSearchView.GridLines = false;
			this._textSearchView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._textSearchView.HideSelection = false;
			this._textSearchView.ImmediateEdit = false;
			this._textSearchView.Indent = 20;
			this._textSearchView.KeepColumnWidthsAdjusted = false;
			this._textSearchView.Model = null;
			this._textSearchView.MultiSelect = false;
			this._textSearchView.Name = "_textSearchView";
			this._textSearchView.NoSearchStrings = false;
			this._textSearchView.OnlyWhenFocused = false;
			this._textSearchView.OpenEditOnDblClk = false;
			this._textSearchView.ReadOnly = false;
			this._textSearchView.Scrollable = true;
			this._textSearchView.ShowLines = true;
			this._textSearchView.ShowPlusMinus = true;
			this._textSearchView.ShowRootLines = false;
			this._textSearchView.ToggleOnDblClk = false;
			this._textSearchView.SelectionChanged += new System.EventHandler(this.OnResultViewSelectionChanged);
			this._textSearchView.DoubleClick += new System.EventHandler(this.OnResultViewDoubleClick);
			// 
			// _resultLabelTextSearch
			// 
			resources.ApplyResources(this._resultLabelTextSearch, "_resultLabelTextSearch");
			this._resultLabelTextSearch.Name = "_resultLabelTextSearch";
			// 
			// _findWhatTextBox
			// 
			resources.ApplyResources(this._findWhatTextBox, "_findWhatTextBox");
			this._findWhatTextBox.Name = "_findWhatTextBox";
			this._findWhatTextBox.TextChanged += new System.EventHandler(this.OnFindWhatTextBox_TextChanged);
			// 
			// _tabPageCategories
			// 
			this._tabPageCategories.Controls.Add(this._itemsViewCert);
			this._tabPageCategories.Controls.Add(this._itemsViewTexts);
			this._tabPageCategories.Controls.Add(this._labelFilterCategories);
			this._tabPageCategories.Controls.Add(this._comboBoxFilterCategories);
			this._tabPageCategories.Controls.Add(this._structuredViewCheckBox);
			this._tabPageCategories.Controls.Add(this._itemsView);
			this._tabPageCategories.Controls.Add(this._categoryView);
			this._tabPageCategories.Controls.Add(this._itemsViewImages);
			resources.ApplyResources(this._tabPageCategories, "_tabPageCategories");
			this._tabPageCategories.Name = "_tabPageCategories";
			this._tabPageCategories.UseVisualStyleBackColor = true;
			// 
			// _itemsViewCert
			// 
			resources.ApplyResources(this._itemsViewCert, "_itemsViewCert");
			this._itemsViewCert.GridLines = true;
			this._itemsViewCert.HideSelection = false;
			this._itemsViewCert.MultiSelect = false;
			this._itemsViewCert.Name = "_itemsViewCert";
			this._itemsViewCert.SmallImageList = this._imageList3;
			this._itemsViewCert.UseCompatibleStateImageBehavior = false;
			this._itemsViewCert.View = System.Windows.Forms.View.Details;
			this._itemsViewCert.SelectedIndexChanged += new System.EventHandler(this.OnItemsViewSelectionChanged);
			this._itemsViewCert.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._itemsViewCert_MouseDoubleClick);
			// 
			// _imageList3
			// 
			this._imageList3.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this._imageList3, "_imageList3");
			this._imageList3.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _itemsViewTexts
			// 
			resources.ApplyResources(this._itemsViewTexts, "_itemsViewTexts");
			this._itemsViewTexts.GridLines = true;
			this._itemsViewTexts.HideSelection = false;
			this._itemsViewTexts.MultiSelect = false;
			this._itemsViewTexts.Name = "_itemsViewTexts";
			this._itemsViewTexts.UseCompatibleStateImageBehavior = false;
			this._itemsViewTexts.View = System.Windows.Forms.View.Details;
			this._itemsViewTexts.SelectedIndexChanged += new System.EventHandler(this.OnItemsViewSelectionChanged);
			this._itemsViewTexts.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._itemsViewTexts_MouseDoubleClick);
			// 
			// _labelFilterCategories
			// 
			resources.ApplyResources(this._labelFilterCategories, "_labelFilterCategories");
			this._labelFilterCategories.Name = "_labelFilterCategories";
			// 
			// _comboBoxFilterCategories
			// 
			resources.ApplyResources(this._comboBoxFilterCategories, "_comboBoxFilterCategories");
			this._comboBoxFilterCategories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxFilterCategories.ForeColor = System.Drawing.SystemColors.WindowFrame;
			this._comboBoxFilterCategories.FormattingEnabled = true;
			this._comboBoxFilterCategories.Name = "_comboBoxFilterCategories";
			this._comboBoxFilterCategories.SelectedValueChanged += new System.EventHandler(this.OnComboBoxCategoryFilterSelectedValueChanged);
			// 
			// _structuredViewCheckBox
			// 
			resources.ApplyResources(this._structuredViewCheckBox, "_structuredViewCheckBox");
			this._structuredViewCheckBox.Name = "_structuredViewCheckBox";
			this._structuredViewCheckBox.CheckedChanged += new System.EventHandler(this.OnStructuredViewCheckBoxCheckedChanged);
			// 
			// _itemsView
			// 
			this._itemsView.AllowColumnReorder = false;
			resources.ApplyResources(this._itemsView, "_itemsView");
			this._itemsView.AutoRestoreSelection = false;
			this._itemsView.BackColor = System.Drawing.SystemColors.Window;
			this._itemsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._itemsView.DoNotShrinkColumnsAutomatically = false;
			this._itemsView.ForceFocusOnClick = false;
			this._itemsView.GridLines = false;
			this._itemsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._itemsView.HideSelection = false;
			this._itemsView.ImmediateEdit = false;
			this._itemsView.Indent = 20;
			this._itemsView.KeepColumnWidthsAdjusted = false;
			this._itemsView.Model = null;
			this._itemsView.MultiSelect = false;
			this._itemsView.Name = "_itemsView";
			this._itemsView.NoSearchStrings = false;
			this._itemsView.OnlyWhenFocused = false;
			this._itemsView.OpenEditOnDblClk = false;
			this._itemsView.ReadOnly = false;
			this._itemsView.Scrollable = true;
			this._itemsView.ShowLines = true;
			this._itemsView.ShowPlusMinus = true;
			this._itemsView.ShowRootLines = true;
			this._itemsView.ToggleOnDblClk = false;
			this._itemsView.SelectionChanged += new System.EventHandler(this.OnItemsViewSelectionChanged);
			this._itemsView.DoubleClick += new System.EventHandler(this.OnItemsViewDoubleClick);
			// 
			// _categoryView
			// 
			this._categoryView.AllowColumnReorder = false;
			this._categoryView.AutoRestoreSelection = false;
			this._categoryView.BackColor = System.Drawing.SystemColors.Window;
			this._categoryView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._categoryView.DoNotShrinkColumnsAutomatically = false;
			this._categoryView.ForceFocusOnClick = false;
			this._categoryView.GridLines = false;
			this._categoryView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._categoryView.HideSelection = false;
			this._categoryView.ImmediateEdit = false;
			this._categoryView.Indent = 20;
			this._categoryView.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources(this._categoryView, "_categoryView");
			this._categoryView.Model = null;
			this._categoryView.MultiSelect = false;
			this._categoryView.Name = "_categoryView";
			this._categoryView.NoSearchStrings = false;
			this._categoryView.OnlyWhenFocused = false;
			this._categoryView.OpenEditOnDblClk = false;
			this._categoryView.ReadOnly = false;
			this._categoryView.Scrollable = true;
			this._categoryView.ShowLines = false;
			this._categoryView.ShowPlusMinus = false;
			this._categoryView.ShowRootLines = false;
			this._categoryView.ToggleOnDblClk = false;
			this._categoryView.SelectionChanged += new System.EventHandler(this.OnCategoryViewSelectionChanged);
			// 
			// _itemsViewImages
			// 
			resources.ApplyResources(this._itemsViewImages, "_itemsViewImages");
			this._itemsViewImages.ContextMenuStrip = this._contextMenuStrip1;
			this._itemsViewImages.LargeImageList = this._imageList2;
			this._itemsViewImages.MultiSelect = false;
			this._itemsViewImages.Name = "_itemsViewImages";
			this._itemsViewImages.OwnerDraw = true;
			this._itemsViewImages.SmallImageList = this._imageList1;
			this._itemsViewImages.UseCompatibleStateImageBehavior = false;
			this._itemsViewImages.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this._itemsViewImages_DrawItem);
			this._itemsViewImages.SelectedIndexChanged += new System.EventHandler(this.OnItemsViewSelectionChanged);
			this._itemsViewImages.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._itemsViewImages_MouseDoubleClick);
			// 
			// _checkBoxInsertWithNamespace
			// 
			this._checkBoxInsertWithNamespace.AllowDrop = true;
			resources.ApplyResources(this._checkBoxInsertWithNamespace, "_checkBoxInsertWithNamespace");
			this._checkBoxInsertWithNamespace.Name = "_checkBoxInsertWithNamespace";
			this._checkBoxInsertWithNamespace.CheckedChanged += new System.EventHandler(this.OnInsertWithNamespaceCheckedChanged);
			// 
			// _argumentsCheckBox
			// 
			resources.ApplyResources(this._argumentsCheckBox, "_argumentsCheckBox");
			this._argumentsCheckBox.Name = "_argumentsCheckBox";
			this._argumentsCheckBox.CheckedChanged += new System.EventHandler(this.OnArgumentsCheckBoxCheckedChanged);
			// 
			// _incompletePictureBox
			// 
			resources.ApplyResources(this._incompletePictureBox, "_incompletePictureBox");
			this._incompletePictureBox.Name = "_incompletePictureBox";
			this._incompletePictureBox.TabStop = false;
			// 
			// _incompleteLabel
			// 
			resources.ApplyResources(this._incompleteLabel, "_incompleteLabel");
			this._incompleteLabel.BackColor = System.Drawing.SystemColors.Info;
			this._incompleteLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._incompleteLabel.Name = "_incompleteLabel";
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _documentationSplitContainer
			// 
			resources.ApplyResources(this._documentationSplitContainer, "_documentationSplitContainer");
			this._documentationSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._documentationSplitContainer.Name = "_documentationSplitContainer";
			// 
			// _documentationSplitContainer.Panel1
			// 
			this._documentationSplitContainer.Panel1.Controls.Add(this._commentTextBox);
			// 
			// _documentationSplitContainer.Panel2
			// 
			this._documentationSplitContainer.Panel2.Controls.Add(this._documentationView);
			// 
			// _documentationView
			// 
			this._documentationView.AllowColumnReorder = false;
			this._documentationView.AutoRestoreSelection = false;
			this._documentationView.BackColor = System.Drawing.SystemColors.Window;
			this._documentationView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._documentationView, "_documentationView");
			this._documentationView.DoNotShrinkColumnsAutomatically = false;
			this._documentationView.ForceFocusOnClick = false;
			this._documentationView.GridLines = false;
			this._documentationView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._documentationView.HideSelection = false;
			this._documentationView.ImmediateEdit = false;
			this._documentationView.Indent = 20;
			this._documentationView.KeepColumnWidthsAdjusted = true;
			this._documentationView.Model = null;
			this._documentationView.MultiSelect = false;
			this._documentationView.Name = "_documentationView";
			this._documentationView.NoSearchStrings = false;
			this._documentationView.OnlyWhenFocused = false;
			this._documentationView.OpenEditOnDblClk = false;
			this._documentationView.ReadOnly = false;
			this._documentationView.Scrollable = true;
			this._documentationView.ShowLines = false;
			this._documentationView.ShowPlusMinus = false;
			this._documentationView.ShowRootLines = false;
			this._documentationView.ToggleOnDblClk = false;
			// 
			// _btAddLibrary
			// 
			resources.ApplyResources(this._btAddLibrary, "_btAddLibrary");
			this._btAddLibrary.Name = "_btAddLibrary";
			this._btAddLibrary.UseVisualStyleBackColor = true;
			this._btAddLibrary.Click += new System.EventHandler(this.OnButtonAddLibraryClick);
			// 
			// _commentTextBox
			// 
			resources.ApplyResources(this._commentTextBox, "_commentTextBox");
			this._commentTextBox.Name = "_commentTextBox";
			// 
			// InputAssistantDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._btAddLibrary);
			this.Controls.Add(this._documentationSplitContainer);
			this.Controls.Add(this._tabPanel);
			this.Controls.Add(this._incompletePictureBox);
			this.Controls.Add(this._documentationLabel);
			this.Controls.Add(this._incompleteLabel);
			this.Controls.Add(this._checkBoxInsertWithNamespace);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._argumentsCheckBox);
			this.Controls.Add(this._okButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputAssistantDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._contextMenuStrip1.ResumeLayout(false);
			this._tabPanel.ResumeLayout(false);
			this._tabControl.ResumeLayout(false);
			this._tabPageTextSearch.ResumeLayout(false);
			this._tabPageTextSearch.PerformLayout();
			this._tabPageCategories.ResumeLayout(false);
			this._tabPageCategories.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._incompletePictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._documentationSplitContainer.Panel1.ResumeLayout(false);
			this._documentationSplitContainer.Panel1.PerformLayout();
			this._documentationSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._documentationSplitContainer)).EndInit();
			this._documentationSplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Windows Form Designer generated code

		private void largeIconsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_itemsViewImages.View = View.LargeIcon;
		}

		private void smallIconsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The small-icons entry switches the view to List mode.
			_itemsViewImages.View = View.List;
		}

		/// <summary>
		/// Splits the tree's width minus 25 px evenly across its columns. Example: width 625 with 3
		/// columns gives 200 each. Does nothing without a model or with zero model columns.
		/// </summary>
		private void AdjustColumnWith()
		{
			if (_itemModel == null || _itemModel.ColumnCount == 0)
			{
				return;
			}
			_itemsView.SuspendLayout();
			try
			{
				int dif = 25;
				int newColumnWidth = (_itemsView.Width - dif) / _itemsView.Columns.Count;
				for (int i = 0; i < _itemModel.ColumnCount; i++)
				{
					ColumnHeader column = _itemsView.Columns[i];
					column.Width = newColumnWidth;
				}
			}
			finally
			{
				_itemsView.ResumeLayout();
			}
		}

		private void OnItemsViewColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Sorting by the clicked column is delegated to the item model.
			_itemModel.Sort(e.Column);
		}

		/// <summary>
		/// A right click on a column header offers type, address and origin toggles, each only when
		/// the category's flags provide that column. The chosen toggle flips the persisted option,
		/// updates the model's display flag and spreads the column widths evenly again.
		/// </summary>
		private void OnItemsViewColumnRClick(object sender, MouseEventArgs e)
		{
			IInputAssistantCategory2 iaCategory = SelectedCategory as IInputAssistantCategory2;
			if (iaCategory == null)
			{
				return;
			}

			MenuCommand mcType = null;
			MenuCommand mcOrigin = null;
			MenuCommand mcAddress = null;

			PopupMenu pm = new PopupMenu();
			if (iaCategory.GetFlag(CategoryFlags.HAS_FIXED_COLUMNS))
			{
				mcType = new MenuCommand(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Type"));
				mcType.Checked = OptionsHelper.ShowTypeColumn;
				pm.MenuCommands.Add(mcType);
			}
			if (iaCategory.GetFlag(CategoryFlags.ADDRESS_COLUMN))
			{
				mcAddress = new MenuCommand(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address"));
				mcAddress.Checked = OptionsHelper.ShowAddressColumn;
				pm.MenuCommands.Add(mcAddress);
			}
			if (iaCategory.GetFlag(CategoryFlags.ORIGIN_COLUMN))
			{
				mcOrigin = new MenuCommand(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Origin"));
				mcOrigin.Checked = OptionsHelper.ShowOriginColumn;
				pm.MenuCommands.Add(mcOrigin);
			}

			if (pm.MenuCommands.Count == 0)
			{
				return;
			}

			MenuCommand selected = pm.TrackPopup(new Point(e.X, e.Y));
			if (selected != null)
			{
				_itemsView.BeginUpdate();
				try
				{
					if (selected == mcOrigin)
					{
						OptionsHelper.ShowOriginColumn = !OptionsHelper.ShowOriginColumn;
						_itemModel.bDisplayOrigin = OptionsHelper.ShowOriginColumn;
						AdjustColumnWith();
					}
					else if (selected == mcType)
					{
						OptionsHelper.ShowTypeColumn = !OptionsHelper.ShowTypeColumn;
						_itemModel.bDisplayType = OptionsHelper.ShowTypeColumn;
						AdjustColumnWith();
					}
					else if (selected == mcAddress)
					{
						OptionsHelper.ShowAddressColumn = !OptionsHelper.ShowAddressColumn;
						_itemModel.bDisplayAddress = OptionsHelper.ShowAddressColumn;
						AdjustColumnWith();
					}
				}
				finally
				{
					_itemsView.EndUpdate();
				}
			}
		}

		void OnShowDocumentationCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			UpdateShowDocumentation();
		}

		/// <summary>
		/// Saves the old category's column widths, rebuilds the items, and updates the arguments
		/// checkbox and column flags. It then clears the documentation, restores widths and selects
		/// the first item; an empty category disables OK.
		/// </summary>
		private void OnCategoryViewSelectionChanged(object sender, EventArgs e)
		{
			_itemModel.SaveColumnWidths();

			_itemsView.BeginUpdate();
			try
			{
				UpdateItems();

				IInputAssistantCategory category = SelectedCategory;
				if (category != null)
				{
					IInputAssistantCategory2 category2 = category as IInputAssistantCategory2;

					// Categories without IInputAssistantCategory2 decide callability from the
					// currently selected item's signature.
					if (category2 == null)
					{
						// text editor
						IInputAssistantItem item = SelectedCategoryViewItem;
						ISignature sig;
						IPreCompileContext pcc;
						bool bIsCallable;
						sig = GetCallingSignature(item, out pcc, out bIsCallable);
						_argumentsCheckBox.Enabled = (sig != null) && bIsCallable;
					}
					else if (category2 != null && !category2.GetFlag(CategoryFlags.CALLABLE))
					{
						// not callable category
						_argumentsCheckBox.Enabled = false;
					}
					else
					{
						// callable category
						_argumentsCheckBox.Enabled = true;
					}

					OptionsHelper.SelectedCategoryName = category.Name;

					if (category2 != null)
					{
						// A column is shown only when the user option is on and the category
						// supports it; with the option off the model's flag is left unchanged.
						if (OptionsHelper.ShowTypeColumn)
						{
							_itemModel.bDisplayType = category2.GetFlag(CategoryFlags.HAS_FIXED_COLUMNS);
						}
						if (OptionsHelper.ShowAddressColumn)
						{
							_itemModel.bDisplayAddress = category2.GetFlag(CategoryFlags.ADDRESS_COLUMN);
						}
						if (OptionsHelper.ShowOriginColumn)
						{
							_itemModel.bDisplayOrigin = category2.GetFlag(CategoryFlags.ORIGIN_COLUMN);
						}
					}
				}
				else
				{
					_argumentsCheckBox.Enabled = false;
				}

				//========================================================
				UpdateDocumentation(null);

				_itemModel.RestoreColumnWidths();

				if (_itemModel.Sentinel.ChildCount > 0)
				{
					TreeTableViewNode item = _itemsView.GetViewNode(_itemModel.Sentinel.GetChild(0));
					System.Diagnostics.Debug.Assert(item != null);
					item.Selected = true;
					item.Focus(0);
					item.EnsureVisible(0);
				}
				else
				{
					_okButton.Enabled = false;
				}
			}
			finally
			{
				_itemsView.EndUpdate();
			}
		}

		/// <summary>
		/// Persists the tab and brings OK and the documentation in line with the selection on the
		/// tab that is now shown.
		/// </summary>
		void OnSelectedTabIndexChanged(
			object sender,
			EventArgs e
		)
		{
			if (_tabControl.SelectedIndex >= 0)
			{
				OptionsHelper.SelectedTab = _tabControl.SelectedIndex;
			}
			if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_CATEGORIES)
			{
				IInputAssistantItem selectedItem = SelectedCategoryViewItem;
				if (selectedItem != null)
				{
					_okButton.Enabled = selectedItem.Selectable;
					UpdateDocumentation(selectedItem);
				}
				else
				{
					_okButton.Enabled = false;
					UpdateDocumentation(null);
				}
			}
			else
			{
				// text search tab
				TextSearchFilterItem filterItem = _comboBoxFilterTextSearch.SelectedItem as TextSearchFilterItem;
				// An image-list filter is reset to the None entry whenever the search tab is
				// shown.
				if (filterItem != null && filterItem.Category != null && filterItem.Category is IInputAssistantImageListCategory)
				{
					_comboBoxFilterTextSearch.SelectedIndex = 0;
				}

				_findWhatTextBox.Focus();
				_findWhatTextBox.Select();
				// OK is enabled only with exactly one selected search result.
				_okButton.Enabled = _textSearchView.SelectedNodes.Count == 1;
				UpdateDocumentation(null);
			}
		}

		/// <summary>
		/// The selected result drives OK, the checkboxes and the documentation using the result's
		/// own category. Only its qualified name is persisted, not a path.
		/// </summary>
		private void OnResultViewSelectionChanged(object sender, EventArgs e)
		{
			TextSearchItemNode node = SelectedTextSearchNode;
			if (node != null)
			{
				IInputAssistantItem item = node.Item;
				_okButton.Enabled = item.Selectable;
				UpdateCheckBoxes(node.Category, item);
				UpdateDocumentation(item);
				OptionsHelper.SelectedItem = item.QualifiedName;
			}
			else
			{
				_okButton.Enabled = false;
				_argumentsCheckBox.Enabled = false;
				UpdateDocumentation(null);
			}
		}

		/// <summary>
		/// Persists both the item path and the qualified name, which LoadDialog later tries in that
		/// order.
		/// </summary>
		private void OnItemsViewSelectionChanged(object sender, EventArgs e)
		{
			IInputAssistantItem item = SelectedCategoryViewItem;
			IEnumerable<IInputAssistantItem> itemPath = SelectedCategoryViewItemPath;
			if (item != null)
			{
				IInputAssistantCategory selectedCategory = SelectedCategory;
				_okButton.Enabled = item.Selectable;
				UpdateCheckBoxes(selectedCategory, item);
				UpdateDocumentation(item);
				OptionsHelper.SetSelectedItemPath(itemPath);
				OptionsHelper.SelectedItem = item.QualifiedName;
			}
			else
			{
				_okButton.Enabled = false;
				_argumentsCheckBox.Enabled = false;
				UpdateDocumentation(null);
			}
		}

		/// <summary>
		/// The namespace box is enabled only for selectable items of variables categories that are
		/// GVL members or have a namespace, and never for locked items. The arguments box is
		/// disabled for non-callable categories. Otherwise it is enabled unless the signature
		/// already lists its arguments or any input is a generic placeholder. Without a signature
		/// it keeps its previous state.
		/// </summary>
		private void UpdateCheckBoxes(IInputAssistantCategory category, IInputAssistantItem item)
		{
			IInputAssistantCategory2 category2 = category as IInputAssistantCategory2;
			IInputAssistantItem5 item5 = item as IInputAssistantItem5;

			// first check InsertWithNamepace checkbox
			if (item.Selectable && category2 != null && category2.GetFlag(CategoryFlags.VARIABLES) && item5 != null)
			{
				if (item5.GetFlag(ItemFlags.GVL) || (!string.IsNullOrEmpty(item5.Namespace)))
				{
					_checkBoxInsertWithNamespace.Enabled = true;
					if (item5 != null && item5.GetFlag(ItemFlags.LOCKED))
					{
						_checkBoxInsertWithNamespace.Enabled = false;
					}
				}
				else
				{
					_checkBoxInsertWithNamespace.Enabled = false;
				}
			}
			else
			{
				_checkBoxInsertWithNamespace.Enabled = false;
			}

			// check arguments settings
			if (category2 != null && !category2.GetFlag(CategoryFlags.CALLABLE))
			{
				// not callable category
				_argumentsCheckBox.Enabled = false;
			}
			else
			{
				// callable category
				ISignature sig;
				IPreCompileContext pcc;
				bool bIsCallable = false;
				sig = GetCallingSignature(item, out pcc, out bIsCallable);
				if (sig != null)
				{
					if (!sig.GetFlag(SignatureFlag.ARGUMENTS_LISTED))
					{
						_argumentsCheckBox.Enabled = true;
					}
					else
					{
						_argumentsCheckBox.Enabled = false;
					}

					foreach (IVariable input in sig.Inputs)
					{
						if (input.GetFlag(VarFlag.GENERIC_ARG_PLACEHOLDER))
						{
							_argumentsCheckBox.Enabled = false;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// The option is saved even before the models exist. After that, items are rebuilt and the
		/// previous selection is restored by qualified name.
		/// </summary>
		private void OnStructuredViewCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			OptionsHelper.StructuredView = _structuredViewCheckBox.Checked;
			if (_itemModel == null)
			{
				return;
			}
			string stSelectedText = string.Empty;
			IInputAssistantItem item = SelectedCategoryViewItem;
			if (item != null)
			{
				stSelectedText = item.QualifiedName;
			}
			UpdateItems();
			if (item != null)
			{
				SelectItem(stSelectedText);
			}
			AdjustColumnWith();
		}

		private void OnOkButtonClick(object sender, EventArgs e)
		{
			if (!InsertIntoTarget())
			{
				// Setting DialogResult to None cancels the close that the OK button's own
				// DialogResult would otherwise cause.
				DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// True only for IInputAssistantTarget3 targets that report a declaration editor; it
		/// decides which arguments option is read and written.
		/// </summary>
		bool InDeclaration
		{
			get
			{
				return (_target != null && (_target is IInputAssistantTarget3) && (_target as IInputAssistantTarget3).IsDeclarationEditor());
			}
		}

		private void OnArgumentsCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			if (InDeclaration)
			{
				OptionsHelper.WithArgumentsInDeclaration = _argumentsCheckBox.Checked;
			}
			else
			{
				OptionsHelper.WithArgumentsInImplementation = _argumentsCheckBox.Checked;
			}
		}

		private void OnInsertWithNamespaceCheckedChanged(object sender, EventArgs e)
		{
			OptionsHelper.InsertWithNamespace = _checkBoxInsertWithNamespace.Checked;
		}

		private void OnItemsViewDoubleClick(object sender, EventArgs e)
		{
			// Double click inserts and closes in one step; if nothing selectable is selected, the
			// dialog stays open.
			if (InsertIntoTarget())
			{
				Close();
			}
		}

		private void OnResultViewDoubleClick(object sender, EventArgs e)
		{
			if (InsertIntoTarget())
			{
				Close();
			}
		}

		/// <summary>
		/// For placeholders, returns the effective resolution's display name, else the default
		/// resolution, else an empty string; for other items, returns their Name.
		/// </summary>
		public static string GetDisplayName(ILibManItem item)
		{
			string displayName = string.Empty;
			if (item is IPlaceholderLibManItem)
			{
				IPlaceholderLibManItem placeholder = (IPlaceholderLibManItem)item;
				if (placeholder.EffectiveResolution != null)
				{
					displayName = placeholder.EffectiveResolution.DisplayName;
				}
				else if (placeholder.DefaultResolution != null)
				{
					displayName = placeholder.DefaultResolution;
				}
			}
			else
			{
				displayName = item.Name;
			}
			return displayName;
		}

		/// <summary>
		/// Wraps the precompile contexts visible to the scope in three groups: libraries referenced
		/// by the scope, local contexts without a library path, and application contexts. The
		/// result keeps one wrapper per context, taking application contexts first, then local
		/// ones, then libraries. Contexts that throw during classification are skipped.
		/// </summary>
		public static LDictionary<IPreCompileContext, IAPreCompileContext> GetPreCompileContexs(InputAssistantScope iaScope)
		{
			IPreCompileContext[] pccs = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);

			LList<Guid> appGuids;
			// Explicit application GUIDs from the scope take precedence; otherwise they are looked
			// up from the project and object.
			if (iaScope.AppGuids != null && iaScope.AppGuids.Count > 0)
			{
				appGuids = new LList<Guid>();
				appGuids.AddRange(iaScope.AppGuids);
			}
			else
			{
				appGuids = Common.FindApplicationGuids(iaScope.ProjectHandle, iaScope.ObjectGuid);
			}

			LDictionary<string, ILibManItem> htPathItems = Common.GetLibManItems(iaScope, false);

			LList<IAPreCompileContext> libPccs = new LList<IAPreCompileContext>();
			LList<IAPreCompileContext> applicationPccs = new LList<IAPreCompileContext>();
			LList<IAPreCompileContext> localPccs = new LList<IAPreCompileContext>();

			foreach (IPreCompileContext pcc in pccs)
			{
				try
				{
					if (pcc.ApplicationGuid == Guid.Empty)
					{
						// only libs (from lib / placeholder linking or through pragma library / LoadLibrary)
						if (!string.IsNullOrEmpty(pcc.LibraryPath))
						{
							// The path is upper-cased before lookup. Only libraries whose path
							// appears among the scope's library items are kept, together with
							// their namespace, qualified-only flag and display name.
							string stPath = pcc.LibraryPath.ToUpperInvariant();
							if (htPathItems != null && htPathItems.ContainsKey(stPath))
							{
								bool qualifiedOnly = false;
								ILibManItem item = htPathItems[stPath];
								if (item is IExtendedLibManItemAttributes4)
								{
									qualifiedOnly = (item as IExtendedLibManItemAttributes4).QualifiedOnly;
								}
								libPccs.Add(new IAPreCompileContext(pcc, htPathItems[stPath].Namespace, qualifiedOnly, GetDisplayName(item)));
							}
						}
						else
						{
							// local POUs (from application or from library)
							localPccs.Add(new IAPreCompileContext(pcc));
						}
					}
					else
					{
						// A null application list excludes every application context.
						if (appGuids == null)
						{
							continue;
						}
						// Focus on application POUs
						// empty appGuids list should happen when we are editing a library (scope is unknown).
						// In such a case we want all available local POUs including POUs from already
						// inserted libraries.
						if (appGuids.Count <= 0)
						{
							// With an empty application list, only non-library contexts that hold
							// a signature for the scope's object are kept.
							if (string.IsNullOrEmpty(pcc.LibraryPath))
							{
								ISignature sig1 = pcc.GetSignature(iaScope.ObjectGuid);
								if (sig1 != null)
								{
									// Inserting at index 0 reverses the order, so contexts found
									// later come first in the result.
									applicationPccs.Insert(0, new IAPreCompileContext(pcc));
								}
							}
						}
						else
						{
							for (int index = 0; index < appGuids.Count; index++)
							{
								if (appGuids[index] == pcc.ApplicationGuid)
								{
									applicationPccs.Insert(0, new IAPreCompileContext(pcc));
									break;
								}
							}
						}
					}
				}
				catch
				{
					continue;
				}
			}

			LDictionary<IPreCompileContext, IAPreCompileContext> htPccs = new LDictionary<IPreCompileContext, IAPreCompileContext>();
			foreach (IAPreCompileContext iaPcc in applicationPccs)
			{
				if (!htPccs.ContainsKey(iaPcc.PCC))
				{
					htPccs[iaPcc.PCC] = iaPcc;
				}
			}
			foreach (IAPreCompileContext iaPcc in localPccs)
			{
				if (!htPccs.ContainsKey(iaPcc.PCC))
				{
					htPccs[iaPcc.PCC] = iaPcc;
				}
			}
			foreach (IAPreCompileContext iaPcc in libPccs)
			{
				if (!htPccs.ContainsKey(iaPcc.PCC))
				{
					htPccs[iaPcc.PCC] = iaPcc;
				}
			}
			return htPccs;
		}

		/// <summary>
		/// Once no library is queued, hides the notice, reloads the items and stops polling.
		/// </summary>
		private void _incompleteTimer_Tick(object sender, EventArgs e)
		{
			if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue == 0)
			{
				ShowIncompleteIndication(false);
				UpdateItems();
				_incompleteTimer.Enabled = false;
			}
		}

		/// <summary>
		/// Combo entry that pairs a variables filter with its display text; ToString supplies the
		/// text the combo shows.
		/// </summary>
		public class CategoryFilterItem
		{
			private Filter _filter;
			private string _stText = string.Empty;

			public CategoryFilterItem(Filter filter, string stText)
			{
				this._filter = filter;
				this._stText = stText;
			}

			public override string ToString()
			{
				return _stText;
			}

			public Filter Filter
			{
				get
				{
					return _filter;
				}
			}
		}

		/// <summary>
		/// Combo entry for a text search filter, where a null category stands for None.
		/// CategoryGuid is the category's TypeGuidAttribute GUID, or empty when there is none.
		/// </summary>
		public class TextSearchFilterItem
		{
			private IInputAssistantCategory _category;

			public TextSearchFilterItem(IInputAssistantCategory category)
			{
				_category = category;
			}

			public override string ToString()
			{
				if (_category == null)
				{
					return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "None");
				}
				return _category.Name;
			}

			public IInputAssistantCategory Category
			{
				get
				{
					return _category;
				}
			}

			public Guid CategoryGuid
			{
				get
				{
					if (_category == null)
					{
						return Guid.Empty;
					}
					TypeGuidAttribute attrib = TypeGuidAttribute.FromObject(_category);
					if (attrib != null)
					{
						return attrib.Guid;
					}
					return Guid.Empty;
				}
			}
		}

		/// <summary>
		/// Reruns the search only when the chosen filter's GUID differs from the saved one; the
		/// search runs before the new GUID is saved.
		/// </summary>
		private void OnComboBoxTextSearchFilterSelectedValueChanged(object sender, EventArgs e)
		{
			Guid oldTextSearchFilter = OptionsHelper.SelectedTextSearchFilter;
			TextSearchFilterItem selectSearchFilter = _comboBoxFilterTextSearch.SelectedItem as TextSearchFilterItem;
			if (oldTextSearchFilter != selectSearchFilter.CategoryGuid)
			{
				UpdateTextSearch();
				OptionsHelper.SelectedTextSearchFilter = selectSearchFilter.CategoryGuid;
			}
		}

		/// <summary>
		/// Ignores changes made by UpdateItems and changes after close. A filter that differs from
		/// the saved one is persisted, applied to the category and used to rebuild the model. The
		/// previously selected item is reselected by qualified name in every case.
		/// </summary>
		private void OnComboBoxCategoryFilterSelectedValueChanged(object sender, EventArgs e)
		{
			if (_bInUpdateItems || _itemModel == null)
			{
				return;
			}

			string sStoredItem = string.Empty;
			IInputAssistantItem item = SelectedCategoryViewItem;
			if (item != null)
			{
				sStoredItem = item.QualifiedName;
			}

			try
			{
				_itemsView.BeginUpdate();

				Filter oldCategoryFilter = OptionsHelper.GetCategoryFilter(SelectedCategory);
				CategoryFilterItem filterItem = _comboBoxFilterCategories.SelectedItem as CategoryFilterItem;
				if (filterItem.Filter != oldCategoryFilter)
				{
					OptionsHelper.SetCategoryFilter(SelectedCategory, filterItem.Filter);
					IVariablesInputAssistantCategory2 variableCategory2 = SelectedCategory as IVariablesInputAssistantCategory2;
					if (variableCategory2 != null)
					{
						variableCategory2.SetFilter(filterItem.Filter);
					}
					IInputAssistantCategory2 category2 = SelectedCategory as IInputAssistantCategory2;

					bool structured = _structuredViewCheckBox.Checked;
					if (category2 != null && !structured && category2.GetFlag(CategoryFlags.FORCE_SHOW_ROOTLINES))
					{
						structured = true;
					}
					_itemModel.SetCategory(SelectedCategory, structured, _assistantScope);
				}
			}
			finally
			{
				if (item != null)
					SelectItem(sStoredItem);
				_itemsView.EndUpdate();
			}
		}

		/// <summary>
		/// Searches for the box text with the selected filter and shows the result count, or a
		/// stopped message with an error icon when cancelled. It then selects the first result and
		/// enables OK only when there is at least one.
		/// </summary>
		private void UpdateTextSearch()
		{
			try
			{
				_textSearchView.BeginUpdate();
				Cursor = Cursors.WaitCursor;
				bool bCancelled = false;
				TextSearchFilterItem filterItem = _comboBoxFilterTextSearch.SelectedItem as TextSearchFilterItem;
				int numItems = _textSearchModel.Find(_findWhatTextBox.Text, filterItem, out bCancelled);
				if (bCancelled)
				{
					_resultLabelTextSearch.Text = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SearchStopped"), numItems);
					_errorProvider.SetError(_resultLabelTextSearch, _resultLabelTextSearch.Text);
				}
				else
				{
					_resultLabelTextSearch.Text = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ResultCount"), numItems);
					_errorProvider.SetError(_resultLabelTextSearch, null);
				}

				if (_textSearchView.Nodes.Count > 0)
				{
					TreeTableViewNode node = _textSearchView.GetViewNode(_textSearchModel.Sentinel.GetChild(0));
					System.Diagnostics.Debug.Assert(node != null);
					node.Selected = true;
					node.Focus(0);
					node.EnsureVisible(0);
					// The first result is selected both through the model's sentinel and through
					// the view's node list.
					_textSearchView.Nodes[0].Selected = true;
					_textSearchView.Nodes[0].Focus(0);
				}
				else
				{
					UpdateDocumentation(null);
				}
				_okButton.Enabled = _textSearchView.Nodes.Count > 0;
			}
			finally
			{
				Cursor = Cursors.Default;
				_textSearchView.EndUpdate();
			}
		}

		private void OnFindWhatTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateTextSearch();
		}

		private void _itemsViewImages_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (InsertIntoTarget())
			{
				Close();
			}
		}

		private void _itemsViewTexts_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (InsertIntoTarget())
			{
				Close();
			}
		}

		private void _itemsViewCert_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (InsertIntoTarget())
			{
				Close();
			}
		}

		/// <summary>
		/// Rebuilds the dialog after a library has been added. Initialize, with null application
		/// GUIDs, recreates scope and models; LoadDialog refills and reselects; then the search
		/// runs again.
		/// </summary>
		void UpdateDialog()
		{
			_itemModel.SaveColumnWidths();
			Initialize(_target, ProjectHandle, ObjectGuid, null);
			LoadDialog();
			_itemModel.RestoreColumnWidths();
			UpdateTextSearch();
		}

		/// <summary>
		/// Element 0 of the returned array selects the library kind. Any failure in adding or
		/// rebuilding is reported with element 1 in the message.
		/// </summary>
		void OnButtonAddLibraryClick(Object sender, EventArgs e)
		{
			IEnumerable<string> addLibraryInfo = APEnvironment.LibraryUiService.DisplayAddLibraryDialog(this, ProjectHandle, ObjectGuid);
			if (addLibraryInfo != null && addLibraryInfo.Any())
			{
				try
				{
					AddLibrary(addLibraryInfo.ToArray());
					UpdateDialog();
				}
				catch
				{
					string stError = string.Format(Strings.LibraryNotAdded, addLibraryInfo.ToArray()[1]);
					APEnvironment.MessageService.Error(stError, Strings.AddLibrary);
				}
			}
		}


		/// <summary>
		/// Placeholder info carries the name at index 1 and the default resolution at 2, while
		/// library info carries the path at 1. Both load into the owning application, after which
		/// queued library contexts are processed. An unknown kind throws ArgumentException, which
		/// the caller reports.
		/// </summary>
		private void AddLibrary(string[] addLibraryInfo)
		{
			if (addLibraryInfo[0] == PLACEHOLDER_INFO)
			{
				string placeholderName = addLibraryInfo[1];
				string defaultResolution = addLibraryInfo[2];
				APEnvironment.LibraryLoader.LoadPlaceholderLibrary(
					placeholderName, defaultResolution, ProjectHandle, ObjectApplicationGuid, Guid.Empty, false);
			}
			else if (addLibraryInfo[0] == LIBRARY_INFO)
			{
				string stPath = addLibraryInfo[1];
				APEnvironment.LibraryLoader.LoadLibrary(stPath, ProjectHandle, ObjectApplicationGuid, false);
			}
			else
			{
				throw new ArgumentException("addLibraryInfo incorrect");
			}
			APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
		}
	}
}
