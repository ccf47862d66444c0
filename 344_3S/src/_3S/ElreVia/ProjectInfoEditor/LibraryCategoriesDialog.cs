/*
 * Modal dialog that edits which library categories are selected, keeping a map of every known
 * category by id and an ordered list of selected ids. The caller must call Initialize before
 * showing it, because OnLoad passes both collections to the model's Refill, which rejects null.
 * Categories can come from a category description file or from another library's project
 * information; both paths merge definitions into the map and append ids to the selection, while
 * Remove drops ids from the selection only. After each change Refill rebuilds the view, and the
 * caller reads results through SelectedCategories and AllCategories.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.ProjectInfoEditor;

namespace _3S.ElreVia.ProjectInfoEditor
{
	#region class LibraryCategoriesDialog

	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_project_information.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Information.htm")]
	public class LibraryCategoriesDialog : Form
	{
		#region Properties

		/// <summary>
		/// Returns a copy, so callers cannot change the dialog's list; order is the order in which
		/// ids were selected or added.
		/// </summary>
		public Guid[] SelectedCategories { get { return _selectedCategories.ToArray(); } }
		public LibraryCategory[] AllCategories
		{
			get
			{
				// Order follows the dictionary's enumeration, not the order of the array given to
				// Initialize.
				LibraryCategory[] allCategories = new LibraryCategory[_allCategories.Count];
				_allCategories.Values.CopyTo(allCategories, 0);
				return allCategories;
			}
		}

		#endregion

		#region Public Methods

		public LibraryCategoriesDialog()
		{
			InitializeComponent();

			// The model is attached once here; every later change only refills it.
			_categoryView.Model = _model;
		}

		/// <summary>
		/// Copies both inputs. If allCategories has two categories with the same Id, the later one
		/// wins; duplicates in selectedCategories are kept and show as two rows.
		/// </summary>
		public void Initialize(LibraryCategory[] allCategories, Guid[] selectedCategories)
		{
			_selectedCategories = new List<Guid>(selectedCategories);

			_allCategories = new Dictionary<Guid, LibraryCategory>();
			foreach (LibraryCategory category in allCategories)
			{
				_allCategories[category.Id] = category;
			}
		}
		#endregion

		#region Event Handlers

		//! override
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Refill runs before UpdateControlStates so the view holds its rows before the remove
			// button's state is set.
			Refill();
			UpdateControlStates();
		}

		private void _addButton_Click(object sender, EventArgs e)
		{
			// The point is in button coordinates, so a y equal to the button's height opens the
			// menu at its bottom edge.
			_contextMenuStrip.Show(_addButton, new System.Drawing.Point(0, _addButton.Height));
		}

		private void _fromDescriptionFileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Fixed id under which FileDialogHelper restores and saves this file dialog's state,
			// separate from the id used for library files.
			Guid historyId = new Guid("{FCECA36C-E5CB-4834-9003-F0CC18BFF177}");

			FileDialogHelper.RestoreState(_descriptionOpenFileDialog, historyId);

			if (_descriptionOpenFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// State is stored only after the user confirmed a file.
				FileDialogHelper.StoreState(_descriptionOpenFileDialog, historyId);

				try
				{
					Guid[] addedCategoryIds;
					LibraryCategory[] parsedCategories = LibraryCategoryUtil.ParseLibraryCategoriesFile(_descriptionOpenFileDialog.FileName, out addedCategoryIds);
					Debug.Assert(parsedCategories != null);
					Debug.Assert(addedCategoryIds != null);

					// Parsed definitions are merged before any prompt, so they stay in
					// AllCategories even if the user cancels and nothing is selected.
					foreach (LibraryCategory category in parsedCategories)
					{
						_allCategories[category.Id] = category;
					}

					// A file that adds exactly one category selects it without asking; any other
					// count, zero included, goes to the prompt.
					if (addedCategoryIds.Length == 1)
					{
						if (!_selectedCategories.Contains(addedCategoryIds[0]))
						{
							_selectedCategories.Add(addedCategoryIds[0]);
						}
					}
					else
					{
						string[] displayNames = new string[addedCategoryIds.Length];
						for (int i = 0; i < addedCategoryIds.Length; i++)
						{
							displayNames[i] = LibraryCategoryUtil.GetDisplayName(addedCategoryIds[i], _allCategories);
						}

						string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectLibraryCategories");
						bool[] bArraySelection;
						// bArraySelection is index-aligned with displayNames and so with
						// addedCategoryIds; for ids A, B, C and choices true, false, true, A and C
						// are added unless already selected.
						if (APEnvironment.Engine.MessageService.Prompt(
							stMessage,
							displayNames,
							PromptChoice.OKCancel,
							PromptResult.OK,
							out bArraySelection) != PromptResult.OK)
						{
							// Cancel leaves the selection unchanged and skips Refill.
							return;
						}

						for (int i = 0; i < addedCategoryIds.Length; i++)
						{
							if (bArraySelection[i] && !_selectedCategories.Contains(addedCategoryIds[i]))
							{
								_selectedCategories.Add(addedCategoryIds[i]);
							}
						}
					}

					Refill();
				}
				catch (Exception ex)
				{
					// A failure while parsing or prompting is shown as an error and the dialog
					// stays open; changes made to the collections before the exception are not
					// undone.
					APEnvironment.Engine.MessageService.Error(ex.Message);
				}
			}
		}

		private void _fromOtherLibraryToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Guid historyId = new Guid("{5CF7BB64-6482-4a79-8D80-15682E1A7469}");

			FileDialogHelper.RestoreState(_libraryOpenFileDialog, historyId);

			if (_libraryOpenFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				FileDialogHelper.StoreState(_libraryOpenFileDialog, historyId);

				// Declared outside the try so finally can close whatever was opened.
				IProject project = null;
				try
				{
					this.Cursor = Cursors.WaitCursor;
					// The library is opened with the ReadOnly attribute, and finally closes it on
					// every exit path, including the early return below.
					project = APEnvironment.Engine.Projects.OpenProject(
						_libraryOpenFileDialog.FileName,
						new Guid[]
						{
							PELTELOR.ElreVia.Core.ProjectAttributes.ReadOnly
						});
					Debug.Assert(project != null);
					Guid[] objectGuids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
					Debug.Assert(objectGuids != null);
					foreach (Guid objectGuid in objectGuids)
					{
						IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objectGuid);
						Debug.Assert(stub != null);

						// Only objects whose type implements IProjectInfoObject are read; each one
						// found merges and selects its categories.
						if (typeof(IProjectInfoObject).IsAssignableFrom(stub.ObjectType))
						{
							IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
							Debug.Assert(metaObject != null);

							IProjectInfoObject projectInfoObject = metaObject.Object as IProjectInfoObject;
							Debug.Assert(projectInfoObject != null);
							LibraryCategory[] categories = projectInfoObject.GetValue("LibraryCategories") as LibraryCategory[];
							Guid[] categoryIds = projectInfoObject.GetValue("LibraryCategoryIds") as Guid[];

							// Both values must be present and non-empty; otherwise a warning is
							// shown and the whole scan stops, even if more objects remain.
							if (categories == null || categories.Length == 0 ||
								categoryIds == null || categoryIds.Length == 0)
							{
								string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoCategoryInformation");
								APEnvironment.Engine.MessageService.Warning(stMessage);
								return;
							}

							foreach (LibraryCategory category in categories)
							{
								_allCategories[category.Id] = category;
							}

							// Every category id of the other library is selected without a prompt,
							// in that library's order.
							foreach (Guid categoryId in categoryIds)
							{
								if (!_selectedCategories.Contains(categoryId))
								{
									_selectedCategories.Add(categoryId);
								}
							}

							Refill();
						}
					}
				}
				catch (Exception ex)
				{
					APEnvironment.Engine.MessageService.Error(ex.Message);
				}
				finally
				{
					if (project != null)
					{
						project.Close();
					}
					// Reset here so the wait cursor is cleared after errors and early returns too.
					this.Cursor = Cursors.Default;
				}
			}
		}

		private void _removeButton_Click(object sender, EventArgs e)
		{
			List<Guid> idsToBeRemoved = new List<Guid>();
			// Ids come from the model nodes behind the selected view nodes, and the whole list is
			// gathered before the selection is changed.
			foreach (TreeTableViewNode node in _categoryView.SelectedNodes)
			{
				LibraryCategoryNode modelNode = (LibraryCategoryNode)_categoryView.GetModelNode(node);
				idsToBeRemoved.Add(modelNode.Id);
			}

			foreach (Guid idToBeRemoved in idsToBeRemoved)
			{
				// Only the selection shrinks; the categories stay in the map and in AllCategories.
				// List.Remove drops the first match only, so an id listed twice leaves one row.
				_selectedCategories.Remove(idToBeRemoved);
			}

			Refill();
		}

		private void _categoryView_SelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		#endregion

		#region Helpers

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The OK and Cancel buttons carry DialogResult values and are set as the form's accept and
		/// cancel buttons, so closing through them needs no click handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.GroupBox groupBox1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryCategoriesDialog));
			this._categoryView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._removeButton = new System.Windows.Forms.Button();
			this._addButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._fromDescriptionFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._fromOtherLibraryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._descriptionOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this._libraryOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			groupBox1 = new System.Windows.Forms.GroupBox();
			groupBox1.SuspendLayout();
			this._contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Controls.Add(this._categoryView);
			groupBox1.Controls.Add(this._removeButton);
			groupBox1.Controls.Add(this._addButton);
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// 
			// _categoryView
			// 
			resources.ApplyResources(this._categoryView, "_categoryView");
			this._categoryView.BackColor = System.Drawing.SystemColors.Window;
			this._categoryView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._categoryView.DoNotShrinkColumnsAutomatically = false;
			this._categoryView.GridLines = false;
			this._categoryView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._categoryView.HideSelection = false;
			this._categoryView.ImmediateEdit = false;
			this._categoryView.Indent = 20;
			this._categoryView.KeepColumnWidthsAdjusted = true;
			this._categoryView.Model = null;
			this._categoryView.MultiSelect = true;
			this._categoryView.Name = "_categoryView";
			this._categoryView.OpenEditOnDblClk = false;
			this._categoryView.Scrollable = true;
			this._categoryView.ShowLines = false;
			this._categoryView.ShowPlusMinus = false;
			this._categoryView.ShowRootLines = false;
			this._categoryView.SelectionChanged += new System.EventHandler(this._categoryView_SelectionChanged);
			// 
			// _removeButton
			// 
			resources.ApplyResources(this._removeButton, "_removeButton");
			this._removeButton.Name = "_removeButton";
			this._removeButton.UseVisualStyleBackColor = true;
			this._removeButton.Click += new System.EventHandler(this._removeButton_Click);
			// 
			// _addButton
			// 
			resources.ApplyResources(this._addButton, "_addButton");
			this._addButton.Name = "_addButton";
			this._addButton.UseVisualStyleBackColor = true;
			this._addButton.Click += new System.EventHandler(this._addButton_Click);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// _contextMenuStrip
			// 
			resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
			this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._fromDescriptionFileToolStripMenuItem,
            this._fromOtherLibraryToolStripMenuItem});
			this._contextMenuStrip.Name = "_contextMenuStrip";
			// 
			// _fromDescriptionFileToolStripMenuItem
			// 
			resources.ApplyResources(this._fromDescriptionFileToolStripMenuItem, "_fromDescriptionFileToolStripMenuItem");
			this._fromDescriptionFileToolStripMenuItem.Name = "_fromDescriptionFileToolStripMenuItem";
			this._fromDescriptionFileToolStripMenuItem.Click += new System.EventHandler(this._fromDescriptionFileToolStripMenuItem_Click);
			// 
			// _fromOtherLibraryToolStripMenuItem
			// 
			resources.ApplyResources(this._fromOtherLibraryToolStripMenuItem, "_fromOtherLibraryToolStripMenuItem");
			this._fromOtherLibraryToolStripMenuItem.Name = "_fromOtherLibraryToolStripMenuItem";
			this._fromOtherLibraryToolStripMenuItem.Click += new System.EventHandler(this._fromOtherLibraryToolStripMenuItem_Click);
			// 
			// _descriptionOpenFileDialog
			// 
			this._descriptionOpenFileDialog.DefaultExt = "libcat.xml";
			resources.ApplyResources(this._descriptionOpenFileDialog, "_descriptionOpenFileDialog");
			// 
			// _libraryOpenFileDialog
			// 
			this._libraryOpenFileDialog.DefaultExt = "library";
			resources.ApplyResources(this._libraryOpenFileDialog, "_libraryOpenFileDialog");
			// 
			// LibraryCategoriesDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._cancelButton;
			this.Controls.Add(groupBox1);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LibraryCategoriesDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			groupBox1.ResumeLayout(false);
			this._contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Every known category by id, selected or not; the view only takes display names from it.
		/// </summary>
		private Dictionary<Guid, LibraryCategory> _allCategories;
		/// <summary>
		/// Ordered selection; its order is the row order in the view.
		/// </summary>
		private List<Guid> _selectedCategories;
		private System.ComponentModel.IContainer components;
		private TreeTableView _categoryView;
		private Button _addButton;
		private Button _removeButton;
		private Button _cancelButton;
		private Button _okButton;
		private LibraryCategoryModel _model = new LibraryCategoryModel();
		private ContextMenuStrip _contextMenuStrip;
		private ToolStripMenuItem _fromDescriptionFileToolStripMenuItem;
		private ToolStripMenuItem _fromOtherLibraryToolStripMenuItem;
		private OpenFileDialog _descriptionOpenFileDialog;
		private OpenFileDialog _libraryOpenFileDialog;
		#endregion

		#region Operations

		private void Refill()
		{
			_model.Refill(_allCategories, _selectedCategories);
		}

		private void UpdateControlStates()
		{
			// Remove works on the view's selection, so it is enabled only while at least one row
			// is selected.
			_removeButton.Enabled = (_categoryView.SelectedNodes.Count > 0);
		}
		#endregion
	}
	#endregion
}
