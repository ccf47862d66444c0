/*
 * Holds persisted settings for a direct PLC connection and for one routed through a gateway.
 * SettingsArti owns a SettingsArtiTcpIp object plus a driver type, and SettingsGateway combines a
 * SettingsGatewayCommon, built with the V2 default port, with its own SettingsArti. Every nested
 * object is created along with its field and exposed twice, as the concrete type inside the
 * assembly and as an interface outside, both returning the same instance. Enum values are
 * persisted as ints through private casting properties.
 */
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
   /// <summary>
   /// Settings for a direct PLC connection (usually with a plc handler build with udp support)
   /// </summary>
   [TypeGuid("{D7732F15-AFF4-4218-BBF1-4045B92E0652}")]
   [StorageVersion("3.5.10.0")]
   public class SettingsArti : GenericObject2, ISettingsArti
   {
      /// <summary>
      /// Neither accessor has a setter, so callers change the TcpIp values in place rather than
      /// replacing the object.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("TcpIp"), 
      StorageVersion("3.5.10.0")]
      private SettingsArtiTcpIp _tcpip = new SettingsArtiTcpIp();

      internal SettingsArtiTcpIp TcpIp
      {
         get { return _tcpip; }
      }

      public ISettingsArtiTcpIp TcpIpSettings
      {
         get { return _tcpip; }
      }

      private ArtiDriveType _driverType;

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("DriverType"), 
      StorageVersion("3.5.15.0"), StorageDefaultValue(0)]
      private int DriverTypeForSerialization
      {
         get { return (int)_driverType; }
         set { _driverType = (ArtiDriveType)value; }
      }

      public ArtiDriveType DriverType
      {
         get { return _driverType; }
         set { _driverType = value; }
      }
   }

   /// <summary>
   /// Settings of the device to connect
   /// </summary>
   [TypeGuid("{7A01F982-46A5-48CE-B272-04FCB2DD21C7}")]
   [StorageVersion("3.5.10.0")]
   public class SettingsArtiTcpIp : GenericObject2, ISettingsArtiTcpIp
   {
      /// <summary>
      /// Address defaults to "localhost" and the port to 1200. Both are plain fields, and their
      /// setters do no validation.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("Address"), 
      StorageVersion("3.5.10.0")]
      private string _address = "localhost";
      /// <summary>
      /// IP Address of the OPC-Server (computer name, ip address or "localhost")
      /// </summary>
      public string Address
      {
         get { return _address; }
         set { _address = value; }
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("Port"), 
      StorageVersion("3.5.10.0")]
      private ushort _port = 1200;

      /// <summary>
      /// TCP/IP Port of the OPC-Server 
      /// </summary>
      public ushort Port
      {
         get { return _port; }
         set { _port = value; }
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("AdditionalValue"), 
      StorageVersion("3.5.10.0")]
      private uint _addValue = 0;

      public uint AdditionalValue
      {
         get { return _addValue; }
         set { _addValue = value; }
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("PritatroByteOrder"), 
      StorageVersion("3.5.10.0")]
      private bool _pritatro = false;

      /// <summary>
      /// Pritatro/Intel byte order defines how data are received from Arti-Drivers
      /// </summary>
      public bool PritatroByteorder
      {
         get { return _pritatro; }
         set { _pritatro = value; }
      }
   }

   [TypeGuid("{F9B08D80-CD38-44C6-89DA-51F8DAE25059}")]
   [StorageVersion("3.5.10.0")]
   public class SettingsGateway : GenericObject2, ISettingsGateway
   {
      /// <summary>
      /// Passes V2_DefaultPort (1210) explicitly. The parameterless SettingsGatewayCommon
      /// constructor would leave the port at V3_DefaultPort (1217), which is the value
      /// SettingsGateway3 uses instead.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("Gateway"), 
      StorageVersion("3.5.10.0")]
      private SettingsGatewayCommon _gateway = new SettingsGatewayCommon(SettingsGatewayCommon.V2_DefaultPort);

      internal SettingsGatewayCommon Gateway
      {
         get { return _gateway; }
      }

      public ISettingsGatewayCommon GatewaySettings
      {
         get { return _gateway; }
      }

      /// <summary>
      /// This SettingsArti is its own instance, so the PLC address behind the gateway is kept apart
      /// from direct-connection settings held in any other SettingsArti.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("CommSettings"), 
      StorageVersion("3.5.10.0")]
      private SettingsArti _commSettings = new SettingsArti();

      internal SettingsArti CommSettings
      {
         get { return _commSettings; }
      }

      public ISettingsArti PlcSettings
      {
         get { return _commSettings; }
      }
   }
}
