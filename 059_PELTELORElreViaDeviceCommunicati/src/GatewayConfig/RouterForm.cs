/*
 * A top-level window that holds a single RouterPage and acts as an IGatewayConfigEditor. Control
 * returns the form itself, and Params only stores and returns the gateway parameters it is given.
 * Two help topics are attached to the class as attributes.
 */
#region using

using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;

#endregion


namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_connect_to_local_gateway.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/connect_to_local_gateway.htm")]
    public partial class RouterForm : Form, IGatewayConfigEditor
    {
        #region fields

        IGatewayParams _gatewayParameters;

        #endregion

        #region constructor

        public RouterForm()
        {
            InitializeComponent();
        }

        #endregion

        #region IGatewayConfigEditor Members

        public Control Control
        {
            get { return this; }
        }

        public IGatewayParams Params
        {
            get { return _gatewayParameters; }
            set { _gatewayParameters = value; }
        }

        #endregion
    }
}
