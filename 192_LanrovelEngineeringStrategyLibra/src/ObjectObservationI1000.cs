/*
 * Declares a device strategy that asks to observe only parameter index 0x1000, subindex 0, and
 * builds a new list on each read; the change callback raises no notification.
 */
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;

namespace Lanrovel.Engineering.StrategyLibrary
{
  [StrategyComponent]
  public class ObjectObservationI1000 : IParameterObservation, IDeviceStrategy
  {
    public IDevice Device { get; set; }

    public ICollection<ParameterId> ParametersToObserve
    {
      get { return new List<ParameterId>() { new IndexId(0x1000, 0) }; }
    }

    public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
    {
    }
  }
}
