/*
 * Per-device lost-communication flags keyed by device Guid: set, query, and clear all.
 */
using System;

namespace Lanrovel.PlcDesigner.Essential.Contracts.MonitoringService
{
  public interface IMonitoringCommunicationLost
  {
    #region Methods

    bool IsCommunicationLost(Guid guidDevice);

    void SetCommunicationLostState(Guid guidDevice, bool state);

    void DeleteAll();

    #endregion
  }
}
