/*
 * Immutable event data for the download events of IDownUploadManager: the constructor sets the
 * device, application Guid, device description items and download command kind once, and get-only
 * properties expose them.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  public class DownloadLoaderEventArgs : EventArgs
  {
    public DownloadLoaderEventArgs(IOnlineDevice onlineDevice, Guid guidApplication, IDevDescCustomItemsPlc devDescCustomItemsPlc, KindOfDownloadCommand kindOfDownloadCommand)
    {
      this.OnlineDevice = onlineDevice;
      this.DevDescCustomItemsPlc = devDescCustomItemsPlc;
      this.KindOfDownloadCommand = kindOfDownloadCommand;
      this.GuidApplication = guidApplication;
    }

    public Guid GuidApplication { get; }

    public IOnlineDevice OnlineDevice { get; }
    public IDevDescCustomItemsPlc DevDescCustomItemsPlc { get; }
    public KindOfDownloadCommand KindOfDownloadCommand { get; }
  }
}
