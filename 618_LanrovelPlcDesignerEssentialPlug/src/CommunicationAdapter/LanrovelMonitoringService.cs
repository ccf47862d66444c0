/*
 * Sends tagged monitoring-service requests to an online PLC device and decodes the replies. Each
 * request method first checks that the device is non-null and connected. For IOnlineDevice10
 * devices it also checks that the shared MonitoringCommunicationLost tracker has not flagged the
 * device, so Init must run before any request. A request is a service in command group 0x0100 with
 * data tags, run through ExecuteWriter. ExecuteWriter moves the call onto the designer form's
 * thread when needed and turns exceptions into a null reply. Replies are read only when their
 * header carries the reply group 0x0180. The FoE methods are two-step exchanges: a start request
 * returns a mailbox value that the matching result request sends back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Essential.Contracts.MonitoringService;

namespace Lanrovel.PlcDesigner.Essential.Plugin.CommunicationAdapter
{
  /// <summary>
  /// Implements the service communication functions for monitoring
  /// </summary>
  internal class LanrovelMonitoringService : ILanrovelMonitoringService
  {      
    // commands for IOCTRL Services
    public uint ErrOk { get; private set; }
    /// <summary>
    /// Status codes compared against the reply's status value. ErrOk keeps its default of 0,
    /// ErrFailed is 1, and ErrPending (10) is treated as "still running" by the FoE result
    /// requests.
    /// </summary>
    public uint ErrFailed { get; private set; } = 1;
    public uint ErrPending { get; private set; } = 10;

    /// <summary>
    /// Null until Init runs, so every guard that checks an IOnlineDevice10 needs Init to have been
    /// called first.
    /// </summary>
    public IMonitoringCommunicationLost MonitoringCommunicationLost { get; private set; }

    /// <summary>
    /// Group sent with every request this class builds.
    /// </summary>
    public long CommandGroupLanrovelMonitor { get { return 0x0100; } }
    /// <summary>
    /// Replies carry the request group with bit 0x80 set, for example 0x0100 | 0x80 = 0x0180. Each
    /// decoder ignores a reply whose header has any other group.
    /// </summary>
    public long CommandGroupLanrovelMonitorReplay { get { return CommandGroupLanrovelMonitor |0x80; } }

    #region Commands        
      /// <summary>
      /// Apart from the FoE commands, the request methods below pass literal command numbers equal
      /// to these constants rather than the constants themselves. Editing a value here changes only
      /// the FoE requests.
      /// </summary>
      private const ushort CommandSrvGetConfigFilesCrc = 14;

      private const ushort CommandSrvGetConfigParsetFileSize = 15;

      private const ushort CommandSrvDeleteParsetFiles = 16;
     
      private const ushort CommandSrvDeleteBootProjectFiles = 20;

      private const ushort CommandSrvStartOnlineChangeParameterset = 21;

      private const ushort CommandSrvIAmLes = 22;

      private const ushort CommandSrvGetLicensePoints = 23;

      private const ushort CommandSrvCommandSaveFieldDeviceParSets = 24;

      private const ushort COMMAND_SRV_GET_CONFIG_FILES_CRC2 = 26;

      private const ushort COMMAND_SRV_CONFIRM_CAM_FILES = 27;

      private const ushort COMMAND_SRV_COMMAND_SOFTPLC_PARAM = 28;

      private const ushort COMMAND_SRV_IS_BOOT_PROJECT = 30;

      private const ushort COMMAND_SRV_GET_DUAL_USE_FLAG = 33;

      private const ushort COMMAND_SRV_FOE_UPLOAD = 37;

      private const ushort COMMAND_SRV_FOE_UPLOAD_RESP = 38;

      private const ushort COMMAND_SRV_FOE_DOWNLOAD = 39;

      private const ushort COMMAND_SRV_FOE_DOWNLOAD_RESP = 40;

      private const ushort COMMAND_SRV_OPCUA_SERVER_RESTART = 41;

    #endregion
        
    #region Tags
      /// <summary>
      /// Some methods write literal tag numbers (10, 1, 12, 13, 14, 0x13) instead of these names,
      /// so renumbering a tag here does not reach those methods.
      /// </summary>
      private const ushort TagCount = 10;

      private const ushort TagValue = 1;

      private const ushort TAG_RESPONSE_CHECKSUM_CONFIG_FILE = 0x0013;

      private const ushort TAG_RESPONSE_CHECKSUM_FIRMWARE_CONFIG_FILE = 0x000e;                

      private const ushort TAG_RESPONSE_CHECKSUM_PARSET_CONFIG_FILE = 0x000d;
        
      private const ushort TAG_SOFTPLC_PARAM_COMMAND = 0x0014;

      private const ushort TAG_STATUS_SAVE_FIELDDEVICE_PARSETS = 0x12;

      private const ushort TagCamFileName = 21;

      private const ushort TagBootProject = 12;

      private const ushort TagConfigFileType = 0x000f;

      private const ushort TAG_RESPONES_VALUE = 1;

      private const ushort TAG_FOE_REQ_HEAD = 0x18;

      private const ushort TAG_FOE_REQ_FILE = 0x19;

      private const ushort TAG_FOE_REQ_PATH = 0x1a;

      private const ushort TAG_FOE_RES_HEAD = 0x1c;

    #endregion

    /// <summary>
    /// Initializes member function and classes.
    /// </summary>
    internal void Init()
    {
      // Creating the tracker also subscribes it to login and logout events, so calling Init twice
      // would leave two trackers subscribed.
      MonitoringCommunicationLost = new MonitoringCommunicationLost();
    }

    



    #region Implementation of ILanrovelMonitoringService
    /// <summary>
    /// Sentinel 0xFFFFFFFF. It marks a CRC that was never filled in and a failed file-size query.
    /// </summary>
    public uint InvalidHandle
    {
      get
      {
        return 0xFFFFFFFF;
      }
    }
    /// <summary>
    /// Matches ExecuteServiceFunc so that Control.Invoke can run it on the form's thread with the
    /// two arguments boxed in an object array.
    /// </summary>
    public delegate IServiceReader ExecuteService(IOnlineDevice onlineDevice, ITaggedServiceWriter taggedServiceWriter);

    public static ExecuteService ExecuteServiceDelegate = ExecuteServiceFunc;

    public IServiceReader ExecuteWriter(IOnlineDevice onlineDevice, ITaggedServiceWriter taggedServiceWriter)
    {
      try
      {
        
        // When called from a worker thread, Invoke blocks until the form's thread has run the
        // service and returns its reader. Any exception, from the device or from Invoke itself,
        // becomes a null reply, which every caller treats as failure.
        if (Helper.PlcDesignerForm.InvokeRequired)
        {
          return Helper.PlcDesignerForm.Invoke(ExecuteServiceDelegate, new object[] { onlineDevice, taggedServiceWriter }) as IServiceReader;
        }
        else
        {
          return ExecuteServiceFunc(onlineDevice, taggedServiceWriter);
        }
        
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Runs the service on the calling thread and returns null if the device call throws.
    /// </summary>
    internal static IServiceReader ExecuteServiceFunc(IOnlineDevice onlineDevice, ITaggedServiceWriter taggedServiceWriter)
    {
      try
      {
        return onlineDevice.ExecuteService(taggedServiceWriter);
      }
      catch (Exception)
      {
        return null;
      }
    }
      

    /// <summary>
    /// A null reader counts as failed. Otherwise the request succeeded only when the decoded status
    /// equals ErrOk (0). A missing or foreign reply decodes to -1, which never equals 0.
    /// </summary>
    public bool IsServiceFailed(IServiceReader responseReader)
    {
      if (responseReader == null)
      {
        return true;
      }

      // Service has failed, if return value is not the value which identifies success.
      if (this.ReadServiceResult(responseReader) == ErrOk)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the first tag-1 value of a reply in the monitoring reply group. It returns -1 when
    /// the reader or header is null, the group differs, or no tag 1 exists, so a device that itself
    /// reports -1 cannot be told apart from these cases.
    /// </summary>
    public int ReadServiceResult(IServiceReader responseReader)
    {
      if (responseReader == null || responseReader.Header == null)
      {
        return -1;
      }

      if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
      {
        foreach (var child in responseReader)
        {
          if (child.TagId == 1)
          {
            return child.ReadInt();
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Command 27 with tag 12 set to 1 for the boot project and 0 otherwise. The result is true
    /// only when the reply's status is 0.
    /// </summary>
    public bool ConfirmNewCamFiles(IOnlineDevice onlineDevice, bool bootProject)
    {
      // The same three-part guard opens every request method: no device, not connected, or flagged
      // as communication lost. In those cases no request is sent.
      if (onlineDevice == null || !onlineDevice.IsConnected
        || (onlineDevice is IOnlineDevice10 && MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return false;
      }

      var taggedServiceWriter = onlineDevice.CreateService(this.CommandGroupLanrovelMonitor, 27); // COMMAND_CONFIRM_CAM_FILES
      taggedServiceWriter.AddDataTag(12, ContentAlignment.Align40).Write(bootProject ? 1 : 0);
      return !this.IsServiceFailed(ExecuteWriter(onlineDevice, taggedServiceWriter));
    }

    public bool DeleteBootProjectFiles(IOnlineDevice onlineDevice)
    {
      if (onlineDevice == null || !onlineDevice.IsConnected
        || (onlineDevice is IOnlineDevice10 && MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return false;
      }

      // Command 20 carries no data tags. The device's status alone decides the result.
      var taggedServiceWriter = onlineDevice.CreateService(this.CommandGroupLanrovelMonitor, 20); // COMMAND_SRV_DELETE_BOOT_PROJECT_FILES
      return !this.IsServiceFailed(ExecuteWriter(onlineDevice, taggedServiceWriter));
    }

    /// <summary>
    /// Both checksums start at 0xFFFFFFFF, so a checksum absent from the reply keeps that value
    /// instead of looking like a real CRC of 0.
    /// </summary>
    internal class ConfigFileCheckSums
    {
      public uint FirmwareConfigFileChecksum { get; set; }

      public uint ParSetConfigFileChecksum { get; set; }

      public ConfigFileCheckSums()
      {
        this.FirmwareConfigFileChecksum = 0xFFFFFFFF;
        this.ParSetConfigFileChecksum = this.FirmwareConfigFileChecksum;
      }
    }

    /// <summary>
    /// Sent as its integer value in tag 12 to select which application's files the device reports
    /// on.
    /// </summary>
    public enum ApplicationType
    {
      Current = 0,
      NoBootProject = 1,
      BootProject = 2,
    }

    /// <summary>
    /// Returns null when the guard fails or no reply arrives. Otherwise it returns an object in
    /// which reply tag 13 fills the parameter-set checksum and tag 14 the firmware checksum; the
    /// later tag wins if either repeats.
    /// </summary>
    public ConfigFileCheckSums GetConfigFilesCrc(IOnlineDevice onlineDevice, ApplicationType appType)
    {
      if ((onlineDevice == null || !onlineDevice.IsConnected) || ((onlineDevice is IOnlineDevice10) && MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return null;
      }

      var taggedServiceWriter = onlineDevice.CreateService(this.CommandGroupLanrovelMonitor, 14); // COMMAND_SRV_GET_CONFIG_FILES_CRC
      taggedServiceWriter.AddDataTag(12, ContentAlignment.Align40).Write((int)appType); // selection what to return

      IServiceReader responseReader;

      try
      {
        responseReader = ExecuteWriter(onlineDevice, taggedServiceWriter);
      }
      catch
      {
        return null;
      }

      if (responseReader == null)
      {
        return null;
      }

      ConfigFileCheckSums configFileCheckSums = new ConfigFileCheckSums();

      // get the crc from all child response containers

      if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
      {
        foreach (var child in responseReader)
        {
          if (child.TagId == 13)
          {
            configFileCheckSums.ParSetConfigFileChecksum = (uint)child.ReadInt();
          }
          else if (child.TagId == 14)
          {
            configFileCheckSums.FirmwareConfigFileChecksum = (uint)child.ReadInt();
          }
        }
      }

      return configFileCheckSums;
    }


    /// <summary>
    /// configFileTypes must not be null, because its Count is read before any check. Tag 10 holds
    /// the count and tag 1 holds every type as consecutive ints in list order. For types [3, 5],
    /// tag 10 holds 2 and tag 1 holds 3 then 5.
    /// </summary>
    public uint[] GetConfigFilesCRC_2(IOnlineDevice onlineDevice, List<int> configFileTypes)
      {
        if (onlineDevice == null || !onlineDevice.IsConnected
          || (onlineDevice is IOnlineDevice10 && MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
        {
          return null;
        }

        var taggedServiceWriter = onlineDevice.CreateService(this.CommandGroupLanrovelMonitor, 26); // COMMAND_SRV_GET_CONFIG_FILES_CRC2
        var child = taggedServiceWriter.AddDataTag(10, ContentAlignment.Align40);
        child.Write(configFileTypes.Count);
        child = taggedServiceWriter.AddDataTag(1, ContentAlignment.Align40);
        foreach (int configFileType in configFileTypes)
        {
          child.Write(configFileType);
        }

        IServiceReader responseReader;

        try
        {
          responseReader = ExecuteWriter(onlineDevice, taggedServiceWriter);
        }
        catch
        {
          return null;
        }

        if (responseReader == null)
        {
          return null;
        }

        // One slot per requested type, prefilled with InvalidHandle, so types the reply does not
        // cover stay at 0xFFFFFFFF.
        uint[] crcArray = new uint[configFileTypes.Count];

        for (int i = 0; i < crcArray.Length; i ++)
        {
          crcArray[i] = this.InvalidHandle;
        }

        // get the crc from all child response containers

        if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
        {
          foreach (var dataTag in responseReader)
          {
            if (dataTag.TagId == 0x0013)
            {
              // Reads Count ints from one 0x13 tag, assigned by position. For the request [3, 5],
              // the first int is the CRC for type 3 and the second the CRC for type 5. A second
              // 0x13 tag would overwrite the whole array.
              for (int i = 0; i < configFileTypes.Count; i++)
              {
                crcArray[i] = (uint)dataTag.ReadInt();
              }
            }
          }
        }

        return crcArray;
      }


    /// <summary>
    /// Sends the boot-project flag in tag 12 and the file type in tag 15. The size is the reply's
    /// status value itself.
    /// </summary>
    public uint GetConfigFileSize(IOnlineDevice onlineDevice, int configFileTypeOnTarget, bool bootProject)
    { 
      if (onlineDevice == null || !onlineDevice.IsConnected
        || (onlineDevice is IOnlineDevice10 && MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return this.InvalidHandle;
      }

      var taggedServiceWriter = onlineDevice.CreateService(this.CommandGroupLanrovelMonitor, 15);// CommandSrvGetConfigParsetFileSize
      taggedServiceWriter.AddDataTag(TagBootProject, ContentAlignment.Align40).Write(bootProject ? 1 : 0);
      taggedServiceWriter.AddDataTag(TagConfigFileType, ContentAlignment.Align40).Write(configFileTypeOnTarget);

      IServiceReader responseReader;

      try
      {
        responseReader = ExecuteWriter(onlineDevice, taggedServiceWriter);
      }
      catch
      {
        return this.InvalidHandle;
      }

      // The int-to-uint cast maps every failure path of ReadServiceResult (-1) to 0xFFFFFFFF,
      // which equals InvalidHandle. Callers can therefore compare every failure against one value.
      return (uint)ReadServiceResult(responseReader);
    }


    /// <summary>
    /// Returns the device's count from the reply status, or -1 on guard failure, exception or an
    /// undecodable reply.
    /// </summary>
    public int GetCountsOfLicensePoints(IOnlineDevice onlineDevice)
    {
      if (onlineDevice == null || !onlineDevice.IsConnected
        || (onlineDevice is IOnlineDevice10 && MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return -1;
      }
      var taggedServiceWriter = onlineDevice.CreateService(this.CommandGroupLanrovelMonitor, 23);

      IServiceReader responseReader;
      try
      {
        responseReader = ExecuteWriter(onlineDevice, taggedServiceWriter);
      }
      catch
      {
        return -1;
      }

      return this.ReadServiceResult(responseReader);
    }

    /// <summary>
    /// Checks if current application is boot project
    /// </summary>
    /// <returns>-1 error 
    /// 0 false 
    /// 1 true </returns>
    public int IsBootProject(IOnlineDevice onlineDevice)
    {
      if (onlineDevice == null || !onlineDevice.IsConnected
        || (onlineDevice is IOnlineDevice10 && MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return -1;
      }

      // Command 30 carries no data. The 0 or 1 answer comes back as the status value.
      var taggedServiceWriter = onlineDevice.CreateService(this.CommandGroupLanrovelMonitor, 30);

      IServiceReader responseReader;

      try
      {
        responseReader = ExecuteWriter(onlineDevice, taggedServiceWriter);
      }
      catch
      {
        return -1;
      }

      return this.ReadServiceResult(responseReader);
    }


    /// <summary>
    /// True only when the status is exactly 1. Errors and unreadable replies return false, the same
    /// as a device that is not dual-use.
    /// </summary>
    public bool IsDualUseDevice(IOnlineDevice onlineDevice)
    {
      if (onlineDevice == null || !onlineDevice.IsConnected
        || (onlineDevice is IOnlineDevice10 && MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return false;
      }

      var taggedServiceWriter = onlineDevice.CreateService(this.CommandGroupLanrovelMonitor, 33);

      IServiceReader responseReader;

      try
      {
        responseReader = ExecuteWriter(onlineDevice, taggedServiceWriter);
      }
      catch
      {
        return false;
      }

      return this.ReadServiceResult(responseReader) == 1;
    }

    /// <summary>
    /// Send Service: I am LES.
    /// </summary>
    /// <returns>-1 error 
    /// 0 non-cyclic monitoring with standard telegram 
    /// 1 cyclic monitoring with standard telegram
    /// 2 cyclic monitoring with extended telegram </returns>
    public static int IAmLesMessage(IOnlineDevice onlineDevice)
    {
      // Being static, it reaches the tracker, command group, executor and decoder through the
      // shared instance in APEnvironment rather than through this.
      if ((onlineDevice == null || !onlineDevice.IsConnected) || ((onlineDevice is IOnlineDevice10) && (APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid))))
      {
        return -1;
      }

      var taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, 22); // COMMAND_I_AM_LES_MESSAGE

      IServiceReader responseReader;

      try
      {
        responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);
      }
      catch
      {
        return -1;
      }

      return APEnvironment.LanrovelEssential.LanrovelMonitoringService.ReadServiceResult(responseReader);
    }



    /// <summary>
    /// Restart OPC-UA server
    /// </summary>
    /// <returns>false comunication error</returns>
    public bool RestartOpcUaServer(IOnlineDevice onlineDevice)
    {
      if (onlineDevice == null || !onlineDevice.IsConnected
        || (onlineDevice is IOnlineDevice10 && MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return false;
      }

      // Command 41 carries no data. False covers both a failed guard and any non-zero status.
      var taggedServiceWriter = onlineDevice.CreateService(this.CommandGroupLanrovelMonitor, 41);
      return !this.IsServiceFailed(ExecuteWriter(onlineDevice, taggedServiceWriter));
    }

    #endregion


    /// <summary>
    /// Starts an FoE upload. Tag 0x18 holds six uints in order: 0x1000000, 0, slave, password,
    /// timeout and maxSize. Tags 0x19 and 0x1a hold the slave file name and the temporary path as
    /// UTF-8, each padded with zero bytes to the tag alignment. The mailbox read back is what
    /// WriteCommandSlaveFoEUploadResult must be given.
    /// </summary>
    public bool WriteCommandSlaveFoEUpload(IOnlineDevice onlineDevice, out uint result, out uint errorcode, out UInt64 mailbox, uint slave, uint password, uint timeout, uint maxSize, string slaveFile, string tmpFilePath)
    {
      // Out values are assigned before the guard because C# requires every out parameter to be set
      // on every return path.
      result = this.ErrOk;
      errorcode = 0;
      mailbox = 0;
      if ((onlineDevice == null || !onlineDevice.IsConnected) || ((onlineDevice is IOnlineDevice10) && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return false;
      }

      ITaggedServiceWriter taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_FOE_UPLOAD);
      IDataNodeWriter dataNode = taggedServiceWriter.AddDataTag(TAG_FOE_REQ_HEAD, ContentAlignment.Align40);
      dataNode.Write(0x1000000u);
      dataNode.Write(0u);
      dataNode.Write(slave);
      dataNode.Write(password);
      dataNode.Write(timeout);
      dataNode.Write(maxSize);
      IDataNodeWriter dataNode2 = taggedServiceWriter.AddDataTag(TAG_FOE_REQ_FILE, ContentAlignment.Align40);
      dataNode2.Write(slaveFile, System.Text.Encoding.UTF8);
      dataNode2.AlignWithFillByte(0);
      IDataNodeWriter dataNode3 = taggedServiceWriter.AddDataTag(TAG_FOE_REQ_PATH, ContentAlignment.Align40);
      dataNode3.Write(tmpFilePath, System.Text.Encoding.UTF8);
      dataNode3.AlignWithFillByte(0);

      IServiceReader responseReader;
      // No try block is needed here because ExecuteWriter already returns null instead of
      // throwing.
      responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);

      if (responseReader == null)
      {
        return false;
      }
        
      if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
      {
        foreach (var child in responseReader)
        {
          if (child.TagId == TAG_RESPONES_VALUE)
          {
            // Tag 1 is read positionally as status, error code, then a 64-bit mailbox, so this
            // order must match the device's layout.
            result = child.ReadUInt();
            errorcode = child.ReadUInt();
            mailbox = child.ReadULong();
          }
        }
      }

      return result == this.ErrOk;
    }

    /// <summary>
    /// Sends the mailbox from the upload start in tag 0x1c and reads the status and error code from
    /// tag 1.
    /// </summary>
    public bool WriteCommandSlaveFoEUploadResult(IOnlineDevice onlineDevice, UInt64 mailbox, out uint result, out uint errorCode)
    {
      result = 0;
      errorCode = 0;
      if ((onlineDevice == null || !onlineDevice.IsConnected) || ((onlineDevice is IOnlineDevice10) && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return false;
      }

      ITaggedServiceWriter taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_FOE_UPLOAD_RESP);
      IDataNodeWriter data = taggedServiceWriter.AddDataTag(TAG_FOE_RES_HEAD, ContentAlignment.Align40);
      data.Write(mailbox);

      IServiceReader response = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);
      if (response == null)
      {
        return false;
      }
      if (response.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
      {
        foreach (var child in response)
        {
          if (child.TagId == TAG_RESPONES_VALUE)
          {
            result = child.ReadUInt();
            errorCode = child.ReadUInt();
          }
        }
      }

      // A pending status (10) also returns true, so callers must inspect result to tell "finished"
      // (0) from "ask again" (10) before polling once more.
      if (result == ErrPending) return true;

      return result == ErrOk;
    }

    /// <summary>
    /// Same request layout and reply decoding as the upload start, sent as command 39. The returned
    /// mailbox belongs to WriteCommandSlaveFoEDownloadResult.
    /// </summary>
    public bool WriteCommandSlaveFoEDownload(IOnlineDevice onlineDevice, out uint result, out uint errorcode, out UInt64 mailbox, uint slave, uint password, uint timeout, uint maxSize, string slaveFile, string tmpFilePath)
    {
      result = ErrOk;
      errorcode = 0;
      mailbox = 0;
      if ((onlineDevice == null || !onlineDevice.IsConnected) || ((onlineDevice is IOnlineDevice10) && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return false;
      }
            
      ITaggedServiceWriter taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_FOE_DOWNLOAD);
      IDataNodeWriter dataNode = taggedServiceWriter.AddDataTag(TAG_FOE_REQ_HEAD, ContentAlignment.Align40);
      dataNode.Write(0x1000000u);
      dataNode.Write(0u);
      dataNode.Write(slave);
      dataNode.Write(password);
      dataNode.Write(timeout);
      dataNode.Write(maxSize);
      IDataNodeWriter dataNode2 = taggedServiceWriter.AddDataTag(TAG_FOE_REQ_FILE, ContentAlignment.Align40);
      dataNode2.Write(slaveFile, System.Text.Encoding.UTF8);
      dataNode2.AlignWithFillByte(0);
      IDataNodeWriter dataNode3 = taggedServiceWriter.AddDataTag(TAG_FOE_REQ_PATH, ContentAlignment.Align40);
      dataNode3.Write(tmpFilePath, System.Text.Encoding.UTF8);
      dataNode3.AlignWithFillByte(0);

      IServiceReader responseReader;
      responseReader = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);

      if (responseReader == null)
      {
        return false;
      }
        
      if (responseReader.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
      {
        foreach (var child in responseReader)
        {
          if (child.TagId == TAG_RESPONES_VALUE)
          {
            result = child.ReadUInt();
            errorcode = child.ReadUInt();
            mailbox = child.ReadULong();
          }
        }
      }

      return result == ErrOk;
    }

    /// <summary>
    /// Polls the download started with this mailbox. Command 40 is sent with the mailbox in tag
    /// 0x1c.
    /// </summary>
    public bool WriteCommandSlaveFoEDownloadResult(IOnlineDevice onlineDevice, UInt64 mailbox, out uint result, out uint errorCode)
    {
      result = 0;
      errorCode = 0;
      if ((onlineDevice == null || !onlineDevice.IsConnected) || ((onlineDevice is IOnlineDevice10) && APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(((IOnlineDevice10)onlineDevice).DeviceObjectGuid)))
      {
        return false;
      }

      ITaggedServiceWriter taggedServiceWriter = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, COMMAND_SRV_FOE_DOWNLOAD_RESP);
      IDataNodeWriter data = taggedServiceWriter.AddDataTag(TAG_FOE_RES_HEAD, ContentAlignment.Align40);
      data.Write(mailbox);

      IServiceReader response = APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, taggedServiceWriter);
      if (response == null)
      {
        return false;
      }
      if (response.Header.CommandGroup == APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitorReplay)
      {
        foreach (var child in response)
        {
          if (child.TagId == TAG_RESPONES_VALUE)
          {
            result = child.ReadUInt();
            errorCode = child.ReadUInt();
          }
        }
      }

      // As with the upload, both pending (10) and ok (0) return true, and result tells which one
      // applies.
      if (result == ErrPending) return true;

      return result == ErrOk;
    }


  }
}
