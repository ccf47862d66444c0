/*
 * Shows, as an editor page, the TCP/IP address of the device's web configuration and opens that
 * address in the default browser on request. GetTcpIpAddress derives the address from the online
 * device's gateway in use: first from the block driver address of the matching cached target,
 * otherwise, for a TCP/IP gateway, by putting the low byte of the device address in place of the
 * last octet of a dotted driver parameter. SetTcpIpText refreshes the label when the frame is
 * assigned and whenever the object manager reports a change to the device object.
 * WebConfigTabPageFactory decides by device type, module type and a WebConfig custom item whether
 * the page applies, and WebConfigTabPageConnectorEditor holds the single page and forwards frame
 * assignment to it.
 */
using System;
using System.Windows.Forms;
using System.Net;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ObjectManager;
using System.Xml;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.WebConfigPage
{
  public partial class WebConfigTabPage : UserControl, PELTELOR.ElreVia.DeviceEditor.IEditorPage, PELTELOR.ElreVia.DeviceEditor.IEditorPageAppearance2, PELTELOR.ElreVia.DeviceEditor.IEditorPageAppearance
  {
    /// <summary>
    /// Source of the editor frame and connector id used by GetTcpIpAddress.
    /// </summary>
    private IConnectorEditor editor;
    /// <summary>
    /// Guid of the connector's device object, captured once in the constructor; ObjectModified
    /// events are matched against it.
    /// </summary>
    private Guid plcObjectGuid;

    #region Constructors
    public WebConfigTabPage(IConnectorEditor editor, IConnector connector)
      : base()
    {
      InitializeComponent();
      this.editor = editor;
      this.plcObjectGuid = connector.GetDeviceObject().MetaObject.ObjectGuid;

      this.HandleDestroyed += new EventHandler(this.WebConfigTabPage_HandleDestroyed);
      // Subscribed at construction, before any frame exists; a lookup triggered then returns null
      // and the label shows the fallback text.
      APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(this.ObjectMgr_ObjectModified);
    }

    #endregion

    #region Publics
    /// <summary>
    /// Called when the connector editor frame is ready for access
    /// </summary>
    public void ConnectorEditorFrameAssigned()
    {
      // Called from the connector editor's frame setter, the first point at which GetTcpIpAddress
      // can reach the connector.
      this.SetTcpIpText();
    }

    #endregion


    private void WebConfigTabPage_HandleDestroyed(object sender, EventArgs e)
    {
      APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(this.ObjectMgr_ObjectModified);
    }

    private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
    {
      // Any modification of the device object, not only an address change, recomputes the shown
      // address.
      if (e.ObjectGuid == this.plcObjectGuid)
      {
        this.SetTcpIpText();
      }
    }

    #region IEditorPage Members

    public Control Control
    {
      get
      {
        return (this);
      }
    }

    public System.Drawing.Icon Icon
    {
      get
      {
        return null;
      }
    }

    public string PageName
    {
      get
      {
          return Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties.Resources.TabPageNameWebConfig;
      }
    }

    private void btWebConfigOpen_Click(object sender, EventArgs e)
    {
      // A false result covers both a missing address and a failed browser start; both lead to the
      // same error message.
      if (this.StartWebConfig() == false)
      {
          ((IMessageService3)APEnvironment.Engine.MessageService).Error(Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties.Resources.WebConfigNoOnlineConnectionSelected,
              "Lanrovel.PLCDesigner3.WebConfigTabPage.btWebConfigOpen_Click");
      }
    }

    private bool StartWebConfig()
    {
      string tcpIpAddress = this.GetTcpIpAddress();

      if (tcpIpAddress == null)
      {
        return (false);       // alles schon im GetTCPIPAdress abgehandelt
      }

      try
      {
        System.Diagnostics.Process.Start("http://" + tcpIpAddress);
        return (true);
      }
      catch
      {
        // no webbrowser started - may be switched off option by user
        return false;
      }
    }

    /// <summary>
    /// Resolves the device's IP address in two stages and returns null whenever a step fails; any
    /// exception, such as a failed interface cast or a hex parse error, is caught and also yields
    /// null.
    /// </summary>
    private string GetTcpIpAddress()
    {
      try
      {
        // Null before the frame is assigned, for example when ObjectModified fires first.
        if (this.editor.ConnectorEditorFrame == null)
        {
          return null;
        }

        IConnector5 myConnector = (IConnector5)this.editor.ConnectorEditorFrame.GetConnector(this.editor.ConnectorId, false);
        IDeviceObject host = myConnector.GetHost();
        if (host == null || host.MetaObject == null)
        {
          return (null);
        }

        // Without an online device for the host there is no gateway to ask, so no address.
        IOnlineDevice9 onlineDevice = (IOnlineDevice9)APEnvironment.OnlineMgr.GetOnlineDevice(host.MetaObject.ObjectGuid);
        if (onlineDevice == null)
        {
          return null;
        }

        Guid gatewayGuid = onlineDevice.GetGatewayInUse();
        IGateway gateway = APEnvironment.OnlineMgr.GetGateway(gatewayGuid);
        if (gateway == null)
        {
          return null;
        }

        // Null when the device has no address in use; the TCP/IP fallback below is then skipped.
        string deviceAdressInUse = onlineDevice.GetDeviceAddressInUse()?.ToString();

        // Stage one: find the cached target whose address text equals the address in use and take
        // its block driver address.
        foreach (ITargetDescription target in gateway.GetCachedDevices())
        {
          if (target.Address.ToString() == deviceAdressInUse)
          {
            string blockDriverAddress = ((ITargetDescription3)target).BlockDriverAddress;
            // A missing block driver address ends the search and falls through to the gateway
            // fallback instead of trying further targets.
            if (blockDriverAddress == null)
            {
              break;
            }

            // BlockDriverAddress can be ip:language (for PLC-Logic, Measure or Safety)
            // Only take IP address, not Language
            int indexOfColon = blockDriverAddress.IndexOf(':');
            if (indexOfColon > 0)
            {
              blockDriverAddress = blockDriverAddress.Substring(0, indexOfColon);
            }

            IPAddress ip;
            // Text that is not an IP address also ends the search and falls through to the gateway
            // fallback.
            if (!(IPAddress.TryParse(blockDriverAddress, out ip)))
            {
              break;
            }
            // The trimmed text is returned, not ip.ToString(), so the address keeps the form it
            // has in the target description.
            return (blockDriverAddress);
          }
        }

        // Hier kommen wir nur rein, wenn es das angegebene 0-Device hinter einem Gateway nicht gibt, sondern es um die Gateway - IP geht !!!
        if (gateway != null && gateway.DriverName == "TCP/IP" && deviceAdressInUse != null)
        {
          IGatewayParams parameters = gateway.DriverParameters;

          // wir machen die IP - Identifikation iiber die vorhandenen Faehigkeiten mit Engine - Schnittstelle
          foreach (long id in gateway.DriverParameters.Ids)
          {
            // Only the first string parameter whose first dot is after its first character is
            // used; later parameters are not examined.
            if (parameters[id] is string && parameters[id].ToString().IndexOf('.') > 0)
            {
              string ipAdress = parameters[id].ToString();
              // das gateway ist unbekannt, daher suchen wir das letzte '.' und danach muessen uns 1,2 oder 3 zeichen bleiben, 
              // die wir aus dem 16-bit-wert als letzten teil extrahieren und benutzen können
              uint deviceToUse = UInt32.Parse(deviceAdressInUse, System.Globalization.NumberStyles.HexNumber);
              deviceToUse &= 0xFF;      // letztes byte ist die ip - das steht an der stelle 1-3 an der letzten position
              int lastPoint = ipAdress.LastIndexOf('.');
              if (lastPoint < 0)
              {
                return (null);
              }
              return (string.Format("{0}.{1}", ipAdress.Substring(0, lastPoint), deviceToUse.ToString()));
            }
          }
        }
      }
      catch
      {
        return (null);
      }
      // Reached when no target matched, the gateway is not TCP/IP, or no dotted string parameter
      // exists.
      return (null);
    }

    private void SetTcpIpText()
    {
      string IPAddress = this.GetTcpIpAddress();
      if (IPAddress != null)
      {
        this.lbTcpIp.Text = IPAddress;
      }
      else
      {
        // A null lookup shows a resource text, so the label never keeps an outdated address.
        this.lbTcpIp.Text = Resources.WebConfigNoCorrectTCPIPAddress;
      }
    }

    #endregion

    #region IEditorPageAppearance2 Members

    /// <summary>
    /// Tells the editor host that this page also takes part in online mode.
    /// </summary>
    public bool HasOnlineMode
    {
      get
      {
        return (true);
      }
    }

    #endregion

    #region IEditorPageAppearance Members

    public string PageIdentifier
    {
      get
      {
        return "LanrovelCallWebConfig";
      }
    }

    #endregion
  }
}

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.WebConfigPage
{
    #region WebConfigTabPageFactory

    /// <summary>
    /// factory creating instances of IConnectorEditorFactory
    /// </summary>
    [TypeGuid("{13E3501B-9C1C-4e35-BC37-F59FF4D017F6}")]
    class WebConfigTabPageFactory : IConnectorEditorFactory
    {
        /// <summary>
        /// Each call builds a new connector editor, which creates its own WebConfigTabPage.
        /// </summary>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new WebConfigTabPageConnectorEditor(deviceObject, connector, paramFilter);
        }


        /// <summary>
        /// Returns 100 for a connector of module type 0x100 on either of the two listed device
        /// types, otherwise -1.
        /// </summary>
        public int GetMatch(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {

            int m = -1;

            if ( (deviceObject.DeviceIdentification.Type == 4096)
              || (deviceObject.DeviceIdentification.Type == 4102) )
            {

                if (connector.ModuleType == 0x100)
                {
                    m = 100;

                    // Only the first custom item named WebConfig is parsed; the break after the
                    // reader loop stops the search there.
                    foreach (ICustomItem item in deviceObject.CustomItems)
                    {

                        if (item.Name != "WebConfig")
                            continue;
                        
                        System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(item.Data));
                        // Stops the reader from resolving external resources referenced by the
                        // item data.
                        reader.XmlResolver = null;
                        Boolean isWebConfig = false;

                        // The loop ends once the WebConfig end element has been seen, or at the
                        // end of the data.
                        while (reader.Read() && isWebConfig == false)
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    {
                                        if (reader.Name == "WebConfig")
                                        {
                                            // Only the exact text "false" disables the page; a
                                            // missing attribute or any other value keeps 100.
                                            if (reader.GetAttribute("Available") == "false")
                                            {
                                                m = -1;
                                            }
                                        }

                                        break;
                                    }
                                case System.Xml.XmlNodeType.EndElement:
                                    {
                                        if (reader.Name == "WebConfig")
                                        {
                                            isWebConfig = true;

                                        }
                                        break;
                                    }
                            }


                        }

                        reader.Close();

                        break;
                    }

                }


            }


            return m;
        }
    }

    #endregion


    #region WebConfigTabPageConnectorEditor
    /// <summary>
    /// Minimal connector editor that hosts only WebConfigTabPage and keeps the frame, connector id
    /// and parameter filter for it.
    /// </summary>
    public class WebConfigTabPageConnectorEditor : IConnectorEditor
    {
        IConnectorEditorFrame _edFrame;
        int _iConnId;
        HideParameterDelegate _paramFilter;
        IEditorPage[] _pages;


        public WebConfigTabPageConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;


            // The page at index 0 must stay a WebConfigTabPage, because the frame setter casts it
            // back to that type.
            _pages = new IEditorPage[]
			{ 
				new WebConfigTabPage(this, connector)
				
			};
        }

        #region IConnectorEditor Members

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _edFrame; }
            set
            {
                _edFrame = value;
                // Assigning a non-null frame triggers the page's first address lookup; assigning
                // null only clears the field.
                if (_edFrame != null)
                    ((WebConfigTabPage)_pages[0]).ConnectorEditorFrameAssigned();
            }
        }

        /// <summary>
        /// The page reads this value on every lookup, including the one the frame setter triggers,
        /// so its value at that moment decides which connector is queried.
        /// </summary>
        public int ConnectorId
        {
            get { return _iConnId; }
            set { _iConnId = value; }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return _paramFilter;
        }

        public bool HideGenericEditor
        {
            get { return false; }
        }

        public IEditorPage[] Pages
        {
            get { return _pages; }
        }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }

        #endregion

      

    }
    #endregion


}
