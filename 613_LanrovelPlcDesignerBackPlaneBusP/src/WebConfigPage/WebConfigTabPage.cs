using System;
using System.Windows.Forms;
using System.Net;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties;
using _3S.ElreVia;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.WebConfigPage
{
  public partial class WebConfigTabPage : UserControl, _3S.ElreVia.DeviceEditor.IEditorPage, _3S.ElreVia.DeviceEditor.IEditorPageAppearance2, _3S.ElreVia.DeviceEditor.IEditorPageAppearance
  {
    private IConnectorEditor editor;
    private Guid plcObjectGuid;

    #region Constructors
    public WebConfigTabPage(IConnectorEditor editor, IConnector connector)
      : base()
    {
      InitializeComponent();
      this.editor = editor;
      // Only modifications of this device object refresh the address label; the GUID is fixed when
      // the page is built.
      this.plcObjectGuid = connector.GetDeviceObject().MetaObject.ObjectGuid;

      this.HandleDestroyed += new EventHandler(this.WebConfigTabPage_HandleDestroyed);
      // The object manager is application-wide, so this subscription keeps the page reachable
      // until the HandleDestroyed handler removes it.
      APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(this.ObjectMgr_ObjectModified);
    }

    #endregion

    #region Publics
    /// <summary>
    /// Called when the connector editor frame is ready for access
    /// </summary>
    public void ConnectorEditorFrameAssigned()
    {
      // Until the frame is assigned, GetTcpIpAddress returns null, so the label gets its first
      // real address here.
      this.SetTcpIpText();
    }

    #endregion


    private void WebConfigTabPage_HandleDestroyed(object sender, EventArgs e)
    {
      // A new delegate for the same target and method compares equal, so this removes the handler
      // added in the constructor.
      APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(this.ObjectMgr_ObjectModified);
    }

    private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
    {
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
      // False covers both "no address found" and "browser did not start"; both show the same
      // message.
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
        // A URL passed to Process.Start is opened by the shell in the default browser; any
        // exception there is reported as false.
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
    /// Returns the controller's IP address as text, or null. It first looks for the device in use
    /// among the gateway's cached devices and takes that device's block driver address. Otherwise,
    /// for a TCP/IP gateway, it builds the address from a gateway parameter. Any exception,
    /// including a failed cast to the extended interfaces, gives null.
    /// </summary>
    private string GetTcpIpAddress()
    {
      try
      {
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

        // Null when no device address is in use; the TCP/IP fallback below is then skipped.
        string deviceAdressInUse = onlineDevice.GetDeviceAddressInUse()?.ToString();

        foreach (ITargetDescription target in gateway.GetCachedDevices())
        {
          if (target.Address.ToString() == deviceAdressInUse)
          {
            string blockDriverAddress = ((ITargetDescription3)target).BlockDriverAddress;
            if (blockDriverAddress == null)
            {
              // Break only ends the search; the TCP/IP fallback below is still tried.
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
            if (!(IPAddress.TryParse(blockDriverAddress, out ip)))
            {
              break;
            }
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
            // The first string parameter with a '.' after its first character is taken as the
            // gateway's IP.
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
        this.lbTcpIp.Text = Resources.WebConfigNoCorrectTCPIPAddress;
      }
    }

    #endregion

    #region IEditorPageAppearance2 Members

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
