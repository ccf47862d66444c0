#pragma warning disable SA1402, SA1649
namespace PELTELOR.ElreVia.Ethercat.IO_Link_Gateways
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ObjectsWin;

    /// <summary>
    /// EnIIoLinkOptionPage page
    /// </summary>
    public partial class EnIIoLinkOptionPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        /// <summary>
        /// Gets or sets the Change Flag
        /// </summary>
        private bool bChange;

        /// <summary>
        /// Gets or sets the reload flag
        /// </summary>
        private bool _bReloadActive;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnIIoLinkOptionPage"/> class.
        /// </summary>        
        public EnIIoLinkOptionPage()
        {
            this.InitializeComponent();
        }

        #region IEditorPage Members
        /// <summary>
        ///     Gets page name for navigator string
        /// </summary>
        public string PageName
        {
            get
            {
                return Strings.EtherCATEniIoLinkOptionPageName;
            }
        }

        /// <summary>
        ///     Gets icon for navigator
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        ///     Gets control for page in navigator
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }
        #endregion

        #region structure for translatability
        /// <summary>
        /// Gets the page identifier
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return EnIIoLinkOptionPage.Identifier;
            }
        }

        /// <summary>
        /// Gets identifier
        /// </summary>
        internal static string Identifier
        {
            get
            {
                return @"EtherCATEniIoLinkOptionPage";
            }
        }

        /// <summary>
        /// Gets or sets the ConnectorId
        /// </summary>
        public int ConnectorId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ConnectorEditorFrame
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Chagne the state of a parameter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CkbOctet_CheckedChanged(object sender, System.EventArgs e)
        {
            // Reload sets Checked in code, which raises this handler; the flag keeps that from
            // prompting the user.
            if (this._bReloadActive == true)
                return;

            PromptResult result = APEnvironment.MessageService.Prompt(Strings.PromptChangeProcessData, PromptChoice.YesNo, PromptResult.Yes, string.Empty);
            // Only a Yes sets bChange, and Save writes nothing while bChange is false.
            if (result == PromptResult.Yes)
            {
                this.bChange = true;
                this.ConnectorEditorFrame?.GetAssociatedDeviceObject(true);
            }
        }

        /// <summary>
        /// Reload the control
        /// </summary>
        public void Reload()
        {
            // A missing connector leaves the checkbox as it is.
            IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
            if (connector == null)
                return;

            try
            {
                // The flag is cleared in finally so a throwing parameter read cannot keep the
                // prompt suppressed for later user clicks.
                this._bReloadActive = true;
                IParameter ENIExportAsOctet = connector.HostParameterSet.GetParameter(1006L);
                // Without parameter 1006 the checkbox keeps its designer state. A value that does
                // not parse as a bool shows as unchecked.
                if (ENIExportAsOctet != null)
                {
                    bool bValue;
                    bool.TryParse(ENIExportAsOctet.Value, out bValue);
                    this._ckbOctet.Checked = bValue;
                    this._ckbOctet.Enabled = ENIExportAsOctet.GetAccessRight(false) == AccessRight.Write ? false : true;
                }
            }
            finally
            {
                this._bReloadActive = false;
            }
        }

        /// <summary>
        /// Save the change
        /// </summary>
        /// <param name="bCommit"></param>
        public void Save(bool bCommit)
        {
            // Nothing is written on revert or when the user never confirmed a change.
            if (!bCommit || !this.bChange)
                return;
            IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
            if (connector == null)
                return;

            IParameter ENIExportAsOctet = connector.HostParameterSet.GetParameter(1006L);
            // On first save the parameter is created as a std:bool host parameter with id 1006.
            if (ENIExportAsOctet == null)
                ENIExportAsOctet = connector.HostParameterSet.AddParameter(1006L, @"ENIExportAsOctet", AccessRight.None, AccessRight.None, ChannelType.None, "std:bool");
            // bool.ToString writes "True" or "False", which Reload reads back with bool.TryParse;
            // a checked box stores "True".
            ENIExportAsOctet.Value = this._ckbOctet.Checked.ToString();
        }
    }
}
#pragma warning restore SA1402, SA1649
