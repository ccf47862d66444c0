/*
 * Download context plus a settable Cancel flag and reason text, used as the data of
 * OnBeforeDownloadCheckCancel.
 */
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  public class BeforeDownloadLoaderCancelEventArgs : DownloadLoaderEventArgs
  {
    public BeforeDownloadLoaderCancelEventArgs(IOnlineDevice onlineDevice, Guid guidApplication, IDevDescCustomItemsPlc devDescCustomItemsPlc, KindOfDownloadCommand kindOfDownloadCommand) :
      base(onlineDevice, guidApplication, devDescCustomItemsPlc, kindOfDownloadCommand)
    {
      // Non-null default, so a handler may set Cancel without also setting a reason.
      this.CancelText = "uknown";
    }

    public bool Cancel { get; set; }
    public String CancelText { get; set; }
  }
}
