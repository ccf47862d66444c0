/*
 * Bundles a device's safety parameter set with its CRC, download password and drive mode, as
 * ISafetyManager.UploadSafetyData returns it.
 */
using System;

namespace Lanrovel.Engineering.SafetyEditor.Contracts.Model
{
  public interface ISafetyData
  {
    Byte[] ParameterSet { get; set; }
    UInt64 ParameterSetCrc { get; set; }
    Byte[] DownloadPassword { get; set; }
    DriveMode DriveMode { get; set; }
  }
}
