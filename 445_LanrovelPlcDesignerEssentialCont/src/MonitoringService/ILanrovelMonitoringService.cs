/*
 * Monitoring service contract: callers send a tagged service writer to a device with
 * ExecuteWriter, then check the returned reader with IsServiceFailed and read its integer result.
 * It also exposes command group numbers, status constants, an invalid handle value,
 * lost-communication tracking, and FoE upload and download commands each split into a start call
 * and a result call.
 */
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.Essential.Contracts.MonitoringService
{
  public interface ILanrovelMonitoringService
  {
    long CommandGroupLanrovelMonitor { get; }
    long CommandGroupLanrovelMonitorReplay { get; }
    uint InvalidHandle { get; }
    uint ErrOk { get; }
    uint ErrFailed { get; }
    uint ErrPending { get; }

    IMonitoringCommunicationLost MonitoringCommunicationLost { get; }

    IServiceReader ExecuteWriter(IOnlineDevice onlineDevice, ITaggedServiceWriter taggedServiceWriter);
    bool IsServiceFailed(IServiceReader responseReader);
    /// <summary>
    /// read the result information of the service
    /// </summary>
    int ReadServiceResult(IServiceReader responseReader);
    bool RestartOpcUaServer(IOnlineDevice onlineDevice);
    /// <summary>
    /// read the bootproject information from the controller
    /// </summary>
    int IsBootProject(IOnlineDevice onlineDevice);

    /// <summary>
    /// The start call hands back a mailbox value through an out parameter, which the matching
    /// Result call takes back in.
    /// </summary>
    bool WriteCommandSlaveFoEUpload(IOnlineDevice onlineDevice, out uint result, out uint errorcode, out ulong mailbox, uint slave, uint password, uint timeout, uint maxSize, string slaveFile, string tmpFilePath);
    bool WriteCommandSlaveFoEUploadResult(IOnlineDevice onlineDevice, ulong mailbox, out uint result, out uint errorCode);
    bool WriteCommandSlaveFoEDownload(IOnlineDevice onlineDevice, out uint result, out uint errorcode, out ulong mailbox, uint slave, uint password, uint timeout, uint maxSize, string slaveFile, string tmpFilePath);
    bool WriteCommandSlaveFoEDownloadResult(IOnlineDevice onlineDevice, ulong mailbox, out uint result, out uint errorCode);

  }
}
