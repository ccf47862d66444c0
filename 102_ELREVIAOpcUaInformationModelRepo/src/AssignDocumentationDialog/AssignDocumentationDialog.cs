/*
 * A modal dialog that lists parsed information models in a tree table on one side and the PDF
 * files found beside them in a list box on the other, and lets the user link a file to a model,
 * unlink it, or edit a model's alias. The form handles only the view: user events go to the
 * controller through IAssignDocumentationDialogViewListener, and the controller pushes state back
 * through the IAssignDocumentationDialogModelListener methods below. While the controller drives
 * the view, m_bFromController is set so the selection events that follow are not sent back to it.
 * ShowDialogAndStoreState is the entry point and returns the results only when the user confirms
 * with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;

namespace ELREVIA.OpcUaInformationModelRepository.AssignDocumentationDialog
{
	public class AssignDocumentationDialog : Form, IAssignDocumentationDialogModelListener
	{
		/// <summary>
		/// This constructor is needed by the Visual Studio Designer
		/// </summary>
		public AssignDocumentationDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The parameterless constructor runs first so the controls exist before Initialize,
		/// because Initialize calls back into this form to fill them.
		/// </summary>
		private AssignDocumentationDialog(ICollection<string> fileNamesToInstall) : this()
		{
			m_assignDocumentationDialogViewListener = new AssignDocumentationDialogController(this);
			m_bDocumentationFilesFound = m_assignDocumentationDialogViewListener.Initialize(fileNamesToInstall);
		}

		/// <summary>
		/// Returns null, and sets editedAliases to null, when no PDF was found or the dialog is
		/// cancelled. Window state is stored in every case.
		/// </summary>
		internal static IEnumerable<DocumentationFile> ShowDialogAndStoreState(IWin32Window owner, ICollection<string> fileNamesToInstall, out IEnumerable<IOpcUaInformationModelIdentification> editedAliases)
		{
			editedAliases = null;
			AssignDocumentationDialog dialog = new AssignDocumentationDialog(fileNamesToInstall);
			// The same fixed key is used for restore and store, so the dialog's saved position
			// carries over from one opening to the next.
			Guid dialogGuid = new Guid("{361E0BC2-56FD-4CBC-979B-EED2144973F8}");
			DialogHelper.RestoreStateWithPosition(dialog, dialogGuid);
			IEnumerable<DocumentationFile> assignedDocus = null;
			// The condition short-circuits, so the dialog is never shown when Initialize found no
			// PDF files.
			if (dialog.m_bDocumentationFilesFound && DialogResult.OK == dialog.ShowDialog(owner))
			{
				assignedDocus = dialog.m_assignDocumentationDialogViewListener.AssignedDocumentations;
				editedAliases = dialog.m_assignDocumentationDialogViewListener.EditedAliases;
			}
			DialogHelper.StoreState(dialog, dialogGuid);
			return assignedDocus;
		}

		/// <summary>
		/// Builds the toolbar, split container, list box and tree table, and hooks their click,
		/// selection and resize events to the handlers below.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssignDocumentationDialog));
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._buttonAssign = new System.Windows.Forms.ToolStripButton();
			this._buttonUnassign = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._buttonRenameInformationModel = new System.Windows.Forms.ToolStripButton();
			this._separatorAddRemove = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
			this._labelFoundPDFFiles = new System.Windows.Forms.Label();
			this._lbDocumentationFiles = new PELTELOR.ElreVia.Controls.Controls.IconListBox();
			this._labelModelToInstall = new System.Windows.Forms.Label();
			this._splitContainer = new System.Windows.Forms.SplitContainer();
			this._ttvInformationModelsToInstall = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
			this._splitContainer.Panel1.SuspendLayout();
			this._splitContainer.Panel2.SuspendLayout();
			this._splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// _btnOk
			// 
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOk.Name = "_btnOk";
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._buttonAssign,
			this._buttonUnassign,
			this.toolStripSeparator1,
			this._buttonRenameInformationModel,
			this._separatorAddRemove,
			this.toolStripButton2});
			this._toolStrip.Name = "_toolStrip";
			// 
			// _buttonAssign
			// 
			this._buttonAssign.Image = Properties.Resources.Link;
			this._buttonAssign.Name = "_buttonAssign";
			resources.ApplyResources(this._buttonAssign, "_buttonAssign");
			this._buttonAssign.Click += new System.EventHandler(this._buttonAssign_Click);
			// 
			// _buttonUnassign
			// 
			this._buttonUnassign.Image = Properties.Resources.BreakLink;
			resources.ApplyResources(this._buttonUnassign, "_buttonUnassign");
			this._buttonUnassign.Name = "_buttonUnassign";
			this._buttonUnassign.Click += new System.EventHandler(this._buttonUnassign_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _buttonRenameInformationModel
			// 
			this._buttonRenameInformationModel.Image = Properties.Resources.Rename;
			resources.ApplyResources(this._buttonRenameInformationModel, "_buttonRenameInformationModel");
			this._buttonRenameInformationModel.Name = "_buttonRenameInformationModel";
			this._buttonRenameInformationModel.Click += new System.EventHandler(this._buttonRenameInformationModel_Click);
			// 
			// _separatorAddRemove
			// 
			this._separatorAddRemove.Name = "_separatorAddRemove";
			resources.ApplyResources(this._separatorAddRemove, "_separatorAddRemove");
			// 
			// toolStripButton2
			// 
			this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton2.Name = "toolStripButton2";
			resources.ApplyResources(this.toolStripButton2, "toolStripButton2");
			// 
			// _labelFoundPDFFiles
			// 
			resources.ApplyResources(this._labelFoundPDFFiles, "_labelFoundPDFFiles");
			this._labelFoundPDFFiles.Name = "_labelFoundPDFFiles";
			// 
			// _lbDocumentationFiles
			// 
			resources.ApplyResources(this._lbDocumentationFiles, "_lbDocumentationFiles");
			this._lbDocumentationFiles.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this._lbDocumentationFiles.FixedItemHeight = 16;
			this._lbDocumentationFiles.Name = "_lbDocumentationFiles";
			this._lbDocumentationFiles.SelectedIndexChanged += new System.EventHandler(this._lbDocumentationFiles_SelectedIndexChanged);
			// 
			// _labelModelToInstall
			// 
			resources.ApplyResources(this._labelModelToInstall, "_labelModelToInstall");
			this._labelModelToInstall.Name = "_labelModelToInstall";
			// 
			// _splitContainer
			// 
			resources.ApplyResources(this._splitContainer, "_splitContainer");
			this._splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel1
			// 
			this._splitContainer.Panel1.Controls.Add(this._ttvInformationModelsToInstall);
			this._splitContainer.Panel1.Controls.Add(this._labelModelToInstall);
			// 
			// _splitContainer.Panel2
			// 
			this._splitContainer.Panel2.Controls.Add(this._lbDocumentationFiles);
			this._splitContainer.Panel2.Controls.Add(this._labelFoundPDFFiles);
			// 
			// _ttvInformationModelsToInstall
			// 
			this._ttvInformationModelsToInstall.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvInformationModelsToInstall, "_ttvInformationModelsToInstall");
			this._ttvInformationModelsToInstall.AutoRestoreSelection = false;
			this._ttvInformationModelsToInstall.BackColor = System.Drawing.SystemColors.Window;
			this._ttvInformationModelsToInstall.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._ttvInformationModelsToInstall.DoNotShrinkColumnsAutomatically = false;
			this._ttvInformationModelsToInstall.ForceFocusOnClick = false;
			this._ttvInformationModelsToInstall.GridLines = false;
			this._ttvInformationModelsToInstall.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._ttvInformationModelsToInstall.HideSelection = false;
			this._ttvInformationModelsToInstall.ImmediateEdit = false;
			this._ttvInformationModelsToInstall.Indent = 20;
			this._ttvInformationModelsToInstall.KeepColumnWidthsAdjusted = false;
			this._ttvInformationModelsToInstall.Model = null;
			this._ttvInformationModelsToInstall.MultiSelect = false;
			this._ttvInformationModelsToInstall.Name = "_ttvInformationModelsToInstall";
			this._ttvInformationModelsToInstall.NoSearchStrings = false;
			this._ttvInformationModelsToInstall.OnlyWhenFocused = false;
			this._ttvInformationModelsToInstall.OpenEditOnDblClk = false;
			this._ttvInformationModelsToInstall.ReadOnly = false;
			this._ttvInformationModelsToInstall.Scrollable = true;
			this._ttvInformationModelsToInstall.ShowLines = false;
			this._ttvInformationModelsToInstall.ShowPlusMinus = false;
			this._ttvInformationModelsToInstall.ShowRootLines = false;
			this._ttvInformationModelsToInstall.ToggleOnDblClk = false;
			this._ttvInformationModelsToInstall.SelectionChanged += new System.EventHandler(this._ttvInformationModelsToInstall_SelectionChanged);
			this._ttvInformationModelsToInstall.SizeChanged += new System.EventHandler(this._ttvInformationModelsToInstall_SizeChanged);
			// 
			// AssignDocumentationDialog
			// 
			this.AcceptButton = this._btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this._splitContainer);
			this.Controls.Add(this._toolStrip);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AssignDocumentationDialog";
			this.ShowInTaskbar = false;
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this._splitContainer.Panel1.ResumeLayout(false);
			this._splitContainer.Panel1.PerformLayout();
			this._splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
			this._splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Returns the DocumentationFile held in an IconListboxItem's Tag. It returns null for any
		/// other object, including a null selected item.
		/// </summary>
		private DocumentationFile GetDocumentation(object obj)
		{
			DocumentationFile documentation = null;
			if (obj is PELTELOR.ElreVia.Controls.Controls.IconListboxItem == false)
				return null;

			PELTELOR.ElreVia.Controls.Controls.IconListboxItem item = (PELTELOR.ElreVia.Controls.Controls.IconListboxItem)obj;
			documentation = item.Tag as DocumentationFile;

			return documentation;
		}

		/// <summary>
		/// Skipped while the controller is changing the selection, which would otherwise bounce the
		/// change back and forth between view and controller.
		/// </summary>
		private void _lbDocumentationFiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bFromController)
				return;

			DocumentationFile documentationFile = this.GetDocumentation(_lbDocumentationFiles.SelectedItem);
			m_assignDocumentationDialogViewListener.DocumentationFileSelected(documentationFile);
		}

		private void _buttonAssign_Click(object sender, EventArgs e)
		{
			m_assignDocumentationDialogViewListener.AssignDocumentation();
		}

		private void _buttonUnassign_Click(object sender, EventArgs e)
		{
			m_assignDocumentationDialogViewListener.UnassignDocumentation();
		}
		private void _buttonRenameInformationModel_Click(object sender, EventArgs e)
		{
			m_assignDocumentationDialogViewListener.Rename();
		}
		private void _ttvInformationModelsToInstall_SizeChanged(object sender, EventArgs e)
		{
			SetColumnWidth();
		}
		/// <summary>
		/// Only the first selected node is used. With nothing selected, null is passed to the
		/// controller, which clears its selected model.
		/// </summary>
		private void _ttvInformationModelsToInstall_SelectionChanged(object sender, EventArgs e)
		{
			if (m_bFromController)
				return;

			PELTELOR.ElreVia.Controls.Collections.SelectedTreeTableViewNodeCollection selectedNodes = _ttvInformationModelsToInstall.SelectedNodes;
			IOpcUaInformationModelIdentification informationModel = null;
			if (0 < selectedNodes.Count)
			{
				PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode selectedViewNode = selectedNodes[0];
				TreeTableNode node = _ttvInformationModelsToInstall.GetModelNode(selectedViewNode) as TreeTableNode;
				informationModel = node?.Identification;
			}
			m_assignDocumentationDialogViewListener.InformationModelSelected(informationModel);
		}

		/// <summary>
		/// Subtracts the vertical scroll bar width so the single column fills the table without a
		/// horizontal scroll bar. It runs after every resize and after a new model is set.
		/// </summary>
		void SetColumnWidth()
		{
			// set width of first column to width of table
			if (_ttvInformationModelsToInstall?.Columns != null && 0 < _ttvInformationModelsToInstall.Columns.Count)
			{
				_ttvInformationModelsToInstall.Columns[0].Width = _ttvInformationModelsToInstall.Width - SystemInformation.VerticalScrollBarWidth;
			}
		}

		/// <summary>
		/// Icons that fit within the system small icon size are returned unchanged. Larger ones are
		/// redrawn with bicubic interpolation into a bitmap of exactly that size. For example, with
		/// a 16×16 small size, a 32×32 icon comes back as 16×16.
		/// </summary>
		Icon ShrinkIcon(Icon icon)
		{
			Size imageSize = SystemInformation.SmallIconSize;
			if (icon.Width <= imageSize.Width && icon.Height <= imageSize.Height)
			{
				return (icon);
			}

			Bitmap newBmp = new Bitmap(imageSize.Width, imageSize.Height);
			using (Graphics g = Graphics.FromImage(newBmp))
			{
				g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				g.DrawImage(icon.ToBitmap(), new Rectangle(Point.Empty, imageSize));
			}

			return (Icon.FromHandle(newBmp.GetHicon()));
		}

		/// <summary>
		/// Returns null when the identification is null, when the view's model is not a
		/// TreeTableModel, or when no node matches.
		/// </summary>
		PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode FindViewNode(IOpcUaInformationModelIdentification informationModel)
		{
			PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode windowsNode = null;
			if (informationModel != null)
			{
				TreeTableModel model = _ttvInformationModelsToInstall.Model as TreeTableModel;
				TreeTableNode node = model?.FindNode(informationModel);
				if (node != null)
				{
					windowsNode = _ttvInformationModelsToInstall.GetViewNode(node);
				}
			}
			return windowsNode;
		}
		#region IAssignDocumentationDialogModelListener Members

		/// <summary>
		/// Positions not handled in the switch are ignored.
		/// </summary>
		public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
		{
			switch (eEditorPosition)
			{
				case EEditorPosition.Assign:
					_buttonAssign.Enabled = bEnable;
					break;
				case EEditorPosition.Unassign:
					_buttonUnassign.Enabled = bEnable;
					break;
				case EEditorPosition.Rename:
					_buttonRenameInformationModel.Enabled = bEnable;
					break;
			}
		}
		/// <summary>
		/// Each call builds a fresh TreeTableModel, which replaces any previous one.
		/// </summary>
		public void SetInformationModelsToInstall(ICollection<IOpcUaInformationModelIdentification> informationModels)
		{
			m_bFromController = true;
			try
			{
				TreeTableModel model = new TreeTableModel(informationModels);
				_ttvInformationModelsToInstall.Model = model;
				SetColumnWidth();
			}
			finally
			{
				m_bFromController = false;
			}
		}
		/// <summary>
		/// Clears the list, then adds one item per file with the icon the shell associates with
		/// that file, shrunk to the small icon size.
		/// </summary>
		public void SetFoundDocumentationFilesToAssign(IEnumerable<DocumentationFile> documentationFiles)
		{
			m_bFromController = true;
			try
			{
				_lbDocumentationFiles.Items.Clear();
				foreach (DocumentationFile documentationFile in documentationFiles)
				{
					Icon icon = Icon.ExtractAssociatedIcon(documentationFile.FileInfo.FullName);
					icon = ShrinkIcon(icon);
					PELTELOR.ElreVia.Controls.Controls.IconListboxItem item = new PELTELOR.ElreVia.Controls.Controls.IconListboxItem(documentationFile, icon);
					_lbDocumentationFiles.Items.Add(item);
				}
			}
			finally
			{
				m_bFromController = false;
			}
		}

		/// <summary>
		/// Deselects everything first, so a null or unknown identification leaves no model
		/// selected.
		/// </summary>
		public void SelectInformationModel(IOpcUaInformationModelIdentification informationModel)
		{
			m_bFromController = true;
			try
			{
				_ttvInformationModelsToInstall.DeselectAll();
				PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode windowsNode = FindViewNode(informationModel);
				if (windowsNode != null)
				{
					windowsNode.Selected = true;
				}
			}
			finally
			{
				m_bFromController = false;
			}
		}

		/// <summary>
		/// Matches items by comparing FileInfo objects with Equals. If nothing matches or the
		/// argument is null, the index stays -1, which clears the list selection.
		/// </summary>
		public void SelectDocumentationFile(DocumentationFile documentationFile)
		{
			m_bFromController = true;
			try
			{
				int idx = -1;
				if (documentationFile != null)
				{
					int i = 0;
					foreach (PELTELOR.ElreVia.Controls.Controls.IconListboxItem item in _lbDocumentationFiles.Items)
					{
						System.IO.FileInfo fileInfo = this.GetDocumentation(item)?.FileInfo;
						if (fileInfo != null && fileInfo.Equals(documentationFile.FileInfo))
						{
							idx = i;
							break;
						}
						i++;
					}
				}
				_lbDocumentationFiles.SelectedIndex = idx;
			}
			finally
			{
				m_bFromController = false;
			}
		}

		/// <summary>
		/// Opens the in-place editor on column 0. TreeTableEditor supplies the starting text, and
		/// TreeTableNode.SetValue stores the result as the alias.
		/// </summary>
		public void Rename(IOpcUaInformationModelIdentification informationModel)
		{
			PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode windowsNode = FindViewNode(informationModel);
			if (windowsNode != null)
			{
				windowsNode.BeginEdit(0);
			}
		}
		#endregion

		#region Member variables
		private Button _btnOk;
		private Button _btnCancel;

		/// <summary>
		/// Created only by the private constructor, so it stays null when the form is built through
		/// the public constructor alone.
		/// </summary>
		private readonly IAssignDocumentationDialogViewListener m_assignDocumentationDialogViewListener;
		/// <summary>
		/// True only during controller-driven updates. Each setter resets it in a finally block so
		/// an exception cannot leave the selection handlers muted.
		/// </summary>
		private bool m_bFromController = false;
		/// <summary>
		/// Holds the result of Initialize. When it is false, ShowDialogAndStoreState skips showing
		/// the dialog.
		/// </summary>
		private bool m_bDocumentationFilesFound;

		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _buttonRenameInformationModel;
		private System.Windows.Forms.ToolStripSeparator _separatorAddRemove;
		private System.Windows.Forms.Label _labelFoundPDFFiles;
		private PELTELOR.ElreVia.Controls.Controls.IconListBox _lbDocumentationFiles;
		private System.Windows.Forms.Label _labelModelToInstall;
		private System.Windows.Forms.SplitContainer _splitContainer;
		private System.Windows.Forms.ToolStripButton _buttonUnassign;
		private System.Windows.Forms.ToolStripButton toolStripButton2;
		private System.Windows.Forms.ToolStripButton _buttonAssign;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvInformationModelsToInstall;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		#endregion
	}
}
