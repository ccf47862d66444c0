using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
   /// <summary>
   /// Settings for connection to a PLC connection
   /// </summary>
   [TypeGuid("{5691CF1B-69AF-47C3-9F78-A845E15CA149}")]
   [StorageVersion("3.5.10.0")]
   public class SettingsGatewayCommon : GenericObject2, ISettingsGatewayCommon
   {
      /// <summary>
      /// The V3 and V2 gateway owners pass these values so each one gets its own default port.
      /// </summary>
      internal static ushort V3_DefaultPort = 1217;
      internal static ushort V2_DefaultPort = 1210;

      /// <summary>
      /// Defaults to the local machine.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset), DefaultSerializationAttribute("Address"), StorageVersion("3.5.10.0")]
      private string _address = "localhost";

      /// <summary>
      /// IP Address of the gateway server (computer name, ip address or "localhost")
      /// </summary>
      public string Address
      {
         get { return _address; }
         set { _address = value; }
      }

      /// <summary>
      /// The field defaults to the V3 port, which is what the parameterless constructor keeps.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset), DefaultSerializationAttribute("Port"), StorageVersion("3.5.10.0")]
      private ushort _port = V3_DefaultPort;

      /// <summary>
      /// TCP/IP Port of the gateway server
      /// </summary>
      public ushort Port
      {
         get { return _port; }
         set { _port = value; }
      }

      /// <summary>
      /// maintained serialization due to problem with default
      /// </summary>
      public SettingsGatewayCommon()
      { }

      /// <summary>
      /// Used by the owning gateway settings to pick the V2 or V3 default port.
      /// </summary>
      internal SettingsGatewayCommon(ushort defaultPort)
      {
         _port = defaultPort;
      }
   }

   /// <summary>
   /// settings gateway connection to the PLC using the Arti3-Protocoll
   /// </summary>
   [TypeGuid("{5E76DD60-0A91-4C7D-AE96-F4A3CD3A4A1A}")]
   [StorageVersion("3.5.10.0")]
   public class SettingsGateway3 : GenericObject2, ISettingsGateway3
   {
      /// <summary>
      /// Starts with the V3 default port, 1217.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("Gateway"), 
      StorageVersion("3.5.10.0")]
      private SettingsGatewayCommon _gateway = new SettingsGatewayCommon(SettingsGatewayCommon.V3_DefaultPort);

      internal SettingsGatewayCommon Gateway
      {
         get { return _gateway; }
      }

      public ISettingsGatewayCommon GatewaySettings
      {
         get { return _gateway; }
      }

      /// <summary>
      /// The PLC address behind the gateway uses the same format as a direct V3 link.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("CommSettings"), 
      StorageVersion("3.5.10.0")]
      private SettingsArti3 _commSettings = new SettingsArti3();

      internal SettingsArti3 CommSettings
      {
         get { return _commSettings; }
      }

      public ISettingsArti3 PlcSettings
      {
         get { return _commSettings; }
      }
   }

}
