/*
 * Shows and refreshes the primary project's encryption settings on a tab. It holds a read-only
 * technology selector, a certificate tree for the X.509 circle of trust, and a tree of
 * applications with their encryption. Reload reads the password, dongle and certificate data from
 * the object manager, picks the combo entry, fills both trees, then sets which controls are
 * enabled. Clear, and the no-project branch of UpdateControlStates, reset everything.
 * Double-clicking an application row runs the properties command and reloads, and double-clicking
 * a certificate row opens that certificate's details. The configure button edits the project in a
 * modal workspace editor and reloads only after OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.WorkspaceEditor;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    /// <summary>
    /// SecurityScreen places this on its project tab. It calls Reload when the screen becomes
    /// visible, after the primary project finishes loading and after relevant transactions, and it
    /// calls Clear when the primary project is switched away.
    /// </summary>
    public class CyberTabProject : UserControl
    {
        /// <summary>
        /// Model behind the application tree. Reload refills it and Clear empties it, so the tree
        /// shows whatever the model last held.
        /// </summary>
        private readonly EncryptionModel _encryptionModel;
        /// <summary>
        /// Certificate tree for the project's circle of trust; UpdateControlStates enables it only
        /// while the X.509 entry is selected.
        /// </summary>
        private readonly TreeTableView _treeTableProject = new TreeTableView();
        private readonly TreeTableView _treeTableApplication = new TreeTableView();

        /// <summary>
        /// Positions in _comboTechnology. They hold only because the constructor adds the four
        /// items in this same order, so a new technology must be added in both places.
        /// </summary>
        internal const int INDEX_NO_ENCRYPTION = 0;
        internal const int INDEX_PASSWORD_ENCRYPTION = 1;
        internal const int INDEX_DONGLE_ENCRYPTION = 2;
        internal const int INDEX_X509_ENCRYPTION = 3;

        private IContainer components;
        private GroupBox _grbProject;
        private Panel _panelApplication;
        private Panel _panelProject;
        private Label _lbProjectInfo;
        private Label label4;
        private ToolTip _tooltip;
        private ComboBox _comboTechnology;
        private GroupBox _grbApplication;
        private Label label1;
        private Button _btnConfigure;

        public CyberTabProject()
        {
            InitializeComponent();
            this._comboTechnology.Items.Add(new TechnologyItem(ProjectEncryptionTechnology.NoEncryption));
            this._comboTechnology.Items.Add(new TechnologyItem(ProjectEncryptionTechnology.Password));
            this._comboTechnology.Items.Add(new TechnologyItem(ProjectEncryptionTechnology.DongleEncryption));
            this._comboTechnology.Items.Add(new TechnologyItem(ProjectEncryptionTechnology.X509Encryption));
            // Starts at no encryption; the Reload call at the end overrides this when a primary
            // project exists.
            this._comboTechnology.SelectedIndex = 0;

            // The button shows only the workspace-editor image, so the tooltip carries its
            // meaning.
            this._btnConfigure.Text = string.Empty;
            this._btnConfigure.Image = UIHelper.BITMAP_WORKSPACE_EDITOR;
            this._tooltip.SetToolTip(this._btnConfigure, Resources.ToolTip_OpenProjectSettings);


            UIHelper.InitializeCertView(this._treeTableProject);
            this._treeTableProject.DoubleClick += UIHelper.DoubleClickTreeView;
            this._panelProject.Controls.Add(this._treeTableProject);

            this._encryptionModel = new EncryptionModel();
            this._treeTableApplication.Model = _encryptionModel;
            this._treeTableApplication.Dock = System.Windows.Forms.DockStyle.Fill;
            this._treeTableApplication.KeepColumnWidthsAdjusted = true;
            this._treeTableApplication.MultiSelect = false;
            this._treeTableApplication.ShowLines = false;
            this._treeTableApplication.GridLines = true;
            this._treeTableApplication.ShowRootLines = true;
            // With this off, a double-click does not open an in-place edit and is left to
            // treeTableApplication_DoubleClick.
            this._treeTableApplication.OpenEditOnDblClk = false;
            this._treeTableApplication.DistributeColumnWidths(new[] {
                50,
                50});
            this._treeTableApplication.DoubleClick += treeTableApplication_DoubleClick;
            this._panelApplication.Controls.Add(this._treeTableApplication);

            this.Reload();
        }

        /// <summary>
        /// Resets to the no-project state: both group boxes are disabled, the combo goes back to no
        /// encryption, the certificate tree is emptied and the application model is cleared. It
        /// reads nothing from the project, so it works while the primary project is being switched
        /// away.
        /// </summary>
        internal void Clear()
        {
            this._grbApplication.Enabled = false;
            this._grbProject.Enabled = false;
            this._comboTechnology.SelectedIndex = 0;
            UIHelper.UpdateCertView(this._treeTableProject, null, string.Empty, X509UseCase.X509encryption);
            this._encryptionModel.Clear();
        }

        /// <summary>
        /// Picks the technology by precedence: a non-empty password wins, then dongle data, then a
        /// certificate list, else none. For example, an empty password, no dongle data and a list
        /// of two certificates select index 3 and put both certificates into the project tree. The
        /// application tree is refilled even without a primary project, and UpdateControlStates
        /// then decides what is enabled.
        /// </summary>
        internal void Reload()
        {
            try
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    string strPassword = APEnvironment.ObjectMgr.GetEncryptionPassword(projectHandle);
                    IDongleEncryption dongleEncryptionData = APEnvironment.ObjectMgr.GetDongleEncryption(projectHandle);
                    IList<X509Certificate2> traList = APEnvironment.ObjectMgr.GetX509CircleOfTrust(projectHandle);
                    // Stays null unless the X.509 branch is taken, so every other technology
                    // empties the certificate tree.
                    X509Certificate2Collection traCollection = null;

                    if (!string.IsNullOrEmpty(strPassword))
                    {
                        this._comboTechnology.SelectedIndex = INDEX_PASSWORD_ENCRYPTION;
                    }
                    else if (dongleEncryptionData != null)
                    {
                        this._comboTechnology.SelectedIndex = INDEX_DONGLE_ENCRYPTION;
                    }
                    else if (traList != null)
                    {
                        // A non-null but empty list still selects X.509; the tree is then simply
                        // empty.
                        traCollection = new X509Certificate2Collection(traList.ToArray());
                        this._comboTechnology.SelectedIndex = INDEX_X509_ENCRYPTION;
                    }
                    else
                    {
                        this._comboTechnology.SelectedIndex = INDEX_NO_ENCRYPTION;
                    }
                    UIHelper.UpdateCertView(this._treeTableProject, traCollection, string.Empty, X509UseCase.X509encryption);
                }

                // Layout is suspended while the model refills and every node expands, so the tree
                // lays itself out once.
                this._treeTableApplication.SuspendLayout();
                this._encryptionModel.Refill();
                this._treeTableApplication.ExpandAll();
                this._treeTableApplication.ResumeLayout();

                this.UpdateControlStates();
            }
            catch
            {}
        }

        /// <summary>
        /// With no primary project this resets the controls just as Clear does. Otherwise it
        /// enables both groups and ties the info label and the certificate tree to the X.509
        /// selection.
        /// </summary>
        private void UpdateControlStates()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                this._grbApplication.Enabled = false;
                this._grbProject.Enabled = false;
                this._comboTechnology.SelectedIndex = 0;

                UIHelper.UpdateCertView(this._treeTableProject, null, string.Empty, X509UseCase.X509encryption);
                this._encryptionModel.Clear();
            }
            else
            {
                this._grbApplication.Enabled = true;
                this._grbProject.Enabled = true;
                this._lbProjectInfo.Enabled = _comboTechnology.SelectedIndex == INDEX_X509_ENCRYPTION;
                _treeTableProject.Enabled = _comboTechnology.SelectedIndex == INDEX_X509_ENCRYPTION;
            }
        }

        /// <summary>
        /// Only a single selected row that has a parent is handled, so top-level rows are ignored.
        /// The child is fetched again through the parent's model node by its index and then
        /// dispatched by type: an application node opens its encryption properties and a
        /// certificate node shows its certificate.
        /// </summary>
        private void treeTableApplication_DoubleClick(object sender, EventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }
            if (_treeTableApplication.SelectedNodes != null && _treeTableApplication.SelectedNodes.Count == 1 &&
                _treeTableApplication.SelectedNodes[0].Parent != null)
            {
                EncryptionNode encNode = _treeTableApplication.GetModelNode(_treeTableApplication.SelectedNodes[0].Parent) as EncryptionNode;
                if (encNode != null)
                {
                    ITreeTableNode item = encNode.GetChild(_treeTableApplication.SelectedNodes[0].Index);
                    EncryptionNode appNode = item as EncryptionNode;
                    if (appNode != null)
                    {
                        // Runs the properties command with the project handle, the application
                        // value and the page name. The tab reloads afterwards to show any change,
                        // and a failure is shown to the user as an error message.
                        ICommand command = APEnvironment.Engine.CommandManager.GetCommand(Constants.CMD_PROPERTIES);
                        if (command != null)
                        {
                            try
                            {
                                command.ExecuteBatch(new string[]
                                {
                                    APEnvironment.Engine.Projects.PrimaryProject.Handle.ToString(),
                                    appNode.Application.ToString(),
                                    "EncryptionProperties"
                                });
                                this.Reload();
                            }
                            catch (Exception ex)
                            {
                                APEnvironment.MessageService.Error(ex.Message, "Error_OpenApplicationProperties");
                            }
                        }
                    }
                    else
                    {
                        CertNode certNode = item as CertNode;
                        if (certNode != null && certNode.Certificate != null)
                        {
                            // The details dialog uses the main window as its owner, so nothing
                            // opens without it. The provider's X.509 UI service is preferred, and
                            // the standard Windows certificate dialog is the fallback when the
                            // provider does not offer that service.
                            if (APEnvironment.FrameForm != null)
                            {
                                IX509UIService x509UIService = SecurityManager.Singleton.X509UIProvider as IX509UIService;
                                if (x509UIService != null)
                                {
                                    x509UIService.DisplayCertificateDetails(certNode.Certificate, APEnvironment.FrameForm.Handle);
                                }
                                else
                                {
                                    if (APEnvironment.FrameForm != null)
                                    {
                                        X509Certificate2UI.DisplayCertificate(certNode.Certificate, APEnvironment.FrameForm.Handle);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the editor is loaded with the workspace object, pointed at the security
        /// page and registered before the modal dialog opens. It is then saved, committing only on
        /// OK, and closed, and the tab reloads only after OK. Any exception is shown as an error
        /// message.
        /// </summary>
        private void _btnConfigureProject_Click(object sender, EventArgs e)
        {
            try
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    IWorkspaceEditor wsEditor = APEnvironment.CreateWorkspaceEditor();
                    wsEditor.Editor.SetObject(primaryProjectHandle, Constants.GUID_WORKSPACE_OBJECT);
                    wsEditor.Editor.Reload();
                    wsEditor.InitializeSelection(Constants.GUID_SECURITY_EDITOR);

                    APEnvironment.Engine.EditorManager.AddEditor(wsEditor);

                    DialogResult dlgResult = wsEditor.Form.ShowDialog(APEnvironment.FrameForm);

                    APEnvironment.Engine.EditorManager.SaveEditor(wsEditor, dlgResult == DialogResult.OK);
                    APEnvironment.Engine.EditorManager.CloseEditor(wsEditor);

                    if (dlgResult == DialogResult.OK)
                    {
                        this.Reload();
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "Error_CyberTabProject_WorkSpaceEditorFailed");
            }
        }

        /// <summary>
        /// Disposing the container also disposes the tooltip, which was created inside it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts for each control are applied from resources keyed by that control's
        /// name.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CyberTabProject));
            this._grbProject = new System.Windows.Forms.GroupBox();
            this._btnConfigure = new System.Windows.Forms.Button();
            this._comboTechnology = new System.Windows.Forms.ComboBox();
            this._panelProject = new System.Windows.Forms.Panel();
            this._lbProjectInfo = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._panelApplication = new System.Windows.Forms.Panel();
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            this._grbApplication = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this._grbProject.SuspendLayout();
            this._grbApplication.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grbProject
            // 
            resources.ApplyResources(this._grbProject, "_grbProject");
            this._grbProject.Controls.Add(this._btnConfigure);
            this._grbProject.Controls.Add(this._comboTechnology);
            this._grbProject.Controls.Add(this._panelProject);
            this._grbProject.Controls.Add(this._lbProjectInfo);
            this._grbProject.Controls.Add(this.label4);
            this._grbProject.Name = "_grbProject";
            this._grbProject.TabStop = false;
            // 
            // _btnConfigure
            // 
            resources.ApplyResources(this._btnConfigure, "_btnConfigure");
            this._btnConfigure.Name = "_btnConfigure";
            this._btnConfigure.UseVisualStyleBackColor = true;
            this._btnConfigure.Click += new System.EventHandler(this._btnConfigureProject_Click);
            // 
            // _comboTechnology
            // 
            this._comboTechnology.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            resources.ApplyResources(this._comboTechnology, "_comboTechnology");
            this._comboTechnology.Name = "_comboTechnology";
            // 
            // _panelProject
            // 
            resources.ApplyResources(this._panelProject, "_panelProject");
            this._panelProject.Name = "_panelProject";
            // 
            // _lbProjectInfo
            // 
            resources.ApplyResources(this._lbProjectInfo, "_lbProjectInfo");
            this._lbProjectInfo.Name = "_lbProjectInfo";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _panelApplication
            // 
            resources.ApplyResources(this._panelApplication, "_panelApplication");
            this._panelApplication.Name = "_panelApplication";
            // 
            // _grbApplication
            // 
            resources.ApplyResources(this._grbApplication, "_grbApplication");
            this._grbApplication.Controls.Add(this._panelApplication);
            this._grbApplication.Controls.Add(this.label1);
            this._grbApplication.Name = "_grbApplication";
            this._grbApplication.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // CyberTabProject
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grbApplication);
            this.Controls.Add(this._grbProject);
            this.Name = "CyberTabProject";
            this._grbProject.ResumeLayout(false);
            this._grbProject.PerformLayout();
            this._grbApplication.ResumeLayout(false);
            this._grbApplication.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
