/*
 * Device strategy that reads a device's safety parameter set version as a nullable integer.
 */
using System;
using Lanrovel.Engineering.Device.Contracts.Strategies;

namespace Lanrovel.Engineering.SafetyEditor.Contracts.Strategies
{
  [Strategy]
  public interface ISafetyParametersetStrategy : IDeviceStrategy
  {
    Int32? ReadSafetyParametersetVersion();
  }
}
