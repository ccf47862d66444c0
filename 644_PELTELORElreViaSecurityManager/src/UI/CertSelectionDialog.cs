/*
 * Shows a dialog where the user builds a list of X.509 certificates for one use case by moving
 * entries from a tree of certificate store locations into a flat selection table. CertStoreModel
 * feeds the store tree and CertModel holds the chosen certificates. Entries move by the add button
 * or by dragging a store row onto the table. Both paths and the selection handlers go through
 * UpdateControlStates, which keeps the add button and each model's IsSelected flags in step with
 * the views. The use case passed to the constructor decides whether only one certificate may be
 * chosen, whether a private key is required, and whether the user may import a certificate file
 * into the store.
 */
namespace PELTELOR.ElreVia.SecurityManager.UI {
        using System;
        using System.Security.Cryptography.X509Certificates;
        using System.Windows.Forms;
        using PELTELOR.ElreVia.Controls.Controls;
        using PELTELOR.ElreVia.Core.OnlineHelp;
        using PELTELOR.ElreVia.Core.Security;
        using _3S.ElreVia.SecurityManager;

	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_certificate_selection.htm")]
	public class CertSelectionDialog : Form {
		#region Fields
		/// <summary>
		/// Flat list of the chosen certificates, one root node each; SelectedCertificates reads it
		/// back in row order.
		/// </summary>
		private readonly CertModel _modelSelection;
		private readonly CertStoreModel _modelStore;
		/// <summary>
		/// Set in the constructor for the use cases that need a private key; store certificates
		/// without one can then be neither added with the button nor dragged in.
		/// </summary>
		private readonly bool _bEnforcePrivateKey;
		/// <summary>
		/// Column indexes shared by both tables; they match the order in which CertModel adds its
		/// six columns, with the icon first.
		/// </summary>
		internal const int COLUMN_ICON = 0;
		internal const int COLUMN_COMMON_NAME = 1;
		internal const int COLUMN_ISSUER_NAME = 2;
		internal const int COLUMN_VALID_FROM = 3;
		internal const int COLUMN_VALID_TO = 4;
		internal const int COLUMN_THUMBPRINT = 5;
		private System.ComponentModel.IContainer components;
		private Button _okButton;
		private Button _cancelButton;
		private Panel _panelSelection;
		private Label _lbInfo;
		private Panel _panelStore;
		private Label label1;
		private Button _btnAdd;
		private Button _btnDelete;
		private ToolTip _tooltip;
		private Button _btnAddCertToStore;
		private Label _lbAddCertToStore;
		private readonly TreeTableView _treeTableSelection = new TreeTableView();
		private readonly TreeTableView _treeTableStore = new TreeTableView();
		/// <summary>
		/// True by default; the single-certificate use cases set it to false, so adding or dropping
		/// a certificate replaces the one already chosen. The selection view itself still allows
		/// multi-row selection.
		/// </summary>
		private readonly bool _bMultiSelect = true;
		#endregion

		#region Constructor
		public CertSelectionDialog(X509Certificate2Collection selectedCerts, X509UseCase useCase) {
			this.InitializeComponent();

			this._modelSelection = new CertModel();
			this._treeTableSelection.Model = this._modelSelection;
			this._treeTableSelection.Dock = DockStyle.Fill;
			this._treeTableSelection.KeepColumnWidthsAdjusted = true;
			this._treeTableSelection.MultiSelect = true;
			this._treeTableSelection.ShowLines = false;
			this._treeTableSelection.GridLines = true;
			this._treeTableSelection.ShowRootLines = false;
			this._treeTableSelection.OpenEditOnDblClk = false;
			this._treeTableSelection.Indent = 5;
			// Relative widths for the six columns; they add up to 100, so the icon and thumbprint
			// columns each get a tenth and the four text columns a fifth each.
			this._treeTableSelection.DistributeColumnWidths(new int[] { 10, 20, 20, 20, 20, 10 });
			this._treeTableSelection.DoubleClick += new EventHandler(this._treeTableSelection_DoubleClick);
			this._treeTableSelection.AllowDrop = true;
			this._treeTableSelection.DragDrop += this._treeTableSelection_DragDrop;
			this._treeTableSelection.DragOver += this._treeTableSelection_DragOver;
			this._treeTableSelection.SelectionChanged += this._treeTableSelection_SelectionChanged;
			this._treeTableSelection.KeyUp += this._treeTableSelection_KeyUp;
			this._panelSelection.Controls.Add(this._treeTableSelection);
			// Layout is suspended while the model is refilled so the view does not rebuild once
			// for each certificate added.
			this._treeTableSelection.SuspendLayout();
			this._modelSelection.Refill(selectedCerts, useCase);
			this._treeTableSelection.ResumeLayout();
			// Starts with the first chosen certificate selected so the delete button and highlight
			// begin in a usable state.
			if (this._modelSelection.Sentinel.ChildCount > 0) {
				this._treeTableSelection.Nodes[0].Selected = true;
			}

			this._modelStore = new CertStoreModel();
			this._treeTableStore.Model = this._modelStore;
			this._treeTableStore.Dock = DockStyle.Fill;
			this._treeTableStore.KeepColumnWidthsAdjusted = true;
			this._treeTableStore.MultiSelect = false;
			this._treeTableStore.ShowLines = false;
			this._treeTableStore.GridLines = true;
			this._treeTableStore.ShowRootLines = true;
			this._treeTableStore.OpenEditOnDblClk = false;
			this._treeTableStore.DoubleClick += new EventHandler(this._treeTableStore_DoubleClick);
			this._treeTableStore.NodeDrag += new TreeTableViewDragEventHandler(this._treeTableStore_NodeDrag);
			this._treeTableStore.SelectionChanged += new EventHandler(this._treeTableStore_SelectionChanged);
			this._panelStore.Controls.Add(this._treeTableStore);
			this._treeTableStore.SuspendLayout();
			this._modelStore.Refill(useCase);
			this._treeTableStore.ResumeLayout();
			// Expands only the first store location; the other locations stay collapsed until the
			// user opens them.
			if (this._modelStore.Sentinel.ChildCount > 0) {
				this._treeTableStore.GetNodeAtRow(0).Expand();
			}

			// Default text, kept for any use case not listed in the switch below, which also keep
			// multi-select and no private-key rule.
			this._lbInfo.Text = Resources.SelectCertificates_ProjectEncryption;
			// Importing a certificate file into the store is offered only for encrypted download,
			// the use case the import handler writes to.
			this._lbAddCertToStore.Visible = useCase == X509UseCase.EncryptedDownload;
			this._btnAddCertToStore.Visible = useCase == X509UseCase.EncryptedDownload;

			switch (useCase) {
			case X509UseCase.EncryptedDownload:
				this._lbInfo.Text = Resources.SelectCertificates_EncryptedDownload;
				break;
			case X509UseCase.SourceOnlyTransferEncryption:
				this._lbInfo.Text = Resources.SelectCertificates_ProjectEncryption;
				break;
			case X509UseCase.EncryptedCommunication:
				this._lbInfo.Text = Resources.Selectcertificate_EncryptedCommunication;
				this._bEnforcePrivateKey = true;
				this._bMultiSelect = false;
				break;
			case X509UseCase.Encryption:
				this._lbInfo.Text = Resources.SelectCertificate_Encryption;
				this._bEnforcePrivateKey = true;
				this._bMultiSelect = false;
				break;
			case X509UseCase.Authentication:
			case X509UseCase.AuthenticationKeepPrivateKeyIntact:
			case X509UseCase.Signing:
			case X509UseCase.SignApplication:
				this._lbInfo.Text = Resources.SelectCertificate_DigitalSignature;
				this._bEnforcePrivateKey = true;
				this._bMultiSelect = false;
				break;
			}

			// Must run after the switch has set the private-key flag, or the add button state
			// would ignore that rule.
			this.UpdateControlStates();

			this._btnAdd.Text = string.Empty;
			this._btnDelete.Text = string.Empty;
			this._btnAddCertToStore.Text = string.Empty;
			this._btnAdd.Image = UIHelper.BITMAP_GENERIC_ARROW_UP;
			this._btnDelete.Image = UIHelper.BITMAP_GENERIC_DELETE;
			this._btnAddCertToStore.Image = UIHelper.BITMAP_SECURITY_ADD;
			this._tooltip.SetToolTip(this._btnAdd, Resources.ToolTip_AddCert);
			this._tooltip.SetToolTip(this._btnDelete, Resources.ToolTip_RemoveCert);
		}
		#endregion

		#region Properties
		internal X509Certificate2Collection SelectedCertificates {
			get {
				// Builds a new collection on each call and returns it empty when nothing is
				// chosen; nodes without a certificate object are skipped.
				X509Certificate2Collection certs = new X509Certificate2Collection();

				if (this._modelSelection.Sentinel.ChildCount > 0) {
					for (int i = 0; i < this._modelSelection.Sentinel.ChildCount; i++) {
						CertNode Cn = (CertNode)this._modelSelection.Sentinel.GetChild(i);
						if (Cn.Certificate != null) {
							certs.Add(Cn.Certificate);
						}
					}
				}

				return certs;
			}
		}
		#endregion

		#region Event Handler
		/// <summary>
		/// Clears the IsSelected flag on every chosen row and raises Changed for each one it
		/// clears; UpdateControlStates then sets it again only on a row that is selected alone.
		/// </summary>
		private void _treeTableSelection_SelectionChanged(object sender, EventArgs e) {
			//set all certs not selected
			for (int i = 0; i < this._modelSelection.Sentinel.ChildCount; i++) {
				CertNode Cn = this._modelSelection.Sentinel.GetChild(i) as CertNode;

				if (Cn.IsSelected) {
					Cn.IsSelected = false;
					this._modelSelection.RaiseChanged(new TreeTableModelEventArgs(Cn, i, Cn));
				}
			}
			
			UpdateControlStates();
		}

		/// <summary>
		/// Same reset for the store tree, walked two levels deep: store locations at the root,
		/// certificates below them.
		/// </summary>
		private void _treeTableStore_SelectionChanged(object sender, EventArgs e) {
			//set all certs not selected
			for (int i = 0; i < this._modelStore.Sentinel.ChildCount; i++) {
				StoreLocationNode StoreNode = this._modelStore.Sentinel.GetChild(i) as StoreLocationNode;

				for (int j = 0; j < StoreNode.ChildCount; j++) {
					CertNode Cn = StoreNode.GetChild(j) as CertNode;

					if (Cn.IsSelected) {
						Cn.IsSelected = false;
						this._modelStore.RaiseChanged(new TreeTableModelEventArgs(StoreNode, j, Cn));
					}
				}
			}
			
			UpdateControlStates();
		}

		private void _treeTableSelection_KeyUp(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Delete && this._treeTableSelection.SelectedNodes.Count > 0) {
				// Walks the selected nodes from last to first; when they are listed in row order,
				// removing the higher index first keeps each remaining Index valid.
				for (int i = this._treeTableSelection.SelectedNodes.Count - 1; i >= 0; i--) {
					this._modelSelection.RemoveChild(this._treeTableSelection.SelectedNodes[i].Index);
				}
				UpdateControlStates();
			}
		}

		/// <summary>
		/// Leaves the drag effect at its default, so the drop is refused, unless the dragged row is
		/// a certificate under a store location that is trusted, fits the use case, has a
		/// certificate, has a private key where required and is not already chosen.
		/// </summary>
		private void _treeTableSelection_DragOver(object sender, DragEventArgs e) {
			// Set Drag State (only copy from model store)
			TreeTableViewDragEventArgs IArgs = e.Data.GetData("PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventArgs") as TreeTableViewDragEventArgs;

			if (IArgs != null && IArgs.Node != null && IArgs.Node.Parent != null) {
				StoreLocationNode StoreNode = this._treeTableStore.GetModelNode(IArgs.Node.Parent) as StoreLocationNode;
				if (StoreNode != null) {
					CertNode Cn = StoreNode.GetChild(IArgs.Node.Index) as CertNode;
					if (Cn != null && !Cn.IsUntrusted && Cn.Certificate != null && !Cn.IsWrongUseCase) {
						if (this._bEnforcePrivateKey && !Cn.Certificate.HasPrivateKey) {
							return;
						}

						//test if node is already in selection
						if (this._modelSelection.Sentinel.ChildCount > 0) {
							for (int i = 0; i < this._modelSelection.Sentinel.ChildCount; i++) {
								CertNode Cn2 = (CertNode)this._modelSelection.Sentinel.GetChild(i);
								// Duplicates are found by thumbprint, so a certificate already in
								// the list is refused even if it came from another store location.
								if (Cn2.Certificate != null && Cn2.Certificate.Thumbprint == Cn.Certificate.Thumbprint) {
									return;
								}
							}
						}

						e.Effect = DragDropEffects.Copy;
					}
				}
			}
		}

		private void _treeTableSelection_DragDrop(object sender, DragEventArgs e) {
			// Drop
			TreeTableViewDragEventArgs IArgs = e.Data.GetData("PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventArgs") as TreeTableViewDragEventArgs;
			if (IArgs != null && IArgs.Node != null) {
				// In single-certificate mode the current entry is removed first, so the drop
				// replaces it instead of adding a second row.
				if (!this._bMultiSelect && this._modelSelection.Sentinel.ChildCount == 1) {
					this._modelSelection.RemoveChild(0);
				}

				this.AddCertNode(IArgs.Node);
			}
		}

		void _treeTableStore_NodeDrag(object sender, TreeTableViewDragEventArgs e) {
			// no dragdrop onto wrong rows

			if (e.Node != null && e.Node.Parent != null) {
				this._treeTableStore.DoDragDrop(e, DragDropEffects.Copy);
			}
		}

		void _treeTableStore_DoubleClick(object sender, EventArgs e) {
			if (this._treeTableStore.SelectedNodes != null && this._treeTableStore.SelectedNodes.Count == 1) {
				TreeTableViewNode IViewNode = this._treeTableStore.SelectedNodes[0];
				if (IViewNode != null && IViewNode.Parent != null) {
					try {
						StoreLocationNode StoreNode = this._treeTableStore.GetModelNode(IViewNode.Parent) as StoreLocationNode;
						CertNode Cn = StoreNode.GetChild(this._treeTableStore.SelectedNodes[0].Index) as CertNode;

						if (Cn != null && Cn.Certificate != null) {
							// Uses the certificate UI service when the provider offers one, else
							// the standard Windows certificate dialog; any failure while showing
							// it is ignored.
							if (SecurityManager.Singleton.X509UIProvider is IX509UIService) {
								((IX509UIService)SecurityManager.Singleton.X509UIProvider).DisplayCertificateDetails(Cn.Certificate, this.Handle);
							} else {
								X509Certificate2UI.DisplayCertificate(Cn.Certificate, this.Handle);
							}
						}
					} catch {
						//nothing to do
					}
				}
			}
		}

		void _treeTableSelection_DoubleClick(object sender, EventArgs e) {
			if (this._treeTableSelection.SelectedNodes != null && this._treeTableSelection.SelectedNodes.Count == 1) {
				CertNode Cn = (CertNode)this._modelSelection.Sentinel.GetChild(this._treeTableSelection.SelectedNodes[0].Index);

				if (Cn != null && Cn.Certificate != null) {
					if (SecurityManager.Singleton.X509UIProvider is IX509UIService) {
						((IX509UIService)SecurityManager.Singleton.X509UIProvider).DisplayCertificateDetails(Cn.Certificate, this.Handle);
					} else if (APEnvironment.FrameForm != null) {
						X509Certificate2UI.DisplayCertificate(Cn.Certificate, this.Handle);
					}
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Recomputes the button states from both views and marks the one selected row in each
		/// model so its renderer can show it.
		/// </summary>
		private void UpdateControlStates() {
			//set add button state always to false
			this._btnAdd.Enabled = false;
			//set delete button state
			this._btnDelete.Enabled = this._treeTableSelection.SelectedNodes.Count > 0;
			//set cursor to selected cert
			if (this._treeTableStore.SelectedNodes.Count == 1) {

				// A selected row without a parent is a store location, so the add button stays
				// disabled for it.
				if (this._treeTableStore.SelectedNodes[0].Parent != null) {
					StoreLocationNode StoreNode = this._treeTableStore.GetModelNode(this._treeTableStore.SelectedNodes[0].Parent) as StoreLocationNode;

					if (StoreNode != null) {
						CertNode Cn = StoreNode.GetChild(this._treeTableStore.SelectedNodes[0].Index) as CertNode;

						// Untrusted or wrong-use-case certificates are neither addable nor
						// highlighted; with the private-key rule a certificate without a key is
						// highlighted but not addable.
						if (Cn != null && !Cn.IsUntrusted && !Cn.IsWrongUseCase) {
							if (this._bEnforcePrivateKey && !Cn.Certificate.HasPrivateKey) {
								this._btnAdd.Enabled = false;
							} else {
								this._btnAdd.Enabled = true;
							}

							Cn.IsSelected = true; 
							this._modelStore.RaiseChanged(new TreeTableModelEventArgs(StoreNode, this._treeTableStore.SelectedNodes[0].Index, Cn));
						}
					}
				}
			}
			if (this._treeTableSelection.SelectedNodes.Count == 1) {
				CertNode Cn = this._treeTableSelection.GetModelNode(this._treeTableSelection.SelectedNodes[0]) as CertNode;
				if (Cn != null) {
					Cn.IsSelected = true;
					this._modelSelection.RaiseChanged(new TreeTableModelEventArgs(Cn, this._treeTableSelection.SelectedNodes[0].Index, Cn));
				}
			}
		}

		/// <summary>
		/// Takes a certificate row of the store view, finds its model node through the parent store
		/// location and the row index, and appends its certificate to the selection.
		/// </summary>
		private void AddCertNode(TreeTableViewNode viewNodeCertStore) {
			if (viewNodeCertStore != null && viewNodeCertStore.Parent != null) {
				StoreLocationNode StoreNode = this._treeTableStore.GetModelNode(viewNodeCertStore.Parent) as StoreLocationNode;
				if (StoreNode != null) {
					CertNode Cn = StoreNode.GetChild(viewNodeCertStore.Index) as CertNode;
					if (Cn != null && !Cn.IsUntrusted) {
						// Single-certificate mode keeps at most one entry: the existing one is
						// removed before the new one is added.
						if (!this._bMultiSelect && this._modelSelection.Sentinel.ChildCount > 0) {
							this._modelSelection.RemoveChild(0);
						}

						this._modelSelection.AddChild(Cn.Certificate);
						//put cursor to new selected cert
						this._treeTableSelection.Nodes[this._modelSelection.Sentinel.ChildCount - 1].Selected = true;
						UpdateControlStates();
					}
				}
			}
		}

		private void _btnAdd_Click(object sender, EventArgs e) {
			// Ignores store location rows and multi-row selections; only one certificate row can
			// be added at a time.
			if (this._treeTableStore.SelectedNodes.Count == 1 && this._treeTableStore.SelectedNodes[0].Parent != null) {
				this.AddCertNode(this._treeTableStore.SelectedNodes[0]);
			}
		}

		private void _btnDelete_Click(object sender, EventArgs e) {
			if (this._treeTableSelection.SelectedNodes.Count > 0) {
				// Same reverse-order removal as the Delete key handler.
				for (int i = this._treeTableSelection.SelectedNodes.Count - 1; i >= 0; i--) {
					this._modelSelection.RemoveChild(this._treeTableSelection.SelectedNodes[i].Index);
				}
			}
		}

		/// <summary>
		/// Static, so the last folder used for an import is shared by every instance of this dialog
		/// in the process.
		/// </summary>
		private static string _stAddCertLastDirectory = string.Empty;

		private void _btnAddCertToStore_Click(object sender, EventArgs e) {
			OpenFileDialog dlgOpenFile = new OpenFileDialog();
			dlgOpenFile.DefaultExt = ".der";
			dlgOpenFile.Multiselect = false;
			dlgOpenFile.Filter = Resources.Generic_CertificateFiles + " (*.der)|*.der|" + Resources.Generic_AllFiles + " (*.*)|*.*";
			if (!string.IsNullOrEmpty(CertSelectionDialog._stAddCertLastDirectory) && System.IO.Directory.Exists(CertSelectionDialog._stAddCertLastDirectory)) {
				dlgOpenFile.InitialDirectory = CertSelectionDialog._stAddCertLastDirectory;
			}
			// Nothing happens when the user cancels or no file name is returned.
			if (dlgOpenFile.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK && !string.IsNullOrEmpty(dlgOpenFile.FileName)) {
				try {
					X509Certificate2 X509Cert = new X509Certificate2(dlgOpenFile.FileName);
					// The folder is remembered only after the file has loaded as a certificate, so
					// a failed import does not change it.
					_stAddCertLastDirectory = System.IO.Path.GetDirectoryName(dlgOpenFile.FileName);

					DefaultX509CertificateProvider.AddCertToStore(X509Cert, X509UseCase.EncryptedDownload);

					this._treeTableStore.SuspendLayout();
					// The store model is rebuilt from scratch so the imported certificate shows
					// up; the rows expanded before are not restored.
					this._modelStore.Refill(X509UseCase.EncryptedDownload);
					this._treeTableStore.ResumeLayout();
					// Expects at least three store locations. With the first location collapsed,
					// row 1 is the second location and its children start at row 2, so the child
					// with index 3 is row 5. Any failure while locating the row is ignored.
					if (this._modelStore.Sentinel.ChildCount > 2) {
						try {
							this._treeTableStore.GetNodeAtRow(1).Expand();
							StoreLocationNode StoreNode = this._modelStore.Sentinel.GetChild(1) as StoreLocationNode;
							for (int i = 0; i < StoreNode.ChildCount; i++) {
								if ((StoreNode.GetChild(i) as CertNode).Certificate.Thumbprint == X509Cert.Thumbprint) {
									this._treeTableStore.GetNodeAtRow(2 + i).Selected = true;
									break;
								}
							}
						} catch {
						}
					}
				} catch (Exception ex) {
					// A file that cannot be read as a certificate gives a cryptographic exception
					// and the generic invalid-certificate message; other errors show their own
					// message.
					if (ex is System.Security.Cryptography.CryptographicException) {
						APEnvironment.MessageService.Error(Resources.Error_CertificateInvalid, "AddCertToStore");
					} else {
						APEnvironment.MessageService.Error(ex.Message, "AddCertToStore");
					}
				}
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the static controls and takes their layout from the form's resources. The OK and
		/// Cancel buttons close the dialog with their DialogResult, and Enter and Esc act on them
		/// as the accept and cancel buttons.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertSelectionDialog));
			this._okButton = new Button();
			this._cancelButton = new Button();
			this._panelSelection = new Panel();
			this._lbInfo = new Label();
			this._panelStore = new Panel();
			this.label1 = new Label();
			this._btnAdd = new Button();
			this._btnDelete = new Button();
			this._tooltip = new ToolTip(this.components);
			this._btnAddCertToStore = new Button();
			this._lbAddCertToStore = new Label();
			this.SuspendLayout();
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			resources.ApplyResources(this._panelSelection, "_panelSelection");
			this._panelSelection.Name = "_panelSelection";
			resources.ApplyResources(this._lbInfo, "_lbInfo");
			this._lbInfo.Name = "_lbInfo";
			resources.ApplyResources(this._panelStore, "_panelStore");
			this._panelStore.Name = "_panelStore";
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			resources.ApplyResources(this._btnAdd, "_btnAdd");
			this._btnAdd.Name = "_btnAdd";
			this._btnAdd.UseVisualStyleBackColor = true;
			this._btnAdd.Click += new EventHandler(this._btnAdd_Click);
			resources.ApplyResources(this._btnDelete, "_btnDelete");
			this._btnDelete.Name = "_btnDelete";
			this._btnDelete.UseVisualStyleBackColor = true;
			this._btnDelete.Click += new EventHandler(this._btnDelete_Click);
			resources.ApplyResources(this._btnAddCertToStore, "_btnAddCertToStore");
			this._btnAddCertToStore.Name = "_btnAddCertToStore";
			this._btnAddCertToStore.UseVisualStyleBackColor = true;
			this._btnAddCertToStore.Click += new EventHandler(this._btnAddCertToStore_Click);
			resources.ApplyResources(this._lbAddCertToStore, "_lbAddCertToStore");
			this._lbAddCertToStore.Name = "_lbAddCertToStore";
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._lbAddCertToStore);
			this.Controls.Add(this._btnAddCertToStore);
			this.Controls.Add(this._btnDelete);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._btnAdd);
			this.Controls.Add(this._panelStore);
			this.Controls.Add(this._lbInfo);
			this.Controls.Add(this._panelSelection);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.MinimizeBox = false;
			this.Name = "CertSelectionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}

	/// <summary>
	/// Flat model of the chosen certificates, one root node per certificate, with the six columns
	/// named by the CertSelectionDialog column constants.
	/// </summary>
	public class CertModel : AbstractTreeTableModel {
		internal CertModel() {
			// add columns to model
			this.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, DualIconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Resources.Generic_IssuedFor, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Resources.Generic_IssuedBy, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Resources.Generic_ValidFrom, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Resources.Generic_ValidUntil, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Resources.Generic_Thumbprint, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Rebuilds the list from the given collection; null leaves it empty. Each certificate is
		/// checked for the use case at the current time only when the certificate provider
		/// implements IX509CertificateProvider2.
		/// </summary>
		internal void Refill(X509Certificate2Collection certs, X509UseCase useCase) {
			this.UnderlyingModel.ClearRootNodes();

			if (certs != null) {
				foreach (X509Certificate2 X509Cert in certs) {
					CertNode Cn = new CertNode(X509Cert, null);
					if (SecurityManager.Singleton.X509CertificateProvider is IX509CertificateProvider2) {
						bool bTrusted = true;
						bool bExpired = false;
						bool bReserved;
						bTrusted = ((IX509CertificateProvider2)SecurityManager.Singleton.X509CertificateProvider).VerifyCertificate(useCase, X509Cert, DateTime.Now, out bExpired, out bReserved);
						// Expired takes precedence: a certificate that is both expired and
						// untrusted is flagged only as expired. The third result of the check is
						// not used.
						if (bExpired) {
							Cn.IsExpired = true;
						} else if (!bTrusted) {
							Cn.IsUntrusted = true;
						}
					}
					this.UnderlyingModel.AddRootNode(Cn);
				}
			}
		}

		internal void RemoveChild(int nIndex) {
			// Indexes at or past the end are ignored.
			if (nIndex < this.Sentinel.ChildCount) {
				this.UnderlyingModel.RemoveRootNode(nIndex);
			}
		}

		internal void AddChild(X509Certificate2 cert) {
			// A null certificate adds nothing.
			if (cert != null) {
				CertNode Cn = new CertNode(cert, null);
				this.UnderlyingModel.AddRootNode(Cn);
			}
		}

		/// <summary>
		/// Adds a row built from a thumbprint string alone, with no certificate object passed in.
		/// </summary>
		internal void AddDummyChild(string stThumbprint) {
			CertNode Cn = new CertNode(stThumbprint);
			this.UnderlyingModel.AddRootNode(Cn);
		}
	}
}
