/*
 * Data for ILanrovelEssential.OnCustomSpecificDownloadData: a complex node writer for adding a
 * custom tag, the application Guid, and whether the download is an online change, all fixed at
 * construction.
 */
using PELTELOR.ElreVia.Core.Online;
using System;

namespace Lanrovel.PlcDesigner.Essential.Contracts
{
  public class OnCustomSpecificDownloadDataEventArgs
  {
    public OnCustomSpecificDownloadDataEventArgs(IComplexNodeWriter complexNodeForAddingCustomTag, Guid applicationGuid, bool isOnlineChange)
    {
      this.ComplexNodeForAddingCustomTag = complexNodeForAddingCustomTag;
      this.ApplicationGuid = applicationGuid;
      this.IsOnlineChange = isOnlineChange;
    }

    public IComplexNodeWriter ComplexNodeForAddingCustomTag { get; }
    public Guid ApplicationGuid { get; }
    public bool IsOnlineChange { get; }
  }
}
