/*
 * Implements the modal gateway configuration dialog, with a router tab page and a block driver tab
 * page. Both pages share one GatewayController, created with the form. The caller passes in the
 * network model and gateway node through Initialize before showing the form. On Load, the
 * controller is initialized from that node. OK checks the controller for errors, lets the user
 * confirm, then saves. Closing stores the window size in OptionsHelper.
 */
using System;

using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// Shows the gateway configuration to the user.
    /// </summary>
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_connect_to_local_gateway.htm")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/connect_to_local_gateway.htm")]
    public class GatewayConfigForm : Form 
    {
        private Button _okButton;
        private Button _cancelButton;
        
        private ErrorProvider _errorProvider;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// This single controller instance is handed to both tab pages, so they edit the same
        /// configuration state.
        /// </summary>
        private GatewayController gatewayController = new GatewayController();
        private NetworkModel _networkModel;
        private GatewayNetworkNode _gatewayNetworkNode;
        private TabControl _tabControl;
        private TabPage _routerTabPage;
        private RouterPage _routerPage;
        private TabPage _driverTabPage;
        private BlockDriverPage _driverPage;



		/// <summary>
		/// InitializeComponent must run first because it creates _driverPage and _routerPage. Only
		/// after that can both pages receive the shared controller.
		/// </summary>
		public GatewayConfigForm()
		{
			InitializeComponent();
            this._driverPage.Initialize(this.gatewayController);
            this._routerPage.Initialize(gatewayController);
            
		}

        /// <summary>
        /// Initializes the form.
        /// </summary>
        /// <param name="networkModel">Network model for network formerly scanned.</param>
        /// <param name="gatewayNetworkNode">The gateway network node that is selected by user for which the gateway configuration has been called.</param>
        public void Initialize(NetworkModel networkModel, GatewayNetworkNode gatewayNetworkNode)
        {
            this._networkModel = networkModel;
            this._gatewayNetworkNode = gatewayNetworkNode;
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					// The container holds the error provider created in InitializeComponent.
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        protected override void OnLoad(EventArgs e)
        {
            // The base call raises the Load event, which runs GatewayConfigForm_Load.
            base.OnLoad(e);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Records the current size on every close, whether the user chose OK or Cancel.
            OptionsHelper.GatewaySize = this.Size;
            base.OnClosing(e);
        }

        #region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GatewayConfigForm));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._driverTabPage = new System.Windows.Forms.TabPage();
            this._driverPage = new PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.BlockDriverPage();
            this._routerTabPage = new System.Windows.Forms.TabPage();
            this._routerPage = new PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.RouterPage();
            this._tabControl = new System.Windows.Forms.TabControl();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._driverTabPage.SuspendLayout();
            this._routerTabPage.SuspendLayout();
            this._tabControl.SuspendLayout();
            this.SuspendLayout();

            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // _driverTabPage
            // 
            this._driverTabPage.Controls.Add(this._driverPage);
            resources.ApplyResources(this._driverTabPage, "_driverTabPage");
            this._driverTabPage.Name = "_driverTabPage";
            this._driverTabPage.UseVisualStyleBackColor = true;
            // 
            // _driverPage
            // 
            resources.ApplyResources(this._driverPage, "_driverPage");
            this._driverPage.Name = "_driverPage";
            // 
            // _routerTabPage
            // 
            this._routerTabPage.Controls.Add(this._routerPage);
            resources.ApplyResources(this._routerTabPage, "_routerTabPage");
            this._routerTabPage.Name = "_routerTabPage";
            this._routerTabPage.UseVisualStyleBackColor = true;

            // 
            // _routerPage
            // 
            resources.ApplyResources(this._routerPage, "_routerPage");
            this._routerPage.Name = "_routerPage";

            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this._routerTabPage);
            this._tabControl.Controls.Add(this._driverTabPage);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl_Selecting);
            
            // 
            // GatewayConfigForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GatewayConfigForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.GatewayConfigForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._driverTabPage.ResumeLayout(false);
            this._routerTabPage.ResumeLayout(false);
            this._routerTabPage.PerformLayout();
            this._tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion

        #region Event Handlers
        private void _okButton_Click(object sender, EventArgs e)
        {
            try
            {
                PromptResult result = PromptResult.OK;
                string errors = string.Empty;
                // CheckErrors returns true when errors exist. In that case the user chooses
                // between OK and Cancel, with OK as the default. Choosing OK saves despite the
                // errors.
                if (this.gatewayController.CheckErrors(out errors))
                {
                    result = APEnvironment.MessageService.Prompt(Res.ErrorGatewayConfig, PromptChoice.OKCancel,
                        PromptResult.OK, "Prompt_ErrorgatewayConfig", null);
                }
                
                if( result == PromptResult.OK)
                {
                    this.gatewayController.Save();
                    // Setting DialogResult closes the modal dialog. If the user cancels the
                    // prompt, the dialog stays open.
                    this.DialogResult = DialogResult.OK;
                }
            }
            catch (System.Exception)
            {
                // Any failure while checking or saving shows a communication error and leaves the
                // dialog open, because DialogResult is not set.
                APEnvironment.MessageService.Error(Strings.CommunicationError, "Error_CommunicationError");
            }
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            // The designer also sets this button's DialogResult to Cancel.
            this.Close();
        }

        private void tabControl_Selecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e)
        {

        }
        #endregion

        private void GatewayConfigForm_Load(object sender, EventArgs e)
        {
            // The controller is initialized only once; if it is already initialized, loading does
            // nothing.
            if (!this.gatewayController.IsInitialized)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    gatewayController.Initialize(this._gatewayNetworkNode);
                }
                catch
                {
                    // If initialization fails, the error is reported and the dialog closes instead
                    // of showing an uninitialized configuration.
                    APEnvironment.MessageService.Error(Strings.CommunicationError, "CommunicationError");
                    this.Close();
                }
                finally
                {
                    // The cursor is reset whether initialization succeeded or failed.
                    this.Cursor = Cursors.Default;
                }
            }
        }
    }
}
