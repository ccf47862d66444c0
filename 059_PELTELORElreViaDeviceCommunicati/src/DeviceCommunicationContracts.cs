// The device-communication editor's own contracts that its files use and no part declares, written from their
// callers: the communication page and gateway editor contracts, the customization plug-ins it looks for, the
// backup-and-restore contracts, the imported logger entries, and the scan information it stores on a device.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
   /// <summary>Which communication page the device editor shows.</summary>
   public enum AvailableComPageModez
   {
      Classic,
      Standard,
      Custom
   }

   /// <summary>The arguments of a veto before the active path changes: a handler cancels with the reason.</summary>
   public class CancelEventArgsEx : EventArgs
   {
      /// <summary>Why the change is refused; null while it may go ahead.</summary>
      public Exception Exception { get; private set; }

      public void Cancel(Exception reason)
      {
         Exception = reason;
      }
   }

   [ReleasedDelegate]
   public delegate void ActivePathChangedEventHandler(object sender, EventArgs e);

   [ReleasedDelegate]
   public delegate void BeforeActivePathChangedEventHandler(object sender, CancelEventArgsEx e);

   /// <summary>A communication page of the device editor.</summary>
   [ReleasedInterface]
   public interface IDeviceCommunicationEditor
   {
   }

   [ReleasedInterface]
   public interface IDeviceCommunicationEditor2 : IDeviceCommunicationEditor
   {
   }

   /// <summary>The licensed software metrics page of a device editor, which a licence plug-in gives.</summary>
   [ReleasedInterface]
   public interface ILicensedSoftwareMetrics2
   {
      /// <summary>Shows the metrics of the device's project part; the communication page tells of the device.</summary>
      void Initialize(int nProjectHandle, Guid deviceGuid, IDeviceCommunicationEditor comPage);
   }

   /// <summary>Resolves device addresses through a gateway, for the online manager.</summary>
   [ReleasedInterface]
   public interface IDeviceAddressHandler2
   {
      /// <summary>The address of the device answering under the IP address and port behind the gateway; null where none does.</summary>
      IDeviceAddress GetDeviceAddressForIPAddress(System.Net.IPAddress ip, ushort usPort, IGateway gateway);

      /// <summary>The address of the device of the node name behind the gateway; null where none answers.</summary>
      IDeviceAddress GetDeviceAddressForName(string stDeviceName, IGateway gateway);

      /// <summary>The description of the device at the address, where it answers within the seconds given.</summary>
      ITargetDescription PingDeviceAddress(IDeviceAddress address, IGateway2 gateway, int nTimeoutSeconds);
   }

   /// <summary>A plug-in that chooses the gateways the network model starts with.</summary>
   [ReleasedInterface]
   public interface ICustomGatewaySelector
   {
      /// <summary>The gateways the network model starts with, or null for all of them.</summary>
      IGateway[] GetCustomGateways(IGateway[] gateways, long lTargetId, long lTargetType);

      /// <summary>The driver of a gateway that the communication page adds, and its name.</summary>
      IGatewayDriver GetCustomGatewayDriver(IGatewayDriver[] gatewayDrivers, ref string stGatewayName);
   }

   /// <summary>A plug-in that gives the images of the communication page.</summary>
   [ReleasedInterface]
   public interface ICustomImageProvider
   {
      /// <summary>The image or icon of the kind for the device, or null for the page's own.</summary>
      object GetCustomImageOrIcon(CustomImageType imageType, IDeviceIdentification deviceIdentification);
   }

   /// <summary>The images of the standard communication page that a plug-in may replace.</summary>
   public enum CustomImageType
   {
      SimpleComPagePlcImage,
      SimpleComPageLaptopImage,
      SimpleComPageGatewayImage
   }

   /// <summary>A plug-in that filters the device identifications a scan shows.</summary>
   [ReleasedInterface]
   public interface ICustomDeviceIdentificationFilter
   {
      bool IsFilterPassed(IDeviceIdentification deviceIdentToMatch, IDeviceIdentification deviceIdent, bool bIsSettingActivePath, out string stReason);
   }

   /// <summary>A plug-in that activates a scanned device's identification.</summary>
   [ReleasedInterface]
   public interface ICustomDeviceIdentificationActivator
   {
      bool IsMatch(IDeviceIdentification deviceIdentToMatch, IDeviceIdentification deviceIdent, bool bIsSettingActivePath, ref string stError);
   }

   /// <summary>A plug-in that replaces the communication page with its own.</summary>
   [ReleasedInterface]
   public interface IComPageCustomizer
   {
      /// <summary>The name of the plug-in's page; empty where it offers none.</summary>
      string ComPageName { get; }

      AvailableComPageModez DefaultMode { get; }
   }

   /// <summary>
   /// What a backup holds on a device or in a backup file. The device reports its capabilities as 1 (application files), 2 (firmware) or 3 (both); the simple mode
   /// backs up all files under the device's PlcLogic folder. The two names of each value are those of the page and
   /// of the service.
   /// </summary>
   [Flags]
   public enum BackupAndRestoreMode
   {
      Disabled = 0,
      NotSupported = Disabled,
      AppFiles = 0x1,
      Application = AppFiles,
      Firmware = 0x2,
      FirmwareAndApps = AppFiles | Firmware,
      Simple = 0x4,
      SimpleModeAllFiles = Simple
   }

   /// <summary>The flags of one file of a backup, as the device lists them.</summary>
   [Flags]
   public enum BackupAndRestoreFlags : uint
   {
      Mandatory = 0x1,
      AfterReset = 0x2,
      Protected = 0x4,
      Locked = 0x8,
      Relevant = 0x10,
      Delete = 0x20
   }

   /// <summary>One file of a backup.</summary>
   [ReleasedInterface]
   public interface IBackupFileEntry
   {
      string Component { get; set; }

      string Path { get; set; }

      long FileSize { get; set; }

      BackupAndRestoreFlags Flags { get; set; }
   }

   /// <summary>A backup: its mode, the device it came from, its files and the user's comment.</summary>
   [ReleasedInterface]
   public interface IBackupAndRestoreInformation
   {
      BackupAndRestoreMode Mode { get; set; }

      IDeviceIdentification DeviceIdentification { get; set; }

      IList<IBackupFileEntry> FileEntries { get; }

      string Comment { get; set; }

      string FileName { get; set; }

      void SetFileEntries(IList<IBackupFileEntry> fileEntries);
   }

   /// <summary>Backs up a device's files and restores them.</summary>
   [ReleasedInterface]
   public interface IBackupAndRestoreService
   {
      /// <summary>The page of the service, where it runs with one.</summary>
      Control Control { get; }

      void Invoke(IOnlineDevice11 online, bool bRunNoUI);

      void Shutdown();
   }

   /// <summary>A backup or restore that cannot go on; the message says why.</summary>
   [Serializable]
   public class BackupAndRestoreException : Exception
   {
      public BackupAndRestoreException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>
   /// The images of the network view's image list (the order of the communication page's image list): devices that
   /// match the device object or not, over the gateway's own block driver, over TCP or over a DNS name.
   /// </summary>
   internal enum ImageListIndex
   {
      DeviceOnline = 0,
      DeviceFiltered = 1,
      Dummy = 1,
      DeviceOnlineTCP = 6,
      DeviceFilteredTCP = 7,
      DeviceOnlineTCPRouted = 8,
      DeviceFilteredTCPRouted = 9
   }

   /// <summary>The tool images of the logger and file pages, from the part's resources.</summary>
   internal static class Icons
   {
      internal static readonly Image MOVE_TOP = Properties.Resources.IcoMoveTop.ToBitmap();
      internal static readonly Image MOVE_TOP_REFRESH = Properties.Resources.IcoMoveTopRefresh.ToBitmap();
      internal static readonly Image MOVE_UP = Properties.Resources.IcoMoveUp.ToBitmap();
      internal static readonly Image MOVE_DOWN = Properties.Resources.IcoMoveDown.ToBitmap();
      internal static readonly Image MOVE_BOTTOM = Properties.Resources.IcoMoveBottom.ToBitmap();
      internal static readonly Image WARNING = Properties.Resources.Warning.ToBitmap();
      internal static readonly Image ERROR = Properties.Resources.Error.ToBitmap();
      internal static readonly Image EXECPTION = Properties.Resources.Exception.ToBitmap();
      internal static readonly Image INFORMATION = Properties.Resources.Info.ToBitmap();
      internal static readonly Image DEBUG = Properties.Resources.Debug.ToBitmap();
      internal static readonly Image GOTO_NEXT = Properties.Resources.IcoGotoNext.ToBitmap();
      internal static readonly Image GOTO_PREVIOUS = Properties.Resources.IcoGotoPrevious.ToBitmap();
      internal static readonly Image EXPORTXML = Properties.Resources.ExportXml.ToBitmap();
      internal static readonly Image IMPORTXML = Properties.Resources.ImportXml.ToBitmap();
      internal static readonly Image FOLDER = Properties.Resources.FolderSmall.ToBitmap();
      internal static readonly Image DELETE = Properties.Resources.DelItemSmall.ToBitmap();
      internal static readonly Icon LOGICALDRIVE = Properties.Resources.HardDrive;
      internal static readonly Image CHECKED = CheckBoxImage(ButtonState.Checked);
      internal static readonly Image UNCHECKED = CheckBoxImage(ButtonState.Normal);

      private static Image CheckBoxImage(ButtonState state)
      {
         Bitmap image = new Bitmap(16, 16);
         using (Graphics g = Graphics.FromImage(image))
         {
            ControlPaint.DrawCheckBox(g, 1, 1, 14, 14, state | ButtonState.Flat);
         }
         return image;
      }
   }

   /// <summary>
   /// The scan information of a device found on the network, stored with the device object (IScanInformation),
   /// and whether the device is to be reached over an encrypted channel.
   /// </summary>
   internal class LocalScanInfo : PELTELOR.ElreVia.DeviceObject.IScanInformation
   {
      internal LocalScanInfo()
      {
      }

      internal LocalScanInfo(string stDeviceName, string stIPAddressAndPort, string stTargetID, string stTargetName,
         string stTargetType, string stTargetVendor, string stTargetVersion)
      {
         DeviceName = stDeviceName;
         IPAddressAndPort = stIPAddressAndPort;
         TargetID = stTargetID;
         TargetName = stTargetName;
         TargetType = stTargetType;
         TargetVendor = stTargetVendor;
         TargetVersion = stTargetVersion;
      }

      public string DeviceName { get; set; } = string.Empty;

      public string IPAddressAndPort { get; set; } = string.Empty;

      public string TargetID { get; set; } = string.Empty;

      public string TargetName { get; set; } = string.Empty;

      public string TargetType { get; set; } = string.Empty;

      public string TargetVendor { get; set; } = string.Empty;

      public string TargetVersion { get; set; } = string.Empty;

      public bool TryEncryptedCommunication { get; set; }
   }

   /// <summary>The columns of the logger database's entries table, in the order the table is created.</summary>
   internal enum DatabaseColumns
   {
      LogIndex,
      EntryHandle,
      Info,
      TimeTick,
      TimeStamp,
      TimeFormat,
      Component,
      ErrorID,
      InfoID,
      Severity,
      Logger
   }

   /// <summary>A bus cycle task the PLC options page offers: the task object and its name.</summary>
   internal class BusTaskItem
   {
      internal BusTaskItem(Guid objectGuid, string stName)
      {
         ObjectGuid = objectGuid;
         _stName = stName;
      }

      private readonly string _stName;

      internal Guid ObjectGuid { get; }

      public override string ToString() => _stName;
   }

   /// <summary>An application the PLC options page offers for the I/O update: the application and its name.</summary>
   internal class IoApplicationItem
   {
      internal IoApplicationItem(Guid applicationGuid, string stName)
      {
         ApplicationGuid = applicationGuid;
         _stName = stName;
      }

      private readonly string _stName;

      internal Guid ApplicationGuid { get; }

      public override string ToString() => _stName;
   }

   /// <summary>The application of a device that is logged in (the PLC options page's online state); empty while none is.</summary>
   internal class ApplicationOnlineState
   {
      internal Guid OnlineApplication { get; set; }
   }

   /// <summary>One logger entry imported from an exported logger file.</summary>
   public interface IImportedLoggerEntries
   {
      string Component { get; }

      string Info { get; }

      string TimeStamp { get; }

      LogSeverity Severity { get; }
   }
}

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
   /// <summary>The physical line of a serial port driver, as the gateway's configuration stores it.</summary>
   internal enum PhysicalMode
   {
      BLK_DRV_PHYSICAL_MODE_RS232,
      BLK_DRV_PHYSICAL_MODE_RS485
   }
}

// Namespaces of the part that its files open with using lines, with no type of them used.
namespace PELTELOR.ElreVia.DeviceCommunicationEditor.Resources
{
   /// <summary>The namespace of the part's embedded images.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.IpAddress
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.TargetSupportHelper
{
   public static class NamespaceDoc { }
}
