/*
 * Lets the user pick an item from categorized lists or from a free-text search, then hands the
 * resulting text to an IInputAssistantTarget. Initialize must run before OnLoad, because it builds
 * the category and item models that OnLoad reads when it restores the previous tab, category and
 * item from OptionsHelper. Choosing a category runs UpdateItems, which shows either the tree view
 * or one of three list views (images, texts, certificates), depending on which interface the
 * category implements. Three hashtables map list-row text back to items. Choosing an item
 * refreshes the documentation pane and checkboxes, and OK or a double-click runs InsertIntoTarget
 * to build the qualified name, optional namespace and argument text. OnClosed writes the dialog
 * size and column widths back and tears down the views and models.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.ControlsContrib.Menus;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Engine;
using System.Diagnostics;
using System.IO;
using VarFlag = PELTELOR.ElreVia.Core.LanguageModel.VarFlag;
using System.Windows.Forms.Layout;
using System.Threading;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
	/// <summary>
	/// Summary description for InputAssistantDialog.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_input_assistant.htm")]
	[AssociatedOnlineHelpTopic("core.InputAssistant.SmartCoding.chm::/Input_Assistant.htm")]
	public class InputAssistantDialog : System.Windows.Forms.Form
	{
		#region Fields
		/// <summary>
		/// Form height with documentation shown; the constructor takes it from the designer height
		/// before UpdateShowDocumentation can shrink the form.
		/// </summary>
		private int _nLargeHeight;
		/// <summary>
		/// Form height with documentation hidden; the constructor computes it from the
		/// documentation label position plus caption, borders and part of a button height.
		/// </summary>
		private int _nSmallHeight;
		/// <summary>
		/// Minimum form width in both documentation modes; it keeps the cancel button and the
		/// right-hand margin of the items view visible.
		/// </summary>
		private int _nSmallWidth;
		/// <summary>
		/// Tab panel top as laid out by the designer; ShowIncompleteIndication adds its offset to
		/// this base value rather than to the current position.
		/// </summary>
		private int _nOriginalY;
		/// <summary>
		/// Tab panel height as laid out by the designer; ShowIncompleteIndication subtracts the
		/// same offset, so the panel's bottom edge stays in place.
		/// </summary>
		private int _nOriginalHeight;

		/// <summary>
		/// Receives the final text through InputAssistantCompleted; Initialize sets it and OnClosed
		/// clears it.
		/// </summary>
		private IInputAssistantTarget _target;
		/// <summary>
		/// Tree model behind _itemsView; SetCategory refills it for each category and filter
		/// change, and it also saves and restores column widths.
		/// </summary>
		private InputAssistantItemModel _itemModel;
		/// <summary>
		/// Path of the HTML temp file prepared in the constructor; DeleteDocumentationTempFile
		/// removes it again on close.
		/// </summary>
		private string _stDocumentationTempFile;
		/// <summary>
		/// Polls the library load queue once per second (Interval 1000) while the incomplete banner
		/// is shown.
		/// </summary>
		private System.Windows.Forms.Timer _incompleteTimer;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList _imageList2;
		private System.Windows.Forms.ImageList _imageList1;
		private System.Windows.Forms.ContextMenuStrip _contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem _viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _largeIconsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _smallIconsToolStripMenuItem;
		private System.Windows.Forms.Label _documentationLabel;
		private System.Windows.Forms.CheckBox _showDocumentationCheckBox;
		private System.Windows.Forms.Panel _tabPanel;
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _tabPageTextSearch;
		private System.Windows.Forms.TabPage _tabPageCategories;
		private System.Windows.Forms.CheckBox _checkBoxInsertWithNamespace;
		private System.Windows.Forms.ComboBox _comboBoxFilterCategories;
		private System.Windows.Forms.CheckBox _structuredViewCheckBox;
		private System.Windows.Forms.CheckBox _argumentsCheckBox;
		private TreeTableView _itemsView;
		private TreeTableView _categoryView;
		private InputAssistantCategoryModel _categoryModel;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Label _labelFilterCategories;
		/// <summary>
		/// Owner-drawn list shown for image-list categories; its rows hold only item names, and
		/// _itemsViewImages_DrawItem paints the real images.
		/// </summary>
		private System.Windows.Forms.ListView _itemsViewImages;
		private System.Windows.Forms.PictureBox _incompletePictureBox;
		private System.Windows.Forms.Label _incompleteLabel;
		private System.Windows.Forms.TextBox _findWhatTextBox;
		private System.Windows.Forms.Label _resultLabelTextSearch;
		private TreeTableView _textSearchView;
		private TextSearchItemModel _textSearchModel;
		private System.Windows.Forms.Label _labelFilterTextSearch;
		private System.Windows.Forms.ComboBox _comboBoxFilterTextSearch;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		/// <summary>
		/// Details list shown for text-list categories, with one row per item holding Origin and
		/// Name.
		/// </summary>
		private System.Windows.Forms.ListView _itemsViewTexts;
		/// <summary>
		/// Details list shown for certificate categories, with ID, info, subject name and
		/// thumbprint columns.
		/// </summary>
		private System.Windows.Forms.ListView _itemsViewCert;
		private System.Windows.Forms.SplitContainer _documentationSplitContainer;
		private ReadonlyTextBox _commentTextBox;
		private TreeTableView _documentationView;
		private System.Windows.Forms.ImageList _imageList3;
		/// <summary>
		/// Project handle, object guid and application guids shared by the category model, the item
		/// model's SetCategory calls, the text search model and prototype selection.
		/// </summary>
		private InputAssistantScope _assistantScope;

		// Prohibit database model from updating while refreshing the view
		private bool _bInUpdateItems;

		#endregion // Fields

		#region Properties

		/// <summary>
		/// Resolves the active category on each read: first the model node behind the first
		/// selected category node, otherwise the single category the target offers. It is null when
		/// neither applies, for example when nothing is selected and the target offers two
		/// categories.
		/// </summary>
		private IInputAssistantCategory SelectedCategory
		{
			get
			{
				// MultiSelect is false on the category view, so at most one node is checked here.
				if (_categoryView.SelectedNodes.Count > 0)
				{
					TreeTableViewNode nodeSelected = _categoryView.SelectedNodes[0];
					var model = _categoryView.GetModelNode(nodeSelected) as InputAssistantCategoryNode;
					if (model != null)
						return model.Category;
				}
				if (_target != null)
				{
					// The fallback asks the target again on every access; a null or multi-entry
					// array yields null.
					IInputAssistantCategory[] rgCategory = _target.GetInputAssistantCategories();
					if (rgCategory != null && rgCategory.Length == 1)
						return rgCategory[0];
				}
				return null;
			}
		}

		/// <summary>
		/// Finds the selected item by checking the visible list views in a fixed order (images,
		/// texts, certificates) before the tree. Only one view is made visible by UpdateItems, and
		/// the hashtables turn row text back into items.
		/// </summary>
		private IInputAssistantItem SelectedCategoryViewItem
		{
			get
			{
				if (_itemsViewImages.Visible && _itemsViewImages.SelectedItems.Count > 0)
				{
					// Image rows carry item.Name as text, the same key UpdateItems uses in
					// _htImageItems; an item that is not IInputAssistantItem6 comes back as null.
					return _htImageItems[_itemsViewImages.SelectedItems[0].Text] as IInputAssistantItem6;
				}
				if (_itemsViewTexts.Visible && _itemsViewTexts.SelectedItems.Count > 0)
				{
					// The first column of a text-list row is the item's Origin, which is also its
					// key in _htTextsItems.
					string stKey = _itemsViewTexts.SelectedItems[0].Text;
					return _htTextsItems[stKey] as IInputAssistantItem6;
				}
				if (_itemsViewCert.Visible && _itemsViewCert.SelectedItems.Count > 0)
				{
					// Certificate rows are keyed by CertID in their first column; with duplicate
					// IDs the lookup returns the first item stored for that ID.
					string stKey = _itemsViewCert.SelectedItems[0].Text;
					return _htCertItems[stKey] as IInputAssistantItem;
				}
				// Falls back to the tree view when no list view is visible or none has a
				// selection.
				if (this._itemsView.SelectedNodes.Count > 0)
				{
					TreeTableViewNode nodeSelected = _itemsView.SelectedNodes[0];
					var model = _itemsView.GetModelNode(nodeSelected) as InputAssistantItemNode;
					if (model != null)
						return model.Item;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the selected tree item and its ancestors in root-first order; it is an empty
		/// array when no tree node is selected.
		/// </summary>
		private IEnumerable<IInputAssistantItem> SelectedCategoryViewItemPath
		{
			get
			{
				if (_itemsView.SelectedNodes.Count > 0)
				{
					TreeTableViewNode nodeSelected = _itemsView.SelectedNodes[0];
					var model = _itemsView.GetModelNode(nodeSelected) as InputAssistantItemNode;
					// A node whose model is not an InputAssistantItemNode gives a null model here,
					// and the collector then returns an empty list.
					return GetSelectedCategoryViewItemPath(model);
				}
				return new IInputAssistantItem[0];
			}
		}

		/// <summary>
		/// Gives the item behind the first selected search result, or null when the model node is
		/// not a TextSearchItemNode.
		/// </summary>
		private IInputAssistantItem SelectedTextSearchItem
		{
			get
			{
				TreeTableViewNode nodeSelected = (_textSearchView.SelectedNodes.Count > 0) ? _textSearchView.SelectedNodes[0] : null;
				var model = _textSearchView.GetModelNode(nodeSelected) as TextSearchItemNode;

				if(model == null) return null;

				return model.Item;
			}
		}

		/// <summary>
		/// Returns the search result node itself rather than its item, so callers can read the
		/// category the result came from.
		/// </summary>
		private TextSearchItemNode SelectedTextSearchNode
		{
			get
			{
				TreeTableViewNode nodeSelected = (_textSearchView.SelectedNodes.Count > 0) ? _textSearchView.SelectedNodes[0] : null;
				return _textSearchView.GetModelNode(nodeSelected) as TextSearchItemNode;
			}
		}

		/// <summary>
		/// True only when the target implements IInputAssistantTarget3 and reports a declaration
		/// editor; it decides which argument option is read and written and whether FB_INIT
		/// arguments are added.
		/// </summary>
		private bool InDeclaration { get { return _target != null
			&& _target is IInputAssistantTarget3 
			&& (_target as IInputAssistantTarget3).IsDeclarationEditor(); } }

		/// <summary>
		/// Maps an image-list item Name to its item; it is rebuilt in UpdateItems, and a duplicate
		/// Name makes Hashtable.Add throw.
		/// </summary>
		private Hashtable _htImageItems = new Hashtable();
		/// <summary>
		/// Maps a text-list item Origin to its item; a duplicate Origin makes Hashtable.Add throw
		/// during UpdateItems.
		/// </summary>
		private Hashtable _htTextsItems = new Hashtable();
		/// <summary>
		/// Maps CertID to certificate item; UpdateItems skips an ID already present, so the first
		/// item with that ID wins.
		/// </summary>
		private Hashtable _htCertItems = new Hashtable();
		/// <summary>
		/// Scaled bitmaps per image item, created on demand when drawing. They are disposed
		/// whenever the image or certificate list is rebuilt and on close.
		/// </summary>
		Dictionary<IInputAssistantItem6, Image> _ImageCache = new Dictionary<IInputAssistantItem6, Image>();

		#endregion // Properties

		#region Constructors

		/* ======================================================================
					InputAssistantDialog::InputAssistantDialog
		   ====================================================================== */
		public InputAssistantDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Captured right after InitializeComponent, while the form still has its designer
			// height.
			_nLargeHeight = this.Height;
			// Example: label top 300, caption 23, border factor 1 with frame height 4 (adds 8),
			// and OK button 23 high (adds 41 after truncating 41.4) give a small height of 372.
			_nSmallHeight = _documentationLabel.Top + SystemInformation.CaptionHeight +
				(int)(2 * SystemInformation.BorderMultiplierFactor * SystemInformation.FrameBorderSize.Height) +
				(int)(1.8 * _okButton.Height);

			// Cancel button right edge plus the gap between the items view's right edge and the
			// form's width.
			_nSmallWidth = _cancelButton.Right + this.Width - _itemsView.Right;

			// Recorded before ShowIncompleteIndication can move the panel below.
			_nOriginalY = _tabPanel.Top;
			_nOriginalHeight = _tabPanel.Height;

			// The four checkboxes start from stored options; Initialize can later replace the
			// arguments state for declaration editors.
			_structuredViewCheckBox.Checked = OptionsHelper.StructuredView;
			_showDocumentationCheckBox.Checked = OptionsHelper.ShowDocumentation;
			_argumentsCheckBox.Checked = OptionsHelper.WithArgumentsInImplementation;
			_checkBoxInsertWithNamespace.Checked = OptionsHelper.InsertWithNamespace;

			// Applies visibility and size limits first, so a stored dialog size assigned next is
			// clamped by those limits.
			UpdateShowDocumentation();
			if (OptionsHelper.HasDialogSize())
				Size = OptionsHelper.DialogSize;

			// initialize the hidden documentation window at once (and prepare the html file)
			_stDocumentationTempFile = Path.GetTempFileName();
			// GetTempFileName creates an empty file under its own name, so that file is removed
			// before the name is switched to the .html extension.
			DeleteDocumentationTempFile();
			_stDocumentationTempFile = Path.ChangeExtension(_stDocumentationTempFile, ".html");

			// Passing null collapses the text panel of the split container and loads an empty
			// inputs and outputs model.
			UpdateDocumentation(null);

			_incompletePictureBox.Image = (Image)System.Drawing.Bitmap.FromHicon(SystemIcons.Information.Handle);

			// show the incomplete indication while libraries are still being loaded
			if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
			{
				// While libraries are still queued, the banner pushes the tab panel down, and the
				// timer later removes the banner and refreshes the items.
				ShowIncompleteIndication(true);
				_incompleteTimer.Enabled = true;
			}

			// Left-click on a header sorts; right-click opens the column visibility menu. OnClosed
			// removes both handlers.
			_itemsView.ColumnClick += new ColumnClickEventHandler(OnItemsViewColumnClick);
			_itemsView.ColumnRClick += new MouseEventHandler(OnItemsViewColumnRClick);
		}
		#endregion // Constructors

		#region Implementation
		/* ======================================================================
					InputAssistantDialog::Initialize
		   ====================================================================== */
		public void Initialize(IInputAssistantTarget target, int nProjectHandle,
							   Guid objectGuid, IList<Guid> liAppGuids)
		{
			// Must run before the dialog loads, because OnLoad reads _categoryModel and _itemModel
			// created here.
			_target = target;
			// Declaration editors use a separate stored arguments option, which replaces the value
			// set in the constructor.
			if (_target is IInputAssistantTarget3 &&
				(_target as IInputAssistantTarget3).IsDeclarationEditor())
				_argumentsCheckBox.Checked = OptionsHelper.WithArgumentsInDeclaration;

			// One scope instance is shared by both models here and by the text search model built
			// in OnLoad.
			_assistantScope = new InputAssistantScope(nProjectHandle, objectGuid, liAppGuids);

			_categoryModel = new InputAssistantCategoryModel(target, _assistantScope);
			_categoryView.Model = _categoryModel;

			// Column visibility for address, origin and type starts from the stored options; the
			// right-click menu on the headers toggles them later.
			_itemModel = new InputAssistantItemModel(nProjectHandle, objectGuid,
				OptionsHelper.ShowAddressColumn, OptionsHelper.ShowOriginColumn, OptionsHelper.ShowTypeColumn, _itemsView);
			_itemsView.Model = _itemModel;

			// Column widths are restored only after the model is attached to the view.
			_itemModel.RestoreColumnWidths();
		}

		/* ======================================================================
					InputAssistantDialog::OnLoad
		   ====================================================================== */
		protected override void OnLoad(System.EventArgs e)
		{
			// Base OnLoad runs first, then the text search model is built and previous selections
			// are restored in the order tab, category, item.
			base.OnLoad(e);

			// Captured before any selection is made below, so a handler that writes these options
			// during restoration cannot change what gets restored.
			string stSelectedCategoryName = OptionsHelper.SelectedCategoryName;
			string stSelectedItem = OptionsHelper.SelectedItem;
			IEnumerable<string> liSelectedItemPath = OptionsHelper.SelectedItemPath;

			// Built from _categoryModel.Categories, so it depends on Initialize having run.
			_textSearchModel = new TextSearchItemModel(_categoryModel.Categories, _assistantScope, _textSearchView);
			_textSearchView.Model = _textSearchModel;
			_textSearchModel.Initialize();

			_comboBoxFilterTextSearch.Items.Clear();
			TextSearchFilterItem filterItemToSelect = null;

			Guid selectedTextSearchFilter = OptionsHelper.SelectedTextSearchFilter;

			// The None entry wraps a null category and is always the first combo item, index 0,
			// which OnSelectedTabIndexChanged relies on when it resets the filter.
			TextSearchFilterItem filterItemNone = new TextSearchFilterItem(null);
			_comboBoxFilterTextSearch.Items.Add(filterItemNone);

			foreach (IInputAssistantCategory category in _categoryModel.Categories)
			{
				TextSearchFilterItem filterItem = new TextSearchFilterItem(category);
				_comboBoxFilterTextSearch.Items.Add(filterItem);
				// Categories are matched by the guid from their type attribute; if several match,
				// the last one in the loop is selected.
				if (selectedTextSearchFilter == filterItem.CategoryGuid)
				{
					filterItemToSelect = filterItem;
				}
			}
			if (filterItemToSelect != null)
			{
				// If category was found use category
				_comboBoxFilterTextSearch.SelectedItem = filterItemToSelect;
			}
			else
			{
				// If category was not found use category None
				_comboBoxFilterTextSearch.SelectedItem = filterItemNone;
			}
			// OnSelectedTabIndexChanged is called directly, so the OK button and documentation are
			// synced even when the stored index equals the current one and no change event fires.
			_tabControl.SelectedIndex = OptionsHelper.SelectedTab;
			OnSelectedTabIndexChanged(null, null);

			bool bSelected = false;
			// Only top-level category nodes are compared, by Name, and the first match wins;
			// without a match the first category is selected.
			if (_categoryView.Model.Sentinel.ChildCount > 0)
			{
				foreach (TreeTableViewNode node in _categoryView.Nodes)
				{
					if (_categoryView.GetModelNode(node) is InputAssistantCategoryNode category && category.Category.Name == stSelectedCategoryName)
					{
						node.Selected = true;
						node.Focus(0);
						node.EnsureVisible(0);
						bSelected = true;
						break;
					}
				}
				if (bSelected == false)
				{
					TreeTableViewNode firstNode = _categoryView.GetViewNode(_categoryView.Model.Sentinel.GetChild(0));
					firstNode.Selected = true;
					firstNode.Focus(0);
				}
			}

			// Restores the item: first by the stored path; if that is empty or only partly
			// resolves, by the stored qualified name.
			if (_itemModel.Sentinel.ChildCount > 0)
			{
				bSelected = false;
				if (liSelectedItemPath.Any())
				{
					bSelected = SelectItemPath(liSelectedItemPath);
				}
				if (!bSelected && !string.IsNullOrEmpty(stSelectedItem))
				{
					SelectItem(stSelectedItem);
				}
			}

			// For image-list categories the list view is rebuilt once more after selection
			// restoration.
			IInputAssistantCategory currentCategory = SelectedCategory;
			if (currentCategory != null && currentCategory is IInputAssistantImageListCategory)
			{
				UpdateItems();
			}
		}

		/// <summary>
		/// Looks up the tree path for a qualified name and selects it. A failed lookup falls back
		/// to the first root or disables OK.
		/// </summary>
		private void SelectItem(string stItemToSelect)
		{
			InputAssistantItemNode[] itemPathToSelect = _itemModel.FindItemNodePath(stItemToSelect);
			SelectItemPath(itemPathToSelect, stItemToSelect);
		}

		/// <summary>
		/// Expands every node on the path except the last, then focuses, selects and scrolls to the
		/// last one. A null or empty path selects the first root, and no roots at all disables OK.
		/// </summary>
		private void SelectItemPath(InputAssistantItemNode[] itemPathToSelect, string stItemToSelect)
		{
			if (itemPathToSelect != null && itemPathToSelect.Length > 0)
			{
				// The loop bound stops one short of the end, so the target node itself stays
				// collapsed.
				for (int i = 0; i < itemPathToSelect.Length - 1; i++)
				{
					TreeTableViewNode node = _itemsView.GetViewNode(itemPathToSelect[i]);
					Debug.Assert(node != null);
					node.Expand();
				}
				TreeTableViewNode lastNode = _itemsView.GetViewNode(itemPathToSelect[itemPathToSelect.Length - 1]);
				Debug.Assert(lastNode != null);
				lastNode.Focus(0, true);
				lastNode.Selected = true;
				lastNode.EnsureVisible(0);
			}
			else if (_itemModel.Sentinel.ChildCount > 0)
			{
				TreeTableViewNode firstNode = _itemsView.GetViewNode(_itemModel.Sentinel.GetChild(0));
				Debug.Assert(firstNode != null);
				firstNode.Focus(0, true);
				firstNode.Selected = true;
				firstNode.EnsureVisible(0);
			}
			else
			{
				_okButton.Enabled = false;
			}

			// In image mode the tree is hidden, so list rows are matched by their text against the
			// given name, and Selected is changed only where it differs.
			if (_itemsViewImages.Visible)
			{
				_itemsViewImages.BeginUpdate();
				foreach (ListViewItem item in _itemsViewImages.Items)
				{
					if (item.Text.Equals(stItemToSelect) == true)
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

		/*  New variant for path presentation */

		private bool SelectItemPath(IEnumerable<string> stItemPathToSelect)
		{
			// Returns true only when every stored segment resolved to a node. Example: a stored
			// path of three names that resolves to two nodes selects the second node but returns
			// false, so OnLoad then tries the stored item name.
			if (stItemPathToSelect.Any())
			{
				InputAssistantItemNode[] itemPathToSelect = _itemModel.FindItemNodePath(stItemPathToSelect);
				SelectItemPath(itemPathToSelect, stItemPathToSelect.Last());
				return itemPathToSelect != null && stItemPathToSelect.Count() == itemPathToSelect.Length;
			}
			return false;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// OnClosed already disposes components and sets the field to null, so after a normal
			// close this branch finds nothing left to dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );

			
			//Fix for memory-leak related reverse linked nodes
			_documentationView.Dispose();
			_documentationView = null;
		}


		/* ======================================================================
					InputAssistantDialog::OnClosed
		   ====================================================================== */
		protected override void OnClosed(EventArgs e)
		{
			// Removing with a newly created delegate works because delegate equality compares the
			// target and method, not the delegate instance.
			_itemsView.ColumnClick -= new ColumnClickEventHandler(OnItemsViewColumnClick);
			_itemsView.ColumnRClick -= new MouseEventHandler(OnItemsViewColumnRClick);
			_categoryView.SelectionChanged -= new EventHandler(OnCategoryViewSelectionChanged);

			// Size and column widths are saved before any view or model is torn down.
			OptionsHelper.DialogSize = this.Size;
			_itemModel.SaveColumnWidths();

			// Always removes index 0 before disposing that page, so the loop ends once the
			// collection is empty; disposing a page also disposes its child controls.
			while (_tabControl.Controls.Count > 0)
			{
				Control c = _tabControl.Controls[0];
				_tabControl.Controls.RemoveAt(0);
				c.Dispose();
			}

			// The text search model exists only if OnLoad ran.
			if (_textSearchModel != null)
				_textSearchModel.Clear();

			_textSearchModel = null;

			if (_textSearchView != null)
			{
				_textSearchView.Clear();
				_textSearchView.Dispose();
				_textSearchView = null;
			}

			// Detaches the item model's root nodes before the tree view is cleared.
			_itemModel.SetRootNodes(null);

			// The cached scaled bitmaps were created by this dialog, so it disposes them itself.
			foreach (Image img in _ImageCache.Values)
				img.Dispose();

			_ImageCache.Clear();
			_itemsView.Clear();
			_itemsViewImages.Clear();
			_itemsViewTexts.Clear();
			_itemsViewCert.Clear();
			_categoryView.Clear();
			this._imageList1.Dispose();
			this._imageList2.Dispose();

			_itemsView.Dispose();

			_itemsViewImages.Dispose();
			_itemsViewTexts.Dispose();
			_itemsViewCert.Dispose();
			_categoryView.Dispose();


			_itemModel = null;
			_itemsView = null;
			_itemsViewImages = null;
			_itemsViewTexts = null;
			_itemsViewCert = null;
			_categoryView = null;
			_target = null;

			// Filter combo items are cleared before disposal; the category filter combo is not
			// touched here.
			_comboBoxFilterTextSearch.Items.Clear();
			_comboBoxFilterTextSearch.Dispose();
			_comboBoxFilterTextSearch = null;

			_incompleteTimer.Dispose();
			_incompleteTimer = null;

			// Clears the category model's roots before the reference is dropped.
			_categoryModel.ClearRootNodes();
			_categoryModel = null;

			_assistantScope = null;

			_htImageItems.Clear();
			_htTextsItems.Clear();
			_htCertItems.Clear();

			if(components != null)
			{
				components.Dispose();
			}

			components = null;

			// Base OnClosed runs before the temp file is deleted, so the file removal is the final
			// step.
			base.OnClosed(e);

			DeleteDocumentationTempFile();
		}
		#endregion // Implementation

		#region Overridables

		#region Helper files
		/// <summary>
		/// Deletes the documentation temp file if it exists and ignores any exception. The
		/// constructor calls it once on the GetTempFileName path and OnClosed calls it on the .html
		/// path.
		/// </summary>
		private void DeleteDocumentationTempFile()
		{
			try
			{
				if (AuthFile.Exists(_stDocumentationTempFile))
					AuthFile.Delete(_stDocumentationTempFile);
			}
			catch
			{
			}
		}
		#endregion // Helper files

		#region update UI
		/// <summary>
		/// Switches between two size modes and writes the choice back to
		/// OptionsHelper.ShowDocumentation. Shown: minimum height is the large height and the
		/// maximum is 1500 by 1000. Hidden: minimum and maximum heights both equal the small
		/// height.
		/// </summary>
		private void UpdateShowDocumentation()
		{
			if (_showDocumentationCheckBox.Checked)
			{
				// Show documentation
				_documentationLabel.Visible = true;
				_documentationView.Visible = true;
				// The form height is set before the limits here, whereas the hidden branch sets
				// the limits first and the height last.
				this.Height = _nLargeHeight;

				Size size = this.MinimumSize;
				size.Height = _nLargeHeight;
				size.Width = _nSmallWidth;
				this.MinimumSize = size;

				size = this.MaximumSize;
				size.Height = 1000;
				size.Width = 1500;
				this.MaximumSize = size;

				OptionsHelper.ShowDocumentation = true;
			}
			else
			{
				// Hide documentation
				Size size = this.MinimumSize;
				// Equal minimum and maximum heights leave only horizontal resizing while
				// documentation is hidden.
				size.Height = _nSmallHeight;
				size.Width = _nSmallWidth;
				this.MinimumSize = size;

				size = this.MaximumSize;
				size.Height = _nSmallHeight;
				size.Width = 1500;
				this.MaximumSize = size;

				_documentationLabel.Visible = false;
				_documentationView.Visible = false;
				this.Height = _nSmallHeight;

				OptionsHelper.ShowDocumentation = false;
			}
		}

		/// <summary>
		/// Splits the documentation area between the plain-text comment and the inputs and outputs
		/// tree. The text comes from HtmlDocumentation, or from Documentation for items that
		/// support documentation. A null item or a null text collapses the text panel.
		/// </summary>
		private void UpdateDocumentation(IInputAssistantItem inputAssistantItem)
		{
			string stDocumentation = null;

			IEnumerable<IDocumentationItem> inputsOutputs = null;
			bool bAppend = false;

			if (inputAssistantItem != null)
			{
				stDocumentation = inputAssistantItem.HtmlDocumentation; 

				if (inputAssistantItem is IInputAssistantItemSupportsDocumentation tool)
				{
					stDocumentation = tool.Documentation;

					inputsOutputs = tool.InputsOutputs;
					// Appending the tree is needed only when the inputs and outputs sequence has
					// at least one entry; ToLList materializes it to count.
					bAppend = inputsOutputs != null && inputsOutputs.ToLList().Count > 0;
				}
			}

			int nSplitContainerHeight = _documentationSplitContainer.Height;
			// Hiding: Panel1MinSize is zeroed before the splitter moves to 0, and Panel2MinSize of
			// height minus 1 gives the tree almost all of the space; a 100-pixel container gets
			// 99.
			if (stDocumentation == null)
			{
				// Hide doc split plate
				_documentationSplitContainer.SplitterWidth = 1;
				_documentationSplitContainer.Panel1MinSize = 0;
				_documentationSplitContainer.Panel2MinSize = nSplitContainerHeight - 1;
				_documentationSplitContainer.SplitterDistance = 0;
			}
			else
			{
				// Show doc plate
				_documentationSplitContainer.Panel1MinSize = 25;

				// The comment box shows a plain-text conversion, while the raw text is still used
				// below for counting lines.
				_commentTextBox.Text = APEnvironment.CreateToolTipService().ConvertReStructuredTextDocuCommentToPlainText(stDocumentation);

				// Lines are counted by CRLF only, so text with bare LF line breaks counts as a
				// single line.
				string[] rgstLines = stDocumentation.Split(new string[] { "\r\n" }, StringSplitOptions.None);

				// Height of one line in the comment box font, measured with a single character.
				int nTextHeight = TextRenderer.MeasureText("X", _commentTextBox.Font).Height;

				if (bAppend)
				{
					// Display both
					_documentationSplitContainer.Panel2MinSize = 25;
					_documentationSplitContainer.SplitterWidth = 4;

					// Example: 18-pixel lines and 5 lines give 90; a 240-pixel container gives
					// half of 120; 90 fits, so the splitter sits at 90 with no scrollbar. With 10
					// lines (180) the splitter sits at 120 with a vertical scrollbar.
					int nDocumentationHeight = nTextHeight * rgstLines.Length;
					int nLine10 = nSplitContainerHeight / 2;

					if (nDocumentationHeight <= nLine10)
					{
						// Documentation fits into the upper half
						_documentationSplitContainer.SplitterDistance = nDocumentationHeight;
						_commentTextBox.ScrollBars = ScrollBars.None;
						// Pinning Panel1MinSize to the text height stops the splitter from
						// shrinking the comment below its full height.
						_documentationSplitContainer.Panel1MinSize = nDocumentationHeight;
					}
					else
					{
						// Documentation needs scrolling
						_documentationSplitContainer.SplitterDistance = nLine10;
						_commentTextBox.ScrollBars = ScrollBars.Vertical;
					}
				}
				else
				{
					// Show doc only
					_documentationSplitContainer.SplitterWidth = 1;
					_documentationSplitContainer.Panel1MinSize = 0;
					_documentationSplitContainer.Panel2MinSize = 0;
					// Text-only mode moves the splitter to the full container height, leaving the
					// empty tree panel no room.
					_documentationSplitContainer.SplitterDistance = nSplitContainerHeight;
				}
			}

			// The model is rebuilt on every call, including null, which leaves the inputs and
			// outputs view empty.
			var hasOptionalInputs = HasOptionalInputs(inputsOutputs);
			var inputsOutputsTreeModel = new InputsOutputsModel(hasOptionalInputs);
			if (inputsOutputs != null)
			{
				foreach (IDocumentationItem descItem in inputsOutputs)
				{
					inputsOutputsTreeModel.AddNode(new InputsOutputsNode(descItem, hasOptionalInputs));
				}
			}
			_documentationView.Model = inputsOutputsTreeModel;

		}

		/// <summary>
		/// True when any input has a non-empty initial value; the flag is passed to both the model
		/// and each node.
		/// </summary>
		private bool HasOptionalInputs(IEnumerable<IDocumentationItem> inputsOutputs)
		{
			if (inputsOutputs != null)
			{
				foreach (IDocumentationItem descItem in inputsOutputs)
				{
					if (VarFlag.Input == descItem.KindOf && !string.IsNullOrEmpty(descItem.Initial))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Shows or hides the loading banner and shifts the tab panel by the label height plus 8.
		/// Example: a 23-pixel label moves the panel down 31 pixels and shortens it by 31, so its
		/// bottom edge does not move. Passing false restores the recorded values.
		/// </summary>
		private void ShowIncompleteIndication(bool bShow)
		{
			int nYOffset = bShow ? _incompleteLabel.Height + 8 : 0;

			_incompletePictureBox.Visible = bShow;
			_incompleteLabel.Visible = bShow;

			// move the tab panel down or up
			_tabPanel.Location = new Point(_tabPanel.Left, _nOriginalY + nYOffset);
			_tabPanel.Height = _nOriginalHeight - nYOffset;
		}

		/// <summary>
		/// Keeps the size of rToAdjust and moves it so its center matches rect's center. Example:
		/// rect (0,0,100,80) and a 40 by 20 box give (30,30,40,20).
		/// </summary>
		private void Center(ref Rectangle rToAdjust, ref Rectangle rect)
		{
			Point point = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
			rToAdjust = new Rectangle(point.X - rToAdjust.Width / 2, point.Y - rToAdjust.Height / 2, rToAdjust.Width, rToAdjust.Height);
		}

		/// <summary>
		/// Owner-draws one image-list row: an image area on top and a text band below. The text
		/// band doubles in height when the name is wider than the row, and LargeIcon mode uses a
		/// fixed 128-pixel cell. Nothing is drawn when the bounds are not taller than the text
		/// band.
		/// </summary>
		private void _itemsViewImages_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
			int nTextHeight = _itemsViewImages.Font.Height;
			float flTextWidth = e.Graphics.MeasureString(e.Item.Text, _itemsViewImages.Font).Width;
			Rectangle r = e.Bounds;
			// Doubling leaves room for the name to wrap onto a second line.
			if (flTextWidth > r.Width)
				nTextHeight *= 2;
			r = e.Bounds;
			if (r.Height > nTextHeight)
			{
				Rectangle r1 = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
				// r2 is the image area: the row bounds minus the text band at the bottom.
				Rectangle r2 = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - nTextHeight);
				if (_itemsViewImages.View == View.LargeIcon)
				{
					r1 = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, (int)128);
					r2 = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, (int)(128 - nTextHeight));
				}
				Rectangle rect = new Rectangle();
				Rectangle rectText = r1;
				rectText.X += 2;
				rectText.Width -= 4;
				// The text band starts directly below the image area and is exactly one text
				// height tall.
				rectText.Y += r2.Height;
				rectText.Height = nTextHeight;

				e.DrawBackground();

				IInputAssistantItem6 item;
				Image img = null;
				if ((item = _htImageItems[e.Item.Text] as IInputAssistantItem6) != null)
				{
					if (item.Image != null)
					{
						img = item.Image;
						GraphicsUnit pixelUnit = GraphicsUnit.Pixel;
						rect = Rectangle.Truncate(img.GetBounds(ref pixelUnit));
						// Factors above 1 mean the image is larger than the area. Example: a 200
						// by 100 image in a 100 by 100 area gives 2.0 and 1.0, so the image is
						// scaled by 2.0 to 100 by 50.
						double flXScaleFactor = (rect.Width * 1.0) / r2.Width;
						double flYScaleFactor = (rect.Height * 1.0) / r2.Height;
						if (flXScaleFactor > flYScaleFactor && flXScaleFactor > 1.0)
						{
							rect.Width = (int)(rect.Width / flXScaleFactor);
							rect.Height = (int)(rect.Height / flXScaleFactor);
						}
						else if (flYScaleFactor > flXScaleFactor && flYScaleFactor > 1.0)
						{
							rect.Width = (int)(rect.Width / flYScaleFactor);
							rect.Height = (int)(rect.Height / flYScaleFactor);
						}
						else if (flXScaleFactor > 1.0 || flYScaleFactor > 1.0)
						{
							rect.Width = (int)(rect.Width / flXScaleFactor);
							rect.Height = (int)(rect.Height / flYScaleFactor);
						}

						Center(ref rect, ref r2);

						Image imgResized = img;
						// A scaled copy is made once per item and reused from _ImageCache on later
						// paints; unscaled images are drawn directly.
						if (flXScaleFactor > 1.0 || flYScaleFactor > 1.0)
						{
							if (!_ImageCache.TryGetValue(item, out imgResized))
							{
								Bitmap bitmap = new Bitmap(rect.Width, rect.Height);
								Graphics g = Graphics.FromImage(bitmap);
								g.DrawImage(img, 0, 0, rect.Width, rect.Height);
								g.Dispose();

								imgResized = bitmap;
								_ImageCache.Add(item, imgResized);
							}
						}
						e.Graphics.DrawImage(imgResized, rect);
					}
				}

				if ((e.State & ListViewItemStates.Selected) != 0)
				{
					// Selection draws a half-transparent blue (alpha 128) over the image and an
					// opaque blue under the text.
					Brush brush1 = new SolidBrush(Color.FromArgb(128, Color.FromArgb(51, 153, 255)));
					Brush brush2 = new SolidBrush(Color.FromArgb(255, Color.FromArgb(51, 153, 255)));
					if (img != null)
						e.Graphics.FillRectangle(brush1, rect);
					e.Graphics.FillRectangle(brush2, rectText);
				}

				// Draw string to the window.
				// Set format of string.
				StringFormat drawFormat = new StringFormat();

				// Long names end in an ellipsis and sit centered at the bottom of the text band.
				drawFormat.Trimming = StringTrimming.EllipsisCharacter;

				drawFormat.Alignment = StringAlignment.Center;
				drawFormat.LineAlignment = StringAlignment.Far;

				// Draw string to screen.
				e.Graphics.DrawString(e.Item.Text, _itemsViewImages.Font,
					new System.Drawing.SolidBrush((e.State & ListViewItemStates.Selected) != 0 ? System.Drawing.Color.White : System.Drawing.Color.Black),
					rectText, drawFormat);
			}
		}

		/// <summary>
		/// Rebuilds the items area for the selected category. _bInUpdateItems stops the filter
		/// combo handler from reacting while the combo is refilled. ForceStructuredView overrides
		/// an unchecked structured view checkbox. The category's interface then chooses which one
		/// of the four views is visible.
		/// </summary>
		private void UpdateItems()
		{
			if (_itemModel != null)
			{
				IInputAssistantCategory ia_category = null;
				try
				{
					_bInUpdateItems = true;
					ia_category = SelectedCategory;
					IInputAssistantCategory2 ia_category2 = ia_category as IInputAssistantCategory2;
					bool bStructuredView = _structuredViewCheckBox.Checked;

					if (ia_category2 != null)
					{
						if (!bStructuredView && ia_category2.GetFlag(CategoryFlags.ForceStructuredView))
						{
							bStructuredView = true;
						}
					}
					this.Cursor = Cursors.WaitCursor;

					_itemsView.BeginUpdate();

					// Root lines are shown only in structured mode.
					_itemsView.ShowRootLines = bStructuredView;

					Filter selectedFilter = Filter.None;
					IVariablesInputAssistantCategory2 variablesCategory = ia_category as IVariablesInputAssistantCategory2;
					// The filter combo appears only for variables categories flagged Structured.
					// It is refilled with all nine filters, and the stored filter is reselected,
					// or None if the stored filter is not in the list.
					if (variablesCategory != null && variablesCategory.GetFlag(CategoryFlags.Structured))
					{
						_comboBoxFilterCategories.Items.Clear();

						CategoryFilterItem noFilterItem = new CategoryFilterItem(Filter.None, "None");
						_comboBoxFilterCategories.Items.Add(noFilterItem);
						_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.Local, "LocalVariables"));
						_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.Global, "GlobalVariables"));
						_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.Input, "Inputs"));
						_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.Output, "Outputs"));
						_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.Mapping, "Mappings"));
						_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.Parameter, "Parameter"));
						_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.Constant, "Constants"));
						_comboBoxFilterCategories.Items.Add(new CategoryFilterItem(Filter.Address, "Address"));

						selectedFilter = OptionsHelper.GetCategoryFilter(ia_category);
						// None is preselected first, so the combo always has a selection even when
						// the stored filter matches no entry.
						_comboBoxFilterCategories.SelectedItem = noFilterItem;
						foreach (CategoryFilterItem filterItem in _comboBoxFilterCategories.Items)
						{
							if (filterItem.Filter == selectedFilter)
							{
								_comboBoxFilterCategories.SelectedItem = filterItem;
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
					// Any variables category gets a filter: the restored one when the combo is
					// shown, otherwise Filter.None.
					if (variablesCategory != null)
					{
						variablesCategory.SetFilter(selectedFilter);
					}
					// The tree model is loaded for every category, including those shown in a list
					// view.
					_itemModel.SetCategory(ia_category, bStructuredView, _assistantScope);

					if (ia_category != null && ia_category is IInputAssistantImageListCategory)
					{
						// Not a tree -> hide tree view
						_itemsView.Visible = false;
						_itemsViewTexts.Visible = false;
						_itemsViewCert.Visible = false;
						_itemsViewImages.Visible = true;

						_itemsViewImages.Items.Clear();
						foreach (Image img in _ImageCache.Values)
							img.Dispose();
						_ImageCache.Clear();
						_htImageItems.Clear();

						// Each image list is filled with a single placeholder icon, once. Every
						// row uses index 0, and the real pictures are painted in
						// _itemsViewImages_DrawItem.
						if (_imageList1.Images.Count == 0)
						{
							// First create only one image for a fast update
							_imageList1.Images.Add((Image)System.Drawing.Bitmap.FromHicon(SystemIcons.Information.Handle));
							_imageList2.Images.Add((Image)System.Drawing.Bitmap.FromHicon(SystemIcons.Information.Handle));
						}
						// The rows and _htImageItems are filled in the same order; a repeated Name
						// throws from Hashtable.Add, and the finally block below still resets the
						// view state.
						foreach (IInputAssistantItem6 item in ia_category.GetItems(false, 0, Guid.Empty))
						{
							_itemsViewImages.Items.Add(item.Name, 0);
							_htImageItems.Add(item.Name, item);
						}
					}
					else if (ia_category != null && ia_category is IInputAssistantTextListCategory)
					{
						// Not a tree -> hide tree view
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

						// One three-slot array is reused for every row, and only the first two
						// slots are filled.
						string[] texts = new string[3];
						foreach (IInputAssistantItem6 item in ia_category.GetItems(false, 0, Guid.Empty))
						{
							texts[0] = item.Origin;
							texts[1] = item.Name;

							ListViewItem lv = new ListViewItem(texts);
							_itemsViewTexts.Items.Add(lv);

							// Keyed by Origin, the same text placed in the row's first column,
							// which SelectedCategoryViewItem reads back.
							_htTextsItems.Add(item.Origin, item);

						}

					}
					else if (ia_category != null && ia_category is IInputAssistantCertificateCategory)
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
						foreach (Image img in _ImageCache.Values)
							img.Dispose();
						_ImageCache.Clear();

						// Certificate images are added to _imageList3 only while it is empty, so
						// later rebuilds keep the first set.
						Bitmap[] images = (ia_category as IInputAssistantCertificateCategory).GetCertImg();

						if (_imageList3.Images.Count == 0)
						{
							foreach (Bitmap b in images)
								_imageList3.Images.Add(b);
						}

						_htCertItems.Clear();

						foreach (IInputAssistantItemCert certfItem in ia_category.GetItems(false, 0, Guid.Empty))
						{
							string[] texts = new string[4];
							int nImageIndex = -1;

							texts[0] = certfItem.CertID;
							texts[1] = certfItem.CertInfo;
							// Without a certificate, the name and thumbprint cells stay null.
							if (certfItem.Cert != null)
							{
								texts[2] = certfItem.Cert.GetNameInfo(X509NameType.SimpleName, false);
								texts[3] = certfItem.Cert.Thumbprint;
							}

							if (_imageList3.Images.Count != 0)
							{
								// The item's image index is used only when it falls inside the
								// image list; otherwise the row is created without an image.
								if (certfItem.CertImageIndex >= 0 && certfItem.CertImageIndex < _imageList3.Images.Count)
									nImageIndex = certfItem.CertImageIndex;
							}
							ListViewItem lv = nImageIndex == -1 ? new ListViewItem(texts) : new ListViewItem(texts, nImageIndex);

							_itemsViewCert.Items.Add(lv);
							// Duplicate CertIDs still get their own rows, but the lookup keeps the
							// first item for that ID.
							if (!_htCertItems.ContainsKey(certfItem.CertID))
								_htCertItems.Add(certfItem.CertID, certfItem);
						}

					}
					else
					{
						// Show tree view
						_itemsView.Visible = true;
						_itemsViewTexts.Visible = false;
						_itemsViewCert.Visible = false;


						_itemsViewImages.Visible = false;
					}
				}
				finally
				{
					// Runs even when rebuilding throws. The namespace checkbox stays disabled
					// until UpdateCheckBoxes re-enables it for a selected item. The structured
					// view checkbox follows the category and is disabled when the category forces
					// structure.
					_itemsView.EndUpdate();
					this.Cursor = Cursors.Default;

					_checkBoxInsertWithNamespace.Enabled = false;
					if (ia_category != null)
					{
						bool bEnableStructuredView = ia_category.EnableStructuredView;
						IInputAssistantCategory2 ia_category2 = ia_category as IInputAssistantCategory2;
						if (ia_category2 != null && ia_category2.GetFlag(CategoryFlags.ForceStructuredView))
						{
							bEnableStructuredView = false;
						}
						_structuredViewCheckBox.Enabled = bEnableStructuredView;
					}
					else
					{
						_structuredViewCheckBox.Enabled = false;
					}
					_bInUpdateItems = false;
				}
			}
		}

		/// <summary>
		/// Depth-first walk from node, or from the roots when node is null. Non-selectable items
		/// are expanded and descended into. The first selectable node met is stored in nodeToSelect
		/// and never replaced afterwards.
		/// </summary>
		private void ExpandItems(TreeTableViewNode node, ref TreeTableViewNode nodeToSelect)
		{
			TreeTableViewNodeCollection childNodes = node != null ? node.Nodes : _itemsView.Nodes;
			Debug.Assert(childNodes != null);
			foreach (TreeTableViewNode childNode in childNodes)
			{
				if (_itemsView.GetModelNode(childNode) is InputAssistantItemNode assistantModelNode && assistantModelNode.Item != null)
				{
					if (assistantModelNode.Item.Selectable)
					{
						if (nodeToSelect == null)
						{
							nodeToSelect = childNode;
						}
					}
					else
					{
						childNode.Expand();
						ExpandItems(childNode, ref nodeToSelect);
					}
				}
			}
		}

		#region Combine input path
		/// <summary>
		/// Recurses to the root before adding, so the list ends up root-first; for A &gt; B &gt; C
		/// it holds A, B, C. Recursion stops at a parent that is not an InputAssistantItemNode.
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

		/// <summary>
		/// Wraps the recursive collector; a null node yields an empty list.
		/// </summary>
		private IEnumerable<IInputAssistantItem> GetSelectedCategoryViewItemPath(InputAssistantItemNode childModelNode)
		{
			List<IInputAssistantItem> lstPath = new List<IInputAssistantItem>();
			CollectSelectedCategoryViewItemPath(lstPath, childModelNode);
			return lstPath;
		}
		#endregion

		#region Selection and inseration
		/// <summary>
		/// Finds the signature for three item kinds: signature items directly, variable items
		/// through their type, and access items through a user-defined base type. bIsCallable
		/// starts true and turns false only when a found signature is not callable. Other kinds
		/// return null with bIsCallable still true.
		/// </summary>
		private ISignature GetCallingSignatures(IInputAssistantItem item, out IPreCompileContext pcc, out bool bIsCallable)
		{
			bIsCallable = true;
			pcc = null;

			if (item is ISignatureInputAssistantItem)
			{
				pcc = ((ISignatureInputAssistantItem)item).PreCompileContext;
				ISignature theSignature = ((ISignatureInputAssistantItem)item).Signature;

				if (!IsSignatureCallable(pcc, theSignature))
					bIsCallable = false;

				return theSignature;
			}

			if (item is IVariableInputAssistantItem)
			{
				pcc = ((IVariableInputAssistantItem)item).PreCompileContext;
				IVariable var = ((IVariableInputAssistantItem)item).Variable;
				IType type = (var != null) ? var.Type : null;

				ISignature theSignature = FindSignature(pcc, type);

				if (!IsSignatureCallable(pcc, theSignature))
					bIsCallable = false;

				return theSignature;
			}

			if (item is AccessInputAssistantItem)
			{
				pcc = ((AccessInputAssistantItem)item).PreCompileContext;
				IType baseType = ((AccessInputAssistantItem)item).BaseType;

				// Access items are resolved only when the base type is user-defined; other base
				// types fall through to null.
				if (baseType != null && baseType.Class == TypeClass.UserdefType)
				{
					ISignature theSignature = (pcc != null) && (baseType != null) ? FindSignature(pcc, baseType) : null;

					if (!IsSignatureCallable(pcc, theSignature))
						bIsCallable = false;

					return theSignature;
				}
			}
			return null;
		}

		/// <summary>
		/// Return a signature for fbtype.
		/// </summary>
		/// <param name="pcc"></param>
		/// <param name="type"></param>
		/// <returns>
		/// null	if something failed.
		/// </returns>
		public static ISignature FindSignature(IPreCompileContext pcc, IType type)
		{
			// User-defined types are looked up by qualified name in a precompile scope. Pointer,
			// reference and array types unwrap to their base while that base is a pointer, array
			// or user-defined type, so a pointer to an array of an FB type ends at the FB
			// signature. Any other type class yields null.
			switch (type.Class)
			{
				case TypeClass.UserdefType:
					IUserdefType2 udt = type as IUserdefType2;
					udt.ToString();

					// The scope is created with Guid.Empty; a context that does not yield an
					// IPrecompileScope2 ends the lookup with null.
					IPrecompileScope2 pcma = pcc.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;

					if (pcma == null)
						return null;

					// Only a qualified name expression can be looked up globally; anything else
					// returns null.
					IQualifiedNameExpression qne = udt.NameExpression as IQualifiedNameExpression;

					if (qne == null)
						return null;

					ISignature sign = pcma.FindSignatureGlobal(qne);

					return sign;

				case TypeClass.Pointer:
					IPointerType pt = type as IPointerType;

					switch (pt.Base.Class)
					{
						case TypeClass.Pointer:
						case TypeClass.Array:
						case TypeClass.UserdefType:
							return FindSignature(pcc, pt.Base);
					}
					break;

				case TypeClass.Reference:
					IReferenceType rt = type as IReferenceType;

					switch (rt.Base.Class)
					{
						case TypeClass.Pointer:
						case TypeClass.Array:
						case TypeClass.UserdefType:
							return FindSignature(pcc, rt.Base);
					}
					break;

				case TypeClass.Array:
					IArrayType at = type as IArrayType;

					switch (at.Base.Class)
					{
						case TypeClass.Pointer:
						case TypeClass.Array:
						case TypeClass.UserdefType:
							return FindSignature(pcc, at.Base);
					}
					break;
				default:
					break;
			}
			return null;
		}

		/// <summary>
		/// Action, function, FB, program and method signatures count as callable. A declaration
		/// counts only when flagged IsPointedTo, holds exactly one variable of user-defined type,
		/// and that type name resolves to exactly one FB signature. A null signature is not
		/// callable.
		/// </summary>
		private bool IsSignatureCallable(IPreCompileContext pcc, ISignature signature)
		{
			if (signature != null)
			{
				switch (signature.POUType)
				{
					case Operator.ActionImplementation:
					case Operator.Function:
					case Operator.FunctionBlock:
					case Operator.Program:
					case Operator.Method:
						return true;

					case Operator.Declaration:
						if (signature.GetFlag(SignatureFlag.IsPointedTo))
						{
							IVariable[] vars = signature.All;
							if (vars != null && vars.Length == 1 && vars[0].Type != null && vars[0].Type.Class == TypeClass.UserdefType)
							{
								// This needs an IPreCompileContext13; with any other context the
								// lookup gives null and the declaration is treated as not
								// callable.
								ISignature[] signatures = (pcc as IPreCompileContext13)?.FindSignature(vars[0].Type.ToString());
								if (signatures != null && signatures.Length == 1)
								{
									if (signatures[0].POUType == Operator.FunctionBlock)
										return true;
								}
							}
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// With no candidates or a null array it returns null, with one candidate it returns it
		/// directly, and with more it asks the user in a modal prototype dialog, where cancelling
		/// gives null.
		/// </summary>
		private ISignature SelectSignature(IPreCompileContext pcc, ISignature[] signatures, InputAssistantScope assistantScope)
		{
			if (signatures != null)
				switch (signatures.Length)
				{
					case 0:
						// No candidates
						return null;

					case 1:
						// First candidate
						return signatures[0];

					default:
					{
						// More than one candidates
						SelectPrototypeDialog selectPrototypeDialog = new SelectPrototypeDialog();
						selectPrototypeDialog.Initialize(pcc, signatures, assistantScope);
						if (selectPrototypeDialog.ShowDialog(this) == DialogResult.OK)
							return selectPrototypeDialog.SelectedSignature;
						return null;
					}
				}
			return null;
		}

		/// <summary>
		/// For an FB signature that implements ISignature2, it opens a precompile scope for the
		/// FB's object guid and returns the FB_INIT declaration found there. Null input, a
		/// non-ISignature2 signature, a null scope or a missing FB_INIT all give null.
		/// </summary>
		private ISignature FindFBInitSignature(ISignature signFB, IPreCompileContext pcc)
		{
			if (signFB != null && pcc != null)
				if (signFB is ISignature2)
				{
					IPrecompileScope pcs = APEnvironment.LMServiceProvider.PreCompileService.CreatePrecompileScope(pcc as ILMPreCompileSet, signFB.ObjectGuid);
					if (pcs == null)
						return null;
					return pcs.FindDeclaration("FB_INIT", out IVariable _, out ISignature signFbInit, out IPrecompileScope _) ? signFbInit : null;
				}
			return null;
		}

		/// <summary>
		/// Builds the final text and sends it to the target. It returns false when no selectable
		/// item is chosen, or when arguments are requested but no signature is found;
		/// OnOkButtonClick then keeps the dialog open. Once the name is built it returns true, even
		/// if the target call throws.
		/// </summary>
		private bool InsertIntoTarget()
		{
			IInputAssistantItem item = null;
			// The item is taken from the tab that is active: the category views or the search
			// results.
			if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_CATEGORIES)
				item = SelectedCategoryViewItem;
			else
				item = SelectedTextSearchItem;

			string stArguments = string.Empty;

			if ((item != null) && (item.Selectable))
			{
				// In a declaration editor, an FB type whose FB_INIT has more than two inputs first
				// gets FB_INIT arguments, and any formatter output below is appended to them.
				if (InDeclaration && item is ISignatureInputAssistantItem)
				{
					var fbTypeSignatureItem = item as ISignatureInputAssistantItem;
					var fbTypeSignature = fbTypeSignatureItem.Signature;
					if (fbTypeSignature != null && fbTypeSignature.POUType == Operator.FunctionBlock)
					{
						var fbInitSignature = FindFBInitSignature(fbTypeSignature, fbTypeSignatureItem .PreCompileContext);
						if (fbInitSignature != null && fbInitSignature.Inputs.Length > 2)
							stArguments = FBInitArgumentsFormatter.FormatString(fbInitSignature);
					}
				}

				IInputAssistantCategory category = this.SelectedCategory;
				bool bImageCategory = category != null && category is IInputAssistantImageListCategory;

				// Take the input from the parameter list
				if (_argumentsCheckBox.Enabled && _argumentsCheckBox.Checked && !bImageCategory)
				{
					IInputAssistantArgumentsFormatter theFormatter = null;

					bool bIsCallable = false;
					IPreCompileContext pcc = null;
					ISignature theSignature = GetCallingSignatures(item, out pcc, out bIsCallable);

					if (theSignature != null)
					{
						// Property signatures get no argument text.
						if (!theSignature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
						{
							// Determine if the signature is a FB instance and if the FB signature exists
							if (theSignature.GetFlag(SignatureFlag.IsPointedTo))
							{
								IVariable[] vars = theSignature.All;
								if (vars != null && vars.Length == 1 && vars[0].Type != null && vars[0].Type.Class == TypeClass.UserdefType)
								{
									ISignature[] signatures = (pcc as IPreCompileContext13)?.FindSignature(vars[0].Type.ToString());
									if (signatures != null && signatures.Length == 1)
									{
										// Our signature is the function block in this case
										if (signatures[0].POUType == Operator.FunctionBlock)
											theSignature = signatures[0];
									}
								}
							}

							// The target supplies one formatter per POU type; declarations share
							// the FB formatter, and any other type gets no arguments.
							switch (theSignature.POUType)
							{
								case Operator.Program:
									theFormatter = _target.ProgramArgumentsFormatter;
									break;

								case Operator.FunctionBlock:
								case Operator.Declaration:
									theFormatter = _target.FunctionBlockArgumentsFormatter;
									break;

								case Operator.Function:
									theFormatter = _target.FunctionArgumentsFormatter;
									break;

								case Operator.ActionImplementation:
									theFormatter = _target.ActionArgumentsFormatter;
									break;

								case Operator.Method:
									theFormatter = _target.MethodArgumentsFormatter;
									break;
							}

							if (theFormatter != null)
								stArguments = stArguments + theFormatter.FormatString(theSignature);
							
						}
					}
					else
					{
						// Arguments were requested but no signature was found, so nothing is
						// inserted.
						return false;
					}
				}
			}
			else
			{
				// Not valid IAItem
				return false;
			}

			string stNamespace;
			string stQualifiedName = item.QualifiedName;
			IInputAssistantItem5 item5 = item as IInputAssistantItem5;
			// With namespace insertion available but unchecked, the GVL prefix and dot are
			// removed. Example: prefix GVL_Main turns GVL_Main.bStart into bStart. Replace removes
			// every occurrence, not only a leading one.
			if (_checkBoxInsertWithNamespace.Enabled &&
				item5 != null && !_checkBoxInsertWithNamespace.Checked
				&& item5.GetFlag(ItemFlags.GVLVariables)
				&& !item5.GetFlag(ItemFlags.IsTextList))
			{
				stQualifiedName = stQualifiedName.Replace(item5.GVLPrefix + ".", "");
			}
			// The namespace is prepended when the checkbox is enabled and checked, or for
			// text-list items when it is disabled. It is skipped if the name already starts with
			// it, so namespace Lib and FB_X give Lib.FB_X but Lib.FB_X stays unchanged.
			if (
				item5 != null 
				&& 
					(
						(_checkBoxInsertWithNamespace.Enabled && _checkBoxInsertWithNamespace.Checked) 
						||
						(!_checkBoxInsertWithNamespace.Enabled && item5.GetFlag(ItemFlags.IsTextList))
					)
				)
			{
				stNamespace = ((IInputAssistantItem4)item5).Namespace;
				if (!string.IsNullOrEmpty(stNamespace))
				{
					if (!stQualifiedName.StartsWith(stNamespace + "."))
						stQualifiedName = stNamespace + "." + stQualifiedName;
				}
			}

			try
			{
				// On the search tab, the category comes from the selected result instead of the
				// category view.
				IInputAssistantTarget3 _target3 = _target as IInputAssistantTarget3;
				IInputAssistantCategory2 inputAssistantCategory = SelectedCategory as IInputAssistantCategory2;
				if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_TEXTSEARCH)
				{
					TextSearchItemNode test = SelectedTextSearchNode;
					if (test != null && test.Item != null)
						inputAssistantCategory = test.Category as IInputAssistantCategory2;
				}

				// Targets implementing IInputAssistantTarget3 get the name, arguments and
				// category, and IInputAssistantTarget4 targets also get the item. All other cases
				// send one string, whose form depends on the category kind.
				if (_target3 != null && inputAssistantCategory != null)
				{
					IInputAssistantTarget4 target4 = _target as IInputAssistantTarget4;
					if (target4 != null)
						target4.InputAssistantCompleted(stQualifiedName, stArguments, inputAssistantCategory, item);
					else
						_target3.InputAssistantCompleted(stQualifiedName, stArguments, inputAssistantCategory);
				}
				else if (SelectedCategory is IInputAssistantImageDefaultCategory)
				{
					// Default image categories always send the fixed text <default>, whatever item
					// is selected.
					_target.InputAssistantCompleted("<default>");
				}
				else if (SelectedCategory is IInputAssistantImageListCategory)
				{
					// Image items are sent as category name, dot, item name, using the search
					// result's category on the search tab.
					if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_TEXTSEARCH
						&& SelectedTextSearchNode.Category != null)
					{
						IInputAssistantCategory test = SelectedTextSearchNode.Category;
						_target.InputAssistantCompleted(test.Name + "." + stQualifiedName);
					}
					else
						_target.InputAssistantCompleted(SelectedCategory.Name + "." + stQualifiedName);
				}
				else if (SelectedCategory is IInputAssistantTextListCategory)
				{
					IInputAssistantItem3 ia_item = item as IInputAssistantItem3;
					if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_TEXTSEARCH
						&& SelectedTextSearchNode.Category != null)
					{
						IInputAssistantCategory test = SelectedTextSearchNode.Category;
						// Text-list items are sent with their Origin instead of the qualified
						// name, prefixed by the category name.
						_target.InputAssistantCompleted(test.Name + "." + ia_item.Origin);
					}
					else
						_target.InputAssistantCompleted(SelectedCategory.Name + "." + ia_item.Origin);
				}
				else if (SelectedCategory is IInputAssistantCertificateCategory)
				{
					// Certificate items send the certificate's simple name, or an empty string
					// when the item has no certificate.
					string stCertName = string.Empty;
					IInputAssistantItemCert iia_cert = item as IInputAssistantItemCert;
					if (iia_cert.Cert != null)
						stCertName = iia_cert.Cert.GetNameInfo(X509NameType.SimpleName, false);

					if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_TEXTSEARCH
						&& SelectedTextSearchNode.Category != null)
					{
						IInputAssistantCategory test = SelectedTextSearchNode.Category;
						_target.InputAssistantCompleted(stCertName);
					}
					else
						_target.InputAssistantCompleted(stCertName);
				}
				else
				{
					// Plain categories get the name with the argument text appended directly.
					_target.InputAssistantCompleted(stQualifiedName + stArguments);
				}
			}
			catch
			{
			}
			// Reached as well when the target call threw, so OK still closes the dialog in that
			// case.
			return true;
		}
		#endregion // Selection and insertion

		#endregion // Overridables

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._incompleteTimer = new System.Windows.Forms.Timer(this.components);
			this._contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._largeIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._smallIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._imageList2 = new System.Windows.Forms.ImageList(this.components);
			this._imageList1 = new System.Windows.Forms.ImageList(this.components);
			this._documentationLabel = new System.Windows.Forms.Label();
			this._showDocumentationCheckBox = new System.Windows.Forms.CheckBox();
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
			this._commentTextBox = new Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia.ReadonlyTextBox();
			this._documentationView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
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
			// 
			// _contextMenuStrip1
			// 
			this._contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._viewToolStripMenuItem});
			this._contextMenuStrip1.Name = "_contextMenuStrip1";
			this._contextMenuStrip1.Size = new System.Drawing.Size(68, 26);
			// 
			// _viewToolStripMenuItem
			// 
			this._viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._largeIconsToolStripMenuItem,
			this._smallIconsToolStripMenuItem});
			this._viewToolStripMenuItem.Name = "_viewToolStripMenuItem";
			this._viewToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
			// 
			// _largeIconsToolStripMenuItem
			// 
			this._largeIconsToolStripMenuItem.Name = "_largeIconsToolStripMenuItem";
			this._largeIconsToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
			// 
			// _smallIconsToolStripMenuItem
			// 
			this._smallIconsToolStripMenuItem.Name = "_smallIconsToolStripMenuItem";
			this._smallIconsToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
			// 
			// _imageList2
			// 
			this._imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this._imageList2.ImageSize = new System.Drawing.Size(16, 16);
			this._imageList2.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _imageList1
			// 
			this._imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this._imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this._imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _documentationLabel
			// 
			this._documentationLabel.Location = new System.Drawing.Point(0, 0);
			this._documentationLabel.Name = "_documentationLabel";
			this._documentationLabel.Size = new System.Drawing.Size(100, 23);
			this._documentationLabel.TabIndex = 4;
			// 
			// _showDocumentationCheckBox
			// 
			this._showDocumentationCheckBox.Location = new System.Drawing.Point(0, 0);
			this._showDocumentationCheckBox.Name = "_showDocumentationCheckBox";
			this._showDocumentationCheckBox.Size = new System.Drawing.Size(104, 24);
			this._showDocumentationCheckBox.TabIndex = 10;
			// 
			// _tabPanel
			// 
			this._tabPanel.Controls.Add(this._tabControl);
			this._tabPanel.Location = new System.Drawing.Point(0, 0);
			this._tabPanel.Name = "_tabPanel";
			this._tabPanel.Size = new System.Drawing.Size(200, 100);
			this._tabPanel.TabIndex = 2;
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._tabPageTextSearch);
			this._tabControl.Controls.Add(this._tabPageCategories);
			this._tabControl.Location = new System.Drawing.Point(0, 0);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._tabControl.Size = new System.Drawing.Size(200, 100);
			this._tabControl.TabIndex = 0;
			// 
			// _tabPageTextSearch
			// 
			this._tabPageTextSearch.Controls.Add(this._labelFilterTextSearch);
			this._tabPageTextSearch.Controls.Add(this._comboBoxFilterTextSearch);
			this._tabPageTextSearch.Controls.Add(this._textSearchView);
			this._tabPageTextSearch.Controls.Add(this._resultLabelTextSearch);
			this._tabPageTextSearch.Controls.Add(this._findWhatTextBox);
			this._tabPageTextSearch.Location = new System.Drawing.Point(4, 22);
			this._tabPageTextSearch.Name = "_tabPageTextSearch";
			this._tabPageTextSearch.Size = new System.Drawing.Size(192, 74);
			this._tabPageTextSearch.TabIndex = 0;
			this._tabPageTextSearch.UseVisualStyleBackColor = true;
			// 
			// _labelFilterTextSearch
			// 
			this._labelFilterTextSearch.AutoEllipsis = true;
			this._labelFilterTextSearch.Location = new System.Drawing.Point(0, 0);
			this._labelFilterTextSearch.Name = "_labelFilterTextSearch";
			this._labelFilterTextSearch.Size = new System.Drawing.Size(100, 23);
			this._labelFilterTextSearch.TabIndex = 0;
			// 
			// _comboBoxFilterTextSearch
			// 
			this._comboBoxFilterTextSearch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxFilterTextSearch.ForeColor = System.Drawing.SystemColors.WindowFrame;
			this._comboBoxFilterTextSearch.FormattingEnabled = true;
			this._comboBoxFilterTextSearch.Location = new System.Drawing.Point(0, 0);
			this._comboBoxFilterTextSearch.Name = "_comboBoxFilterTextSearch";
			this._comboBoxFilterTextSearch.Size = new System.Drawing.Size(121, 21);
			this._comboBoxFilterTextSearch.TabIndex = 1;
			// 
			// _textSearchView
			// 
			this._textSearchView.AllowColumnReorder = false;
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
			this._textSearchView.Location = new System.Drawing.Point(0, 0);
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
			this._textSearchView.Size = new System.Drawing.Size(150, 150);
			this._textSearchView.TabIndex = 2;
			this._textSearchView.ToggleOnDblClk = false;
			// 
			// _resultLabelTextSearch
			// 
			this._resultLabelTextSearch.Location = new System.Drawing.Point(0, 0);
			this._resultLabelTextSearch.Name = "_resultLabelTextSearch";
			this._resultLabelTextSearch.Size = new System.Drawing.Size(100, 23);
			this._resultLabelTextSearch.TabIndex = 3;
			// 
			// _findWhatTextBox
			// 
			this._findWhatTextBox.Location = new System.Drawing.Point(0, 0);
			this._findWhatTextBox.Name = "_findWhatTextBox";
			this._findWhatTextBox.Size = new System.Drawing.Size(100, 20);
			this._findWhatTextBox.TabIndex = 4;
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
			this._tabPageCategories.Location = new System.Drawing.Point(4, 22);
			this._tabPageCategories.Name = "_tabPageCategories";
			this._tabPageCategories.Size = new System.Drawing.Size(192, 74);
			this._tabPageCategories.TabIndex = 1;
			this._tabPageCategories.UseVisualStyleBackColor = true;
			// 
			// _itemsViewCert
			// 

			this._itemsViewCert.GridLines = true;
			this._itemsViewCert.Location = new System.Drawing.Point(0, 0);
			this._itemsViewCert.MultiSelect = false;
			this._itemsViewCert.Name = "_itemsViewCert";
			this._itemsViewCert.Size = new System.Drawing.Size(121, 97);
			this._itemsViewCert.SmallImageList = this._imageList3;
			this._itemsViewCert.TabIndex = 0;
			this._itemsViewCert.UseCompatibleStateImageBehavior = false;
			this._itemsViewCert.View = System.Windows.Forms.View.Details;
			// 
			// _imageList3
			// 
			this._imageList3.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this._imageList3.ImageSize = new System.Drawing.Size(16, 16);
			this._imageList3.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _itemsViewTexts
			// 

			this._itemsViewTexts.GridLines = true;
			this._itemsViewTexts.Location = new System.Drawing.Point(0, 0);
			this._itemsViewTexts.MultiSelect = false;
			this._itemsViewTexts.Name = "_itemsViewTexts";
			this._itemsViewTexts.Size = new System.Drawing.Size(121, 97);
			this._itemsViewTexts.TabIndex = 1;
			this._itemsViewTexts.UseCompatibleStateImageBehavior = false;
			this._itemsViewTexts.View = System.Windows.Forms.View.Details;
			// 
			// _labelFilterCategories
			// 
			this._labelFilterCategories.Location = new System.Drawing.Point(0, 0);
			this._labelFilterCategories.Name = "_labelFilterCategories";
			this._labelFilterCategories.Size = new System.Drawing.Size(100, 23);
			this._labelFilterCategories.TabIndex = 2;
			// 
			// _comboBoxFilterCategories
			// 
			this._comboBoxFilterCategories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxFilterCategories.ForeColor = System.Drawing.SystemColors.WindowFrame;
			this._comboBoxFilterCategories.FormattingEnabled = true;
			this._comboBoxFilterCategories.Location = new System.Drawing.Point(0, 0);
			this._comboBoxFilterCategories.Name = "_comboBoxFilterCategories";
			this._comboBoxFilterCategories.Size = new System.Drawing.Size(121, 21);
			this._comboBoxFilterCategories.TabIndex = 3;
			// 
			// _structuredViewCheckBox
			// 
			this._structuredViewCheckBox.Location = new System.Drawing.Point(0, 0);
			this._structuredViewCheckBox.Name = "_structuredViewCheckBox";
			this._structuredViewCheckBox.Size = new System.Drawing.Size(104, 24);
			this._structuredViewCheckBox.TabIndex = 4;
			// 
			// _itemsView
			// 
			this._itemsView.AllowColumnReorder = false;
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
			this._itemsView.Location = new System.Drawing.Point(0, 0);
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
			this._itemsView.Size = new System.Drawing.Size(150, 150);
			this._itemsView.TabIndex = 5;
			this._itemsView.ToggleOnDblClk = false;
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
			this._categoryView.Location = new System.Drawing.Point(0, 0);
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
			this._categoryView.Size = new System.Drawing.Size(150, 150);
			this._categoryView.TabIndex = 6;
			this._categoryView.ToggleOnDblClk = false;
			// 
			// _itemsViewImages
			// 
			this._itemsViewImages.ContextMenuStrip = this._contextMenuStrip1;
			this._itemsViewImages.LargeImageList = this._imageList2;
			this._itemsViewImages.Location = new System.Drawing.Point(0, 0);
			this._itemsViewImages.MultiSelect = false;
			this._itemsViewImages.Name = "_itemsViewImages";
			this._itemsViewImages.OwnerDraw = true;
			this._itemsViewImages.Size = new System.Drawing.Size(121, 97);
			this._itemsViewImages.SmallImageList = this._imageList1;
			this._itemsViewImages.TabIndex = 7;
			this._itemsViewImages.UseCompatibleStateImageBehavior = false;
			// 
			// _checkBoxInsertWithNamespace
			// 
			this._checkBoxInsertWithNamespace.AllowDrop = true;
			this._checkBoxInsertWithNamespace.Location = new System.Drawing.Point(0, 0);
			this._checkBoxInsertWithNamespace.Name = "_checkBoxInsertWithNamespace";
			this._checkBoxInsertWithNamespace.Size = new System.Drawing.Size(104, 24);
			this._checkBoxInsertWithNamespace.TabIndex = 6;
			// 
			// _argumentsCheckBox
			// 
			this._argumentsCheckBox.Location = new System.Drawing.Point(0, 0);
			this._argumentsCheckBox.Name = "_argumentsCheckBox";
			this._argumentsCheckBox.Size = new System.Drawing.Size(104, 24);
			this._argumentsCheckBox.TabIndex = 8;
			// 
			// _incompletePictureBox
			// 
			this._incompletePictureBox.Location = new System.Drawing.Point(0, 0);
			this._incompletePictureBox.Name = "_incompletePictureBox";
			this._incompletePictureBox.Size = new System.Drawing.Size(100, 50);
			this._incompletePictureBox.TabIndex = 3;
			this._incompletePictureBox.TabStop = false;
			// 
			// _incompleteLabel
			// 
			this._incompleteLabel.BackColor = System.Drawing.SystemColors.Info;
			this._incompleteLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._incompleteLabel.Location = new System.Drawing.Point(0, 0);
			this._incompleteLabel.Name = "_incompleteLabel";
			this._incompleteLabel.Size = new System.Drawing.Size(100, 23);
			this._incompleteLabel.TabIndex = 5;
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Location = new System.Drawing.Point(0, 0);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 7;
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Location = new System.Drawing.Point(0, 0);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(75, 23);
			this._okButton.TabIndex = 9;
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _documentationSplitContainer
			// 
			this._documentationSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._documentationSplitContainer.Location = new System.Drawing.Point(0, 0);
			this._documentationSplitContainer.Name = "_documentationSplitContainer";
			// 
			// _documentationSplitContainer.Panel1
			// 
			this._documentationSplitContainer.Panel1.Controls.Add(this._commentTextBox);
			// 
			// _documentationSplitContainer.Panel2
			// 
			this._documentationSplitContainer.Panel2.Controls.Add(this._documentationView);
			this._documentationSplitContainer.Size = new System.Drawing.Size(150, 100);
			this._documentationSplitContainer.TabIndex = 1;
			// 
			// _commentTextBox
			// 
			this._commentTextBox.Location = new System.Drawing.Point(0, 0);
			this._commentTextBox.Name = "_commentTextBox";
			this._commentTextBox.Size = new System.Drawing.Size(100, 20);
			this._commentTextBox.TabIndex = 0;
			// 
			// _documentationView
			// 
			this._documentationView.AllowColumnReorder = false;
			this._documentationView.AutoRestoreSelection = false;
			this._documentationView.BackColor = System.Drawing.SystemColors.Window;
			this._documentationView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._documentationView.DoNotShrinkColumnsAutomatically = false;
			this._documentationView.ForceFocusOnClick = false;
			this._documentationView.GridLines = false;
			this._documentationView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._documentationView.HideSelection = false;
			this._documentationView.ImmediateEdit = false;
			this._documentationView.Indent = 20;
			this._documentationView.KeepColumnWidthsAdjusted = true;
			this._documentationView.Location = new System.Drawing.Point(0, 0);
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
			this._documentationView.Size = new System.Drawing.Size(150, 150);
			this._documentationView.TabIndex = 0;
			this._documentationView.ToggleOnDblClk = false;
			// 
			// InputAssistantDialog
			// 
			this.AcceptButton = this._okButton;
			this.CancelButton = this._cancelButton;
			this.ClientSize = new System.Drawing.Size(433, 375);
			this.Controls.Add(this._documentationSplitContainer);
			this.Controls.Add(this._tabPanel);
			this.Controls.Add(this._incompletePictureBox);
			this.Controls.Add(this._documentationLabel);
			this.Controls.Add(this._incompleteLabel);
			this.Controls.Add(this._checkBoxInsertWithNamespace);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._argumentsCheckBox);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._showDocumentationCheckBox);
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
			((System.ComponentModel.ISupportInitialize)(this._incompletePictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._documentationSplitContainer.Panel1.ResumeLayout(false);
			this._documentationSplitContainer.Panel1.PerformLayout();
			this._documentationSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._documentationSplitContainer)).EndInit();
			this._documentationSplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The large icon view uses the 128-pixel cell layout in _itemsViewImages_DrawItem.
		/// </summary>
		private void largeIconsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			_itemsViewImages.View = View.LargeIcon;
		}

		private void smallIconsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// The small icon choice switches the image list to List view.
			_itemsViewImages.View = View.List;
		}

		/// <summary>
		/// Splits the items view width, minus 25 pixels, evenly across the columns. Example: 425
		/// pixels and 4 columns give 100 each. It does nothing when there is no model or the model
		/// has no columns.
		/// </summary>
		private void AdjustColumnWith()
		{
			if (_itemModel == null || _itemModel.ColumnCount == 0)
				return;

			_itemsView.SuspendLayout();
			try
			{
				// The divisor is the view's column count, while the loop below runs over the
				// model's column count.
				int iewidth = (_itemsView.Width - 25) / _itemsView.Columns.Count;
				for (int i = 0; i < _itemModel.ColumnCount; i++)
				{
					_itemsView.Columns[i].Width = iewidth;
				}
			}
			finally
			{
				_itemsView.ResumeLayout();
			}
		}

		/// <summary>
		/// Sorting is delegated to the model by column index.
		/// </summary>
		private void OnItemsViewColumnClick(object sender, ColumnClickEventArgs e)
		{
			_itemModel.Sort(e.Column);
		}

		/// <summary>
		/// Builds a header popup with only the columns the category's flags allow: type, address
		/// and origin. The chosen entry toggles the stored option and the model flag, then resizes
		/// the columns. The early returns still pass through the finally block, which ends the view
		/// update.
		/// </summary>
		private void OnItemsViewColumnRClick(object sender, MouseEventArgs e)
		{
			IInputAssistantCategory2 ia_category = this.SelectedCategory as IInputAssistantCategory2;
			if (ia_category != null)
			{
				MenuCommand menuTypeColumn = null;
				MenuCommand menuOriginColumn = null;
				MenuCommand menuAddressColumn = null;
				PopupMenu popupMenu = new PopupMenu();
				if (ia_category.GetFlag(CategoryFlags.Type))
				{
					menuTypeColumn = new MenuCommand("Type");
					menuTypeColumn.Checked = OptionsHelper.ShowTypeColumn;
					popupMenu.MenuCommands.Add(menuTypeColumn);
				}
				if (ia_category.GetFlag(CategoryFlags.Address))
				{
					menuAddressColumn = new MenuCommand("Address");
					menuAddressColumn.Checked = OptionsHelper.ShowAddressColumn;
					popupMenu.MenuCommands.Add(menuAddressColumn);
				}
				if (ia_category.GetFlag(CategoryFlags.Origin))
				{
					menuOriginColumn = new MenuCommand("Origin");
					menuOriginColumn.Checked = OptionsHelper.ShowOriginColumn;
					popupMenu.MenuCommands.Add(menuOriginColumn);
				}
				if (popupMenu.MenuCommands.Count > 0)
				{
					MenuCommand selectedMenu = popupMenu.TrackPopup(new Point(e.X, e.Y));
					if (selectedMenu != null)
					{
						_itemsView.BeginUpdate();
						try
						{
							if (selectedMenu == menuOriginColumn)
							{
								OptionsHelper.ShowOriginColumn = !OptionsHelper.ShowOriginColumn;
								_itemModel.bDisplayOrigin = OptionsHelper.ShowOriginColumn;
								AdjustColumnWith();
								return;
							}
							if (selectedMenu == menuTypeColumn)
							{
								OptionsHelper.ShowTypeColumn = !OptionsHelper.ShowTypeColumn;
								_itemModel.bDisplayType = OptionsHelper.ShowTypeColumn;
								AdjustColumnWith();
								return;
							}
							if (selectedMenu == menuAddressColumn)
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
			}
		}

		private void OnShowDocumentationCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			UpdateShowDocumentation();
		}

		/// <summary>
		/// Saves the old category's column widths before UpdateItems loads the new one. It then
		/// sets the arguments checkbox and column flags, restores widths, and selects the first
		/// root or disables OK.
		/// </summary>
		private void OnCategoryViewSelectionChanged(object sender, System.EventArgs e)
		{
			_itemModel.SaveColumnWidths();

			_itemsView.BeginUpdate();
			int nColumnCount = _itemsView.Columns.Count;
			try
			{
				UpdateItems();

				IInputAssistantCategory category = this.SelectedCategory;
				if (category != null)
				{
					// Categories without IInputAssistantCategory2 decide the arguments checkbox by
					// whether the selected item has a callable signature; others use their
					// ArgumentsCheckbox flag.
					IInputAssistantCategory2 ia_category2 = category as IInputAssistantCategory2;
					if (ia_category2 == null)
					{
						IInputAssistantItem item = SelectedCategoryViewItem;
						bool bIsCallable = false;
						IPreCompileContext pcc = null;
						ISignature theSignature = GetCallingSignatures(item, out pcc, out bIsCallable);

						if (theSignature != null && bIsCallable)
						{
							_argumentsCheckBox.Enabled = true;
						}
						else
						{
							_argumentsCheckBox.Enabled = false;
						}
					}
					else if (ia_category2 != null && !ia_category2.GetFlag(CategoryFlags.ArgumentsCheckbox))
					{
						_argumentsCheckBox.Enabled = false;
					}
					else
					{
						_argumentsCheckBox.Enabled = true;
					}
					OptionsHelper.SelectedCategoryName = category.Name;
					if (ia_category2 != null)
					{
						// A column is changed only when its stored option is on, where the
						// category flag decides; a column switched off by the user keeps its
						// previous model value.
						if (OptionsHelper.ShowTypeColumn)
							_itemModel.bDisplayType = ia_category2.GetFlag(CategoryFlags.Type);
						if (OptionsHelper.ShowAddressColumn)
							_itemModel.bDisplayAddress = ia_category2.GetFlag(CategoryFlags.Address);
						if (OptionsHelper.ShowOriginColumn)
							_itemModel.bDisplayOrigin = ia_category2.GetFlag(CategoryFlags.Origin);
					}
				}
				else
				{
					_argumentsCheckBox.Enabled = false;
				}
				UpdateDocumentation(null);
				_itemModel.RestoreColumnWidths();
				if (_itemModel.Sentinel.ChildCount > 0)
				{
					TreeTableViewNode firstNode = _itemsView.GetViewNode(_itemModel.Sentinel.GetChild(0));
					Debug.Assert(firstNode != null);
					firstNode.Selected = true;
					firstNode.Focus(0);
					firstNode.EnsureVisible(0);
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
		/// Stores the tab index. On the categories tab, OK follows whether the current item is
		/// selectable. On the search tab, an image-list filter is reset to None at index 0, the
		/// search box gets focus, and OK needs exactly one selected result.
		/// </summary>
		private void OnSelectedTabIndexChanged(object sender, System.EventArgs e)
		{
			OptionsHelper.SelectedTab = _tabControl.SelectedIndex;
			if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_CATEGORIES)
			{
				IInputAssistantItem item = SelectedCategoryViewItem;
				if (item != null)
				{
					_okButton.Enabled = item.Selectable;
					UpdateDocumentation(item);
				}
				else
				{
					_okButton.Enabled = false;
					UpdateDocumentation(null);
				}
			}
			else
			{
				var itemTS = _comboBoxFilterTextSearch.SelectedItem as TextSearchFilterItem;
				if(itemTS != null)
					if (itemTS.Category != null)
						if (itemTS.Category is IInputAssistantImageListCategory)
						{
							_comboBoxFilterTextSearch.SelectedIndex = 0;
						}
				_findWhatTextBox.Focus();
				_findWhatTextBox.Select();
				_okButton.Enabled = _textSearchView.SelectedNodes.Count == 1;
				UpdateDocumentation(null);
			}
		}

		/// <summary>
		/// Mirrors the tree selection handler for search results: it updates OK, the checkboxes and
		/// the documentation, and stores only the qualified name, not a path.
		/// </summary>
		private void OnResultViewSelectionChanged(object sender, System.EventArgs e)
		{
			TextSearchItemNode model = SelectedTextSearchNode;
			if (model != null)
			{
				IInputAssistantItem inputAssistantItem = model.Item;

				_okButton.Enabled = inputAssistantItem.Selectable;

				UpdateCheckBoxes(model.Category, inputAssistantItem);

				UpdateDocumentation(inputAssistantItem);

				OptionsHelper.SelectedItem = inputAssistantItem.QualifiedName;
			}
			else
			{
				_okButton.Enabled = false;
				_argumentsCheckBox.Enabled = false;
				UpdateDocumentation(null);
			}
		}

		/// <summary>
		/// Stores both the root-first path and the qualified name; OnLoad reads them next time to
		/// restore the selection.
		/// </summary>
		private void OnItemsViewSelectionChanged(object sender, System.EventArgs e)
		{
			IInputAssistantItem inputAssistantItem = SelectedCategoryViewItem;
			IEnumerable<IInputAssistantItem> itemPath = SelectedCategoryViewItemPath;
			if (inputAssistantItem != null)
			{
				IInputAssistantCategory category = this.SelectedCategory;

				_okButton.Enabled = inputAssistantItem.Selectable;

				UpdateCheckBoxes(category, inputAssistantItem);

				UpdateDocumentation(inputAssistantItem);

				OptionsHelper.SetSelectedItemPath(itemPath);
				OptionsHelper.SelectedItem = inputAssistantItem.QualifiedName;
			}
			else
			{
				_okButton.Enabled = false;
				_argumentsCheckBox.Enabled = false;
				UpdateDocumentation(null);
			}
		}

		/// <summary>
		/// Enables namespace insertion for a selectable item in a Namespace-flagged category that
		/// is a GVL variable or has a namespace, but never for text-list items. The arguments
		/// checkbox is disabled when the category lacks ArgumentsCheckbox. Otherwise a found
		/// signature enables it unless the signature or any input is flagged as internal to the
		/// assistant.
		/// </summary>
		private void UpdateCheckBoxes(IInputAssistantCategory category, IInputAssistantItem item)
		{
			IInputAssistantCategory2 ia_category2 = category as IInputAssistantCategory2;
			IInputAssistantItem5 ia_item5 = item as IInputAssistantItem5;
			if (item.Selectable && ia_category2 != null && ia_category2.GetFlag(CategoryFlags.Namespace)
				&& ia_item5 != null
				&& (ia_item5.GetFlag(ItemFlags.GVLVariables) || !string.IsNullOrEmpty(((IInputAssistantItem4)ia_item5).Namespace)))
			{
				_checkBoxInsertWithNamespace.Enabled = true;
				if (ia_item5 != null && ia_item5.GetFlag(ItemFlags.IsTextList))
					_checkBoxInsertWithNamespace.Enabled = false;
			}
			else
			{
				_checkBoxInsertWithNamespace.Enabled = false;
			}

			if (ia_category2 != null && !ia_category2.GetFlag(CategoryFlags.ArgumentsCheckbox))
			{
				_argumentsCheckBox.Enabled = false;
				return;
			}

			bool bIsCallable = false;
			IPreCompileContext pcc = null;
			ISignature theSignature = GetCallingSignatures(item, out pcc, out bIsCallable);

			// Without a signature, the arguments checkbox keeps whatever state it had before.
			if (theSignature != null)
			{
				if (theSignature.GetFlag(SignatureFlag.NoArgumentsInInputAsssistant))
					_argumentsCheckBox.Enabled = false;
				else
					_argumentsCheckBox.Enabled = true;

				foreach (IVariable var in theSignature.Inputs)
				{
					if (var.GetFlag(VarFlag.InputAssistantInternal))
					{
						_argumentsCheckBox.Enabled = false;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Remembers the selected item's qualified name, rebuilds the items in the new mode,
		/// reselects that name, and evens out the column widths.
		/// </summary>
		private void OnStructuredViewCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			OptionsHelper.StructuredView = _structuredViewCheckBox.Checked;

			if (_itemModel != null)
			{
				string stExpandedItemsQualifiedNames = string.Empty;

				IInputAssistantItem ia_item = SelectedCategoryViewItem;
				if (ia_item != null)
				{
					stExpandedItemsQualifiedNames = ia_item.QualifiedName;
				}

				UpdateItems();

				if (ia_item != null)
				{
					SelectItem(stExpandedItemsQualifiedNames);
				}

				AdjustColumnWith();
			}
		}

		private void OnOkButtonClick(object sender, System.EventArgs e)
		{
			// Setting DialogResult back to None after the OK button has set it keeps the modal
			// dialog open.
			if (!InsertIntoTarget())
			{
				this.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// Declaration and implementation editors keep separate stored argument options.
		/// </summary>
		private void OnArgumentsCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			if (InDeclaration)
				OptionsHelper.WithArgumentsInDeclaration = _argumentsCheckBox.Checked;
			else
				OptionsHelper.WithArgumentsInImplementation = _argumentsCheckBox.Checked;
		}

		private void OnInsertWithNamespaceCheckedChanged(object sender, System.EventArgs e)
		{
			OptionsHelper.InsertWithNamespace = _checkBoxInsertWithNamespace.Checked;
		}

		private void OnItemsViewDoubleClick(object sender, System.EventArgs e)
		{
			// The dialog closes only when an item was actually inserted.
			if (InsertIntoTarget())
			{
				Close();
			}
		}

		private void OnResultViewDoubleClick(object sender, System.EventArgs e)
		{
			if (InsertIntoTarget())
			{
				Close();
			}
		}

		/// <summary>
		/// For placeholder items it uses the effective resolution's display name, then the default
		/// resolution, and otherwise an empty string; other items use their Name.
		/// </summary>
		public static string GetDisplayName(ILibManItem item)
		{
			string stDisplayName = string.Empty;
			if (item is IPlaceholderLibManItem)
			{
				var pItem = item as IPlaceholderLibManItem;
				if (pItem.EffectiveResolution != null)
				{
					stDisplayName = pItem.EffectiveResolution.DisplayName;
				}
				else
				{
					if (pItem.DefaultResolution != null)
					{
						stDisplayName = pItem.DefaultResolution;
					}
				}
			}
			else
			{
				stDisplayName = item.Name;
			}
			return stDisplayName;
		}

		/// <summary>
		/// Sorts all precompile contexts into three groups. Target applications are matched by
		/// application guid. Contexts with no guid and no library path are standard libraries.
		/// Contexts with no guid whose library path matches a library manager item become libraries
		/// with namespace and display name. An exception from any one context skips only that
		/// context.
		/// </summary>
		public static LDictionary<IPreCompileContext, IAPreCompileContext> GetPreCompileContexs(InputAssistantScope iaScope)
		{
			var pccs = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);

			LList<Guid> liApplicationGuids;
			// Scope application guids are used when present; otherwise they are found from the
			// project handle and object guid.
			if (iaScope.AppGuids != null && iaScope.AppGuids.Count > 0)
			{
				liApplicationGuids = new LList<Guid>();
				liApplicationGuids.AddRange(iaScope.AppGuids);
			}
			else
			{
				liApplicationGuids = Common.FindApplicationGuids(iaScope.ProjectHandle, iaScope.ObjectGuid);
			}

			LDictionary<string, ILibManItem> htLibManItems = Common.GetLibManItems(iaScope, false);

			// The target
			LList<IAPreCompileContext> pccTarget = new LList<IAPreCompileContext>();

			// All pcc of the apps
			LList<IAPreCompileContext> pccLibraries = new LList<IAPreCompileContext>();

			// The standard libraries
			LList<IAPreCompileContext> pccStandards = new LList<IAPreCompileContext>();

			foreach (IPreCompileContext precompileContext in pccs)
			{
				try
				{
					if (precompileContext.ApplicationGuid == Guid.Empty)
					{
						// pcc is a library
						if (!string.IsNullOrEmpty(precompileContext.LibraryPath))
						{
							// Library paths are looked up upper-cased in the library manager item
							// dictionary; unmatched paths are dropped.
							string stLibraryPath = precompileContext.LibraryPath.ToUpperInvariant();
							if (htLibManItems != null && htLibManItems.ContainsKey(stLibraryPath))
							{
								bool bQualifiedOnly = false;
								ILibManItem item = htLibManItems[stLibraryPath];
								if (item is IExtendedLibManItemAttributes4)
								{
									bQualifiedOnly = (item as IExtendedLibManItemAttributes4).QualifiedOnly;
								}

								pccLibraries.Add(new IAPreCompileContext(precompileContext, htLibManItems[stLibraryPath].Namespace, bQualifiedOnly, GetDisplayName(item)));
							}
						}
						else
						{
							// Look fore standard libraries
							pccStandards.Add(new IAPreCompileContext(precompileContext));
						}
					}
					else
					{
						// pcc is a application
						if (liApplicationGuids != null)
						{
							// With an empty guid list, only contexts without a library path that
							// hold a signature for the scope's object guid are taken as targets.
							if (liApplicationGuids.Count > 0)
							{
								for (int i = 0; i < liApplicationGuids.Count; i++)
								{
									if (liApplicationGuids[i] == precompileContext.ApplicationGuid)
									{
										//pcc is an application used by target
										pccTarget.Insert(0, new IAPreCompileContext(precompileContext));
										break;
									}
								}
							}
							else
							{
								//	No applications defined, pcc must be global gvl's
								if (string.IsNullOrEmpty(precompileContext.LibraryPath)
									&& precompileContext.GetSignature(iaScope.ObjectGuid) != null)
								{
									pccTarget.Insert(0, new IAPreCompileContext(precompileContext));
								}
							}
						}
					}
				}
				catch { }
			}

			// Groups are merged in the order targets, standards, libraries; a context already
			// present keeps its first entry.
			LDictionary<IPreCompileContext, IAPreCompileContext> combinations = new LDictionary<IPreCompileContext, IAPreCompileContext>();

			// Target pccs
			foreach (IAPreCompileContext iapcc in pccTarget)
			{
				if (!combinations.ContainsKey(iapcc.PCC))
				{
					combinations[iapcc.PCC] = iapcc;
				}
			}

			// Standard libraries
			foreach (IAPreCompileContext iapcc in pccStandards)
			{
				if (!combinations.ContainsKey(iapcc.PCC))
				{
					combinations[iapcc.PCC] = iapcc;
				}
			}

			// Remaining libraries
			foreach (IAPreCompileContext iapcc in pccLibraries)
			{
				if (!combinations.ContainsKey(iapcc.PCC))
				{
					combinations[iapcc.PCC] = iapcc;
				}
			}
			return combinations;
		}

		/// <summary>
		/// Keeps polling every second until the load queue is empty; then it hides the banner,
		/// refreshes the items once and stops the timer.
		/// </summary>
		private void _incompleteTimer_Tick(object sender, EventArgs e)
		{
			// wait while the loading process of standard libraries is taking place.
			if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue == 0)
			{
				ShowIncompleteIndication(false);
				UpdateItems();
				_incompleteTimer.Enabled = false;
			}
		}

		/// <summary>
		/// Reruns the search and stores the filter only when the selected filter's category guid
		/// differs from the stored one.
		/// </summary>
		private void OnComboBoxTextSearchFilterSelectedValueChanged(object sender, EventArgs e)
		{
			Guid selectedCategoryGuid = OptionsHelper.SelectedTextSearchFilter;
			TextSearchFilterItem filterItem = _comboBoxFilterTextSearch.SelectedItem as TextSearchFilterItem;
			if (selectedCategoryGuid != filterItem.CategoryGuid)
			{
				UpdateTextSearch();
				OptionsHelper.SelectedTextSearchFilter = filterItem.CategoryGuid;
			}
		}

		/// <summary>
		/// Ignored while UpdateItems refills the combo. It applies the chosen filter only when it
		/// differs from the stored one, reloads the model with the same structured view rule as
		/// UpdateItems, and finally reselects the previously selected item by qualified name.
		/// </summary>
		private void OnComboBoxCategoryFilterSelectedValueChanged(object sender, EventArgs e)
		{
			if (!_bInUpdateItems && _itemModel != null)
			{
				string stExpandedItemsQualifiedNames = string.Empty;

				IInputAssistantItem iaItem = SelectedCategoryViewItem;
				if (iaItem != null)
				{
					stExpandedItemsQualifiedNames = iaItem.QualifiedName;
				}
				try
				{
					_itemsView.BeginUpdate();
					Filter selectedFilter = OptionsHelper.GetCategoryFilter(SelectedCategory);
					CategoryFilterItem selectedFilterItem = _comboBoxFilterCategories.SelectedItem as CategoryFilterItem;
					if (selectedFilterItem.Filter != selectedFilter)
					{
						OptionsHelper.SetCategoryFilter(SelectedCategory, selectedFilterItem.Filter);
						IVariablesInputAssistantCategory2 variablesCategory = SelectedCategory as IVariablesInputAssistantCategory2;
						if (variablesCategory != null)
						{
							variablesCategory.SetFilter(selectedFilterItem.Filter);
						}
						IInputAssistantCategory2 ia_category2 = SelectedCategory as IInputAssistantCategory2;
						bool bStructuredView = _structuredViewCheckBox.Checked;
						if (ia_category2 != null)
						{
							if (!bStructuredView && ia_category2.GetFlag(CategoryFlags.ForceStructuredView))
							{
								bStructuredView = true;
							}
						}
						_itemModel.SetCategory(SelectedCategory, bStructuredView, _assistantScope);
					}
				}
				finally
				{
					if (iaItem != null)
					{
						SelectItem(stExpandedItemsQualifiedNames);
					}
					_itemsView.EndUpdate();
				}
			}
		}

		/* ======================================================================
					InputAssistantDialog::UpdateTextSearch
		   ====================================================================== */
		private void UpdateTextSearch()
		{
			// Runs the search for the current text and filter, then shows either the result count
			// or a stopped message with an error icon. It selects the first result, and OK is
			// enabled only when results exist. The cursor and view update are restored even if the
			// search throws.
			try
			{
				_textSearchView.BeginUpdate();
				this.Cursor = Cursors.WaitCursor;

				bool bDialog = false;
				TextSearchFilterItem itemSelected = _comboBoxFilterTextSearch.SelectedItem as TextSearchFilterItem;
				int nResults = _textSearchModel.Find(_findWhatTextBox.Text, itemSelected, out bDialog);
				// bDialog from Find switches the label to the stopped message and marks it through
				// the error provider.
				if (bDialog)
				{
					_resultLabelTextSearch.Text = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SearchStopped"), nResults);
					_errorProvider.SetError(_resultLabelTextSearch, _resultLabelTextSearch.Text);
				}
				else
				{
					_resultLabelTextSearch.Text = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ResultCount"), nResults);
					_errorProvider.SetError(_resultLabelTextSearch, null);
				}

				if (_textSearchView.Nodes.Count > 0)
				{
					TreeTableViewNode firstNode = _textSearchView.GetViewNode(_textSearchModel.Sentinel.GetChild(0));
					Debug.Assert(firstNode != null);
					firstNode.Selected = true;
					firstNode.Focus(0);
					firstNode.EnsureVisible(0);
					_textSearchView.Nodes[0].Selected = true;
					_textSearchView.Nodes[0].Focus(0);
				}
				else
				{
					// No results leaves the documentation pane empty.
					UpdateDocumentation(null);
				}

				_okButton.Enabled = _textSearchView.Nodes.Count > 0;
			}
			finally
			{
				this.Cursor = Cursors.Default;
				_textSearchView.EndUpdate();
			}
		}

		private void OnFindWhatTextBox_TextChanged(object sender, EventArgs e)
		{
			// The search reruns on every text change.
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
		#endregion // Implementation

		#region Nested Helper classes
		/// <summary>
		/// Combo entry pairing a Filter with the text the combo shows through ToString.
		/// </summary>
		public class CategoryFilterItem
		{
			private Filter _filter;

			public Filter Filter
			{
				get
				{
					return _filter;
				}
			}

			private string _stText = string.Empty;

			public CategoryFilterItem(Filter filter, string stText)
			{
				_filter = filter;
				_stText = stText;
			}

			public override string ToString()
			{
				return _stText;
			}
		}

		/// <summary>
		/// Combo entry for the text search filter; a null category stands for None.
		/// </summary>
		public class TextSearchFilterItem
		{
			private IInputAssistantCategory _category;

			public IInputAssistantCategory Category
			{
				get
				{
					return _category;
				}
			}

			/// <summary>
			/// Uses the guid from the category's TypeGuidAttribute. A null category or a missing
			/// attribute gives Guid.Empty. OnLoad and the filter change handler compare these guids
			/// with the stored one.
			/// </summary>
			public Guid CategoryGuid
			{
				get
				{
					if (_category == null)
						return Guid.Empty;
					TypeGuidAttribute tga = TypeGuidAttribute.FromObject(_category);
					if (tga != null)
						return tga.Guid;
					return Guid.Empty;
				}
			}
			public TextSearchFilterItem(IInputAssistantCategory category)
			{
				_category = category;
			}

			/// <summary>
			/// The combo shows this text: None for the null entry, otherwise the category name.
			/// </summary>
			public override string ToString()
			{
				if (_category == null)
					return "None";
				else
					return _category.Name;
			}
		}
		#endregion // Nested Helper classes
	}
}
