/*
 * Hosts one editor page per kind of node, plus an empty page and a message page, all as stacked
 * children, and shows at most one of them at a time. Initialize adds all six pages hidden. Each
 * Show method hands the selected object to its page and then makes that page the only visible
 * view. ShowBlockDriver dispatches on the driver's runtime type.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	[SuppressMessage("Microsoft.Security", "CA2131:SecurityTransparentCodeShouldNotReferenceNonpublicSecurityCriticalCode")]
	public partial class NodeDetailsPage : UserControl
	{
		#region constructor

		private GatewayController _controller;

		private RouterInstancePage _routerInstancePage = new RouterInstancePage();
		private SimpleComPortPage _comPortPage = new SimpleComPortPage();
		private UdpDriverPage _udpPage = new UdpDriverPage();
        private SharedMemoryPage _shmPage = new SharedMemoryPage();

		UserControl _emptyPage = new UserControl();
		private MessagePage _messagePage = new MessagePage();

		/// <summary>
		/// Holds every page added by AddView. ShowView walks this list, so a page not in it is
		/// never hidden or shown.
		/// </summary>
		private List<UserControl> _views = new List<UserControl>();

		public NodeDetailsPage()
		{
			InitializeComponent();
		}

		#endregion

		#region methods

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public void Initialize(GatewayController controller)
		{
			_controller = controller;
			_comPortPage.Visible = false;
			_routerInstancePage.Visible = false;
			_udpPage.Visible = false;
            _shmPage.Visible = false;
			_emptyPage.Visible = false;
			_messagePage.Visible = false;

			AddView(_comPortPage);
			AddView(_routerInstancePage);
			AddView(_udpPage);
            AddView(_shmPage);
			AddView(_emptyPage);
			AddView(_messagePage);
		}

		private void AddView(UserControl view)
		{
			Controls.Add(view);
			_views.Add(view);
		}

		private void ShowView(UserControl view)
		{
			// Sets Visible to true only on the given view and to false on every other one. A view
			// that is not in the list leaves all of them hidden.
			foreach(UserControl ctrl in _views)
			{
				ctrl.Visible = view == ctrl;
			}
		}

		internal void ShowUnknownNode()
		{
			ShowView(_emptyPage);
		}

		internal void ShowComPort(ComPortDrv comPort)
		{
			_comPortPage.ComPort = comPort;
			ShowView(_comPortPage);
		}

		internal void ShowUdp(UdpDrv udp)
		{
			// DefaultDrivers.EtherXDriver gets an information message instead of the UDP editor.
			if (udp != DefaultDrivers.EtherXDriver)
			{
				_udpPage.UdpDrv = udp;
				ShowView(_udpPage);
			}
			else
			{
				ShowMessage(Res.InfoDefaultEthernetConfig);
			}	
		}

        internal void ShowRouterDetails(CmpRouterInstance routerInstance)
        {
            _routerInstancePage.Router = routerInstance;
            ShowView(_routerInstancePage);
        }

        internal void ShowShm(ShmDrv shmDrv)
        {
            _shmPage.ShmDrv = shmDrv;
            ShowView(_shmPage);
        }

        private void ShowMessage(string message)
		{
			_messagePage.ShowMessage(message);
			ShowView(_messagePage);
		}

        internal void ShowBlockDriver(ICmpBlkDrv driver)
        {
            // A null driver gets the unresolved-reference message. A non-null driver of any other
            // type gets the empty page.
            if (driver is ComPortDrv)
            {
                ShowComPort((ComPortDrv)driver);
            }
            else if (driver is UdpDrv)
            {
                ShowUdp((UdpDrv)driver);
            }
            else if (driver is ShmDrv)
            {
                ShowShm((ShmDrv)driver);
            }
            else if (driver == null)
            {
                ShowMessage(Res.ErrorUnresolvedDriverRef);
            }
            else
            {
                ShowUnknownNode();
            }
        }

        #endregion
    }
}
