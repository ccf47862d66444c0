/*
 * User control whose text boxes show and edit a router instance's Name, AddressUpdateInterval and
 * InactivityTimeout through one binding source.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public partial class RouterInstancePage : UserControl
    {
        CmpRouterInstance router;
        internal CmpRouterInstance Router
        {
            set
            {
                this.router = value;
                // Repointing the binding source makes the bound boxes show this router.
                this.cmpRouterInstanceBindingSource.DataSource = this.router;
            }
            get { return this.router; }
        }


        public RouterInstancePage()
        {
            this.InitializeComponent();
            this.errorProvider.DataSource = this.cmpRouterInstanceBindingSource;
        }
    }
}
