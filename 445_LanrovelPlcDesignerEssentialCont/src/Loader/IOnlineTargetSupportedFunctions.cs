/*
 * Settable flags describing what an online target supports, passed into file creation and
 * difference handling.
 */
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  public interface IOnlineTargetSupportedFunctions
  {
    bool SupportsParameterSetOnlineChange { get; set; }
    bool SupportsFieldDeviceFirmwareUpdateByFirmwareLoader { get; set; }
  }
}
