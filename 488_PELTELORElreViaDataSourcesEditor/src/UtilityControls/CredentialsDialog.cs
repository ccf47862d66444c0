/*
 * Modal dialog asking for a username and password, closing with OK or Cancel; Result builds a new
 * credentials object from the two fields each time it is read.
 */
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourcesEditor.UtilityControls
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_data_source_general_and_diagnosis.htm")]
    public partial class CredentialsDialog : Form
    {
        public CredentialsDialog()
        {
            InitializeComponent();
        }

        public IProviderCredentialsUserPassword Result
        {
            get
            {
                IProviderCredentialsUserPassword result = APEnvironment.CreateProviderCredentialsUserPassword();
                result.Username = _tbUsername.Text;
                result.Password = _tbPassword.Text;
                return result;
            }
        }

        /// <summary>
        /// Disables the username field so only the password can be entered.
        /// </summary>
        public void ForceUsername(string forcedUsername)
        {
            _tbUsername.Enabled = false;
            _tbUsername.Text = forcedUsername;
        }
    }
}
