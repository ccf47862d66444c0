// Contracts of the symbolic data sources provider that its settings classes implement and its callers name,
// declared by no part; written from the implementing classes, members as they offer them.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
   /// <summary>The link to the controller: direct or through a gateway, to a V2 or a V3 runtime (stored as int).</summary>
   public enum PlcHandlerItfType
   {
      V2,
      V2_Gateway,
      V3,
      V3_Gateway
   }

   /// <summary>Where the data source takes its variables from (stored as int).</summary>
   public enum VariableInformationType
   {
      /// <summary>From the controller, by communication.</summary>
      None,
      /// <summary>From a symbol configuration of the project.</summary>
      Project,
      /// <summary>From a symbol configuration file generated elsewhere.</summary>
      ExternallyGenerated
   }

   /// <summary>The V2 TCP/IP driver (stored as int; the driver list shows them in this order).</summary>
   public enum ArtiDriveType
   {
      TcpIp,
      TcpIpLevel2,
      TcpIpRouteLevel2
   }

   /// <summary>How a V3 address is given; the automatic kinds came after IPv6 (older versions know them not).</summary>
   public enum Arti3AddressType
   {
      IPv6,
      AutoEmpty,
      AutoIPv4,
      AutoLink
   }

   /// <summary>Where the driver's ini content comes from (stored as int).</summary>
   public enum ExtendedSettingsType
   {
      /// <summary>Made from the settings.</summary>
      InifromSettings,
      /// <summary>Edited by the user as ini content.</summary>
      EditLocalInifile
   }

   [ReleasedInterface]
   public interface ISettingsArtiTcpIp : IGenericObject
   {
      string Address { get; set; }

      ushort Port { get; set; }

      uint AdditionalValue { get; set; }

      bool PritatroByteorder { get; set; }
   }

   [ReleasedInterface]
   public interface ISettingsArti : IGenericObject
   {
      ISettingsArtiTcpIp TcpIpSettings { get; }

      ArtiDriveType DriverType { get; set; }
   }

   [ReleasedInterface]
   public interface ISettingsArti3 : IGenericObject
   {
      string Address { get; set; }

      Arti3AddressType AddressType { get; set; }
   }

   [ReleasedInterface]
   public interface ISettingsGatewayCommon : IGenericObject
   {
      string Address { get; set; }

      ushort Port { get; set; }
   }

   [ReleasedInterface]
   public interface ISettingsGateway : IGenericObject
   {
      ISettingsGatewayCommon GatewaySettings { get; }

      ISettingsArti PlcSettings { get; }
   }

   [ReleasedInterface]
   public interface ISettingsGateway3 : IGenericObject
   {
      ISettingsGatewayCommon GatewaySettings { get; }

      ISettingsArti3 PlcSettings { get; }
   }

   [ReleasedInterface]
   public interface IExtendedSettings : IGenericObject
   {
      ExtendedSettingsType Type { get; set; }

      string Settings { get; set; }
   }

   /// <summary>The settings of a symbolic data source as other plug-ins read and set them.</summary>
   [ReleasedInterface]
   public interface ISymbolicProviderSettings
   {
      PlcHandlerItfType PlcHandlerConnectionType { get; set; }

      VariableInformationType VariableInformationType { get; set; }

      Guid GuidSymbolConfig { get; set; }

      string SymbolConfigFile { get; set; }

      ISettingsArti SettingsArti { get; }

      ISettingsGateway SettingsGateway { get; }

      ISettingsArti3 SettingsArti3 { get; }

      ISettingsGateway3 SettingsGateway3 { get; }

      IExtendedSettings ExtendedSettings { get; }

      IProviderCredentialsUserPassword Credentials { get; }
   }
}
