/*
 * Contract for listing and resolving differences between project and controller: differences are
 * gathered per device and application, each is shown as a row of four texts, may enable and open a
 * detail dialog, and a chosen list is then downloaded or uploaded.
 */
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  public interface IFilesHandlerProjectControllerDifferences
  {
    #region Methods
    List<IProjectControllerDifference> GetDifferenceBetweenProjectAndController(IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootProject, CallContextDef.CallContexts callContext);
    /// <summary>
    /// All four texts come back as out parameters, so one call fills a whole row.
    /// </summary>
    void GetRowInformation(IProjectControllerDifference projectControllerDifference, out string typeDescription, out string name, out string projectContent, out string controllerContent);
    bool GetDetailEnableState(IProjectControllerDifference projectControllerDifference);
    void ShowDetailDialog(IOnlineDevice onlineDevice, IProjectControllerDifference projectControllerDifference);
    void Download(IOnlineDevice onlineDevice, Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions, List<IProjectControllerDifference> projectControllerDifferences);
    void Upload(IOnlineDevice onlineDevice, Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions, List<IProjectControllerDifference> projectControllerDifferences);
    #endregion
  }
}
