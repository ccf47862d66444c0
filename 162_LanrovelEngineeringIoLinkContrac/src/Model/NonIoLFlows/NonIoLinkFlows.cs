using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows
{
  /// <summary>
  /// This class resembles an input signal of a non-IO-Link-Device. 
  /// The signal is propagated to the specified pin.
  /// Additionally there are parameters to be taken care of defined by the source selection value.
  /// </summary>
  public class NonIoLinkInputSignalFlow : NonIoLinkSignalFlow
  {
    /// <summary>
    /// 
    /// </summary>
    public SortedDictionary<int, int> PinsAndSignalSelectionValues { get; protected set; } = new SortedDictionary<int, int>();

    /// <summary>
    /// A List of connected destination parameters for each pin.
    /// </summary>
    public SortedDictionary<int, List<IParameter>> PinsAndDestinationUsages { get; } = new SortedDictionary<int, List<IParameter>>();

    /// <summary>
    /// Creates a clone of this object
    /// </summary>
    /// <returns>a newly created clone</returns>
    public virtual NonIoLinkInputSignalFlow GetClone()
    {
      NonIoLinkInputSignalFlow clone = new NonIoLinkInputSignalFlow();
      this.CloneMembers(clone);
      return clone;
    }

    /// <summary>
    /// Derived classes override this and call the base first so the pin dictionaries are copied
    /// before their own members.
    /// </summary>
    protected virtual void CloneMembers(NonIoLinkInputSignalFlow clone)
    {
      // PinsAndSignalSelectionValues
      foreach (int dictKey in this.PinsAndSignalSelectionValues.Keys)
      {
        clone.PinsAndSignalSelectionValues.Add(dictKey, this.PinsAndSignalSelectionValues[dictKey]);
      }

      // PinsAndDestinationUsages
      foreach (int dictKey in this.PinsAndDestinationUsages.Keys)
      {
        // Pins mapped to a null list are left out of the clone entirely rather than copied as
        // null.
        List<IParameter> possibleList = this.PinsAndDestinationUsages[dictKey];
        if (possibleList != null)
        {
          List<IParameter> clonedList = new List<IParameter>();
          if (0 < possibleList.Count)
          {
            foreach (IParameter item in possibleList)
            {
              // Only the list is new; the parameter objects are shared between the original and
              // the clone.
              clonedList.Add(item);
            }
          }
          clone.PinsAndDestinationUsages.Add(dictKey, clonedList);
        }
      }
    }

    /// <summary>
    /// Remove a destination parameter from this object.
    /// </summary>
    /// <param name="initiatorPin">optional the pin that is attached to the destination parameter. If not set, all pins are scanned</param>
    /// <param name="index">the index of the parameter</param>
    /// <param name="subIndex">the subindex of the parameter</param>
    public void RemoveDestinationUsage(int? initiatorPin, int index, int subIndex)
    {
      foreach (int currentPin in this.PinsAndDestinationUsages.Keys)
      {
        // The pin passed as initiator is skipped, so its usage is kept; with a null initiator
        // every pin is scanned.
        if ((initiatorPin != currentPin))
        {
          List<IParameter> destinations = this.PinsAndDestinationUsages[currentPin];
          if (destinations != null)
          {
            List<IIndexParameter> parametersToRemove = new List<IIndexParameter>();
            foreach (IParameter currentDestination in destinations)
            {
              IIndexParameter currentIndexParameter = currentDestination as IIndexParameter;
              if ((currentIndexParameter != null) && (currentIndexParameter.Index == index) && (currentIndexParameter.SubIndex == subIndex))
              {
                parametersToRemove.Add(currentIndexParameter);
                // At most one matching parameter is removed per pin, even if the same index and
                // subindex appear more than once.
                break;
              }
            }

            if (0 < parametersToRemove.Count)
            {
              foreach (IIndexParameter currentParameterToRemove in parametersToRemove)
              {
                destinations.Remove(currentParameterToRemove);
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// This class resembles an output signal of a non-IO-Link-Device. 
  /// The signal is taken out at the defined output pin.
  /// Additionally, there are parameters to be taken care of.
  /// </summary>
  public class NonIoLinkOutputSignalFlow : NonIoLinkSignalFlow
  {
    /// <summary>
    /// The parameter holding the signal selection
    /// </summary>
    public IIndexParameter SignalSelectionParameter { get; protected set; }

    /// <summary>
    /// Object representing the IODD allowed value list (cooresponding to the engineering allowed value list)
    /// </summary>
    public ConfigurationSettingAllowedValue SignalSelection { get; protected set; }

    /// <summary>
    /// For devices with only one signal output pin, this is the pin number that holds the output signal.
    /// </summary>
    public int Pin { get; protected set; }

    /// <summary>
    /// Creates a clone of this object
    /// </summary>
    /// <returns>a newly create clone</returns>
    public virtual NonIoLinkOutputSignalFlow GetClone()
    {
      NonIoLinkOutputSignalFlow clone = new NonIoLinkOutputSignalFlow();
      this.CloneMembers(clone);
      return clone;
    }

    /// <summary>
    /// Copies all members to the clone
    /// </summary>
    /// <param name="clone"></param>
    protected virtual void CloneMembers(NonIoLinkOutputSignalFlow clone)
    {
      // The parameter reference is shared, while the configuration setting is cloned so edits to
      // it stay separate.
      clone.SignalSelectionParameter = this.SignalSelectionParameter;
      clone.SignalSelection = this.SignalSelection?.GetClone();
      clone.Pin = this.Pin;
    }
  }

  /// <summary>
  /// This class resembles a pulse in terminal of a non-IO-Link-Device.
  /// </summary>
  [CLSCompliant(false)]
  public class PulseIn : NonIoLinkInputSignalFlow
  {
    /// <summary>
    /// Used only by GetClone, which fills the members afterwards through CloneMembers.
    /// </summary>
    private PulseIn() { }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pin"></param>
    /// <param name="signalSelectionValue"></param>
    public PulseIn(int pin, int signalSelectionValue)
    {
      // Add throws if the pin is already present; a new instance starts empty, so one pin always
      // works.
      this.PinsAndSignalSelectionValues.Add(pin, signalSelectionValue);
    }

    public override NonIoLinkInputSignalFlow GetClone()
    {
      PulseIn clone = new PulseIn();
      this.CloneMembers(clone);
      return clone;
    }
  }

  /// <summary>
  /// This class resembles a combination of pulse in and pulse direction terminal of a non-IO-Link-Device.
  /// </summary>
  [CLSCompliant(false)]
  public class PulseInAndPulseDirection : NonIoLinkInputSignalFlow
  {
    private PulseInAndPulseDirection() { }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pinsAndSignalSelectionValues"></param>
    public PulseInAndPulseDirection(IDictionary<int, int> pinsAndSignalSelectionValues)
    {
      // A null dictionary throws here; the keys end up sorted by pin in the sorted dictionary.
      foreach (int key in pinsAndSignalSelectionValues.Keys)
      {
        this.PinsAndSignalSelectionValues.Add(key, pinsAndSignalSelectionValues[key]);
      }
    }

    public override NonIoLinkInputSignalFlow GetClone()
    {
      PulseInAndPulseDirection clone = new PulseInAndPulseDirection();
      this.CloneMembers(clone);
      return clone;
    }
  }

  /// <summary>
  /// This class resembles a pulse out terminal of a non-IO-Link-Device
  /// </summary>
  [CLSCompliant(false)]
  public class PulseOut : NonIoLinkOutputSignalFlow
  {
    private PulseOut() { }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="signalSelectionParameter"></param>
    /// <param name="pin"></param>
    public PulseOut(IIndexParameter signalSelectionParameter, int pin)
    {
      this.SignalSelectionParameter = signalSelectionParameter;
      // Null when the parameter has no IndexId or no allowed values; the parameter itself is still
      // kept.
      this.SignalSelection = InitializeConfigurationSettingAllowedValue(signalSelectionParameter);
      this.Pin = pin;
    }

    public override NonIoLinkOutputSignalFlow GetClone()
    {
      PulseOut clone = new PulseOut();
      this.CloneMembers(clone);
      return clone;
    }
  }

  /// <summary>
  /// This class resembles a temperature sensor input of a non-IO-Link-Device. 
  /// The signal is propagated to the specified pin.
  /// Additionally there are parameters to be taken care of defined by the source selection value.
  /// </summary>
  public class TemperatureSensor : NonIoLinkInputSignalFlow
  {
    /// <summary>
    /// Remember the sensor type parameter
    /// </summary>
    public IIndexParameter SensorTypeParameter { get; private set; }

    /// <summary>
    /// Remember the sensor type configuration setting instance
    /// </summary>
    public ConfigurationSettingAllowedValue SensorType { get; private set; }

    /// <summary>
    /// Remember the lower monitoring threshold parameter for TMS only
    /// </summary>
    public IIndexParameter LowerMonitoringThresholdParameter { get; private set; }

    /// <summary>
    /// Remember the lower monitoring threshold instance for TMS only
    /// </summary>
    public ConfigurationSettingLinearValue LowerMonitoringThreshold { get; private set; }

    /// <summary>
    /// Remember the upper monitoring threshold parameter for TMS only
    /// </summary>
    public IIndexParameter UpperMonitoringThresholdParameter { get; private set; }

    /// <summary>
    /// Remember the upper monitoring threshold instance for TMS only
    /// </summary>
    public ConfigurationSettingLinearValue UpperMonitoringThreshold { get; private set; }

    /// <summary>
    /// Remember the correction factor parameter for TMS only
    /// </summary>
    public IIndexParameter CorrectionFactorParameter { get; private set; }

    /// <summary>
    /// Remember the correction factor instance for TMS only
    /// </summary>
    public ConfigurationSettingLinearValue CorrectionFactor { get; private set; }

    /// <summary>
    /// Remember the lower fault reaction threshold parameter for TMS only
    /// </summary>
    public IIndexParameter FaultReactionLowerThresholdParameter { get; private set; }

    /// <summary>
    /// Remember the lower fault reaction threshold instance for TMS only
    /// </summary>
    public ConfigurationSettingAllowedValue FaultReactionLowerThreshold { get; private set; }

    /// <summary>
    /// Remember the upper fault reaction threshold parameter for TMS only
    /// </summary>
    public IIndexParameter FaultReactionUpperThresholdParameter { get; private set; }

    /// <summary>
    /// Remember the upper fault reaction threshold instance for TMS only
    /// </summary>
    public ConfigurationSettingAllowedValue FaultReactionUpperThreshold { get; private set; }

    private TemperatureSensor() { }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="sensorTypeParameter"></param>
    /// <param name="lowerMonitoringThresholdParameter"></param>
    /// <param name="upperMonitoringThresholdParameter"></param>
    /// <param name="correctionFactorParameter"></param>
    /// <param name="faultReactionLowerThresholdParameter"></param>
    /// <param name="faultReactionUpperThresholdParameter"></param>
    public TemperatureSensor(IIndexParameter sensorTypeParameter,
                              IIndexParameter lowerMonitoringThresholdParameter,
                              IIndexParameter upperMonitoringThresholdParameter,
                              IIndexParameter correctionFactorParameter,
                              IIndexParameter faultReactionLowerThresholdParameter,
                              IIndexParameter faultReactionUpperThresholdParameter)
    {
      this.SensorTypeParameter = sensorTypeParameter;
      // Each setting may be null independently of its parameter, for example when a threshold
      // parameter is missing or its limits fail to convert.
      this.SensorType = InitializeConfigurationSettingAllowedValue(sensorTypeParameter);

      this.LowerMonitoringThresholdParameter = lowerMonitoringThresholdParameter;
      this.LowerMonitoringThreshold = InitializeConfigurationSettingLinearValue(lowerMonitoringThresholdParameter);

      this.UpperMonitoringThresholdParameter = upperMonitoringThresholdParameter;
      this.UpperMonitoringThreshold = InitializeConfigurationSettingLinearValue(upperMonitoringThresholdParameter);

      this.CorrectionFactorParameter = correctionFactorParameter;
      this.CorrectionFactor = InitializeConfigurationSettingLinearValue(correctionFactorParameter);

      this.FaultReactionLowerThresholdParameter = faultReactionLowerThresholdParameter;
      this.FaultReactionLowerThreshold = InitializeConfigurationSettingAllowedValue(faultReactionLowerThresholdParameter);

      this.FaultReactionUpperThresholdParameter = faultReactionUpperThresholdParameter;
      this.FaultReactionUpperThreshold = InitializeConfigurationSettingAllowedValue(faultReactionUpperThresholdParameter);
    }

    public override NonIoLinkInputSignalFlow GetClone()
    {
      TemperatureSensor clone = new TemperatureSensor();
      this.CloneMembers(clone);
      return clone;
    }

    protected override void CloneMembers(NonIoLinkInputSignalFlow clone)
    {
      base.CloneMembers(clone);

      // Guards against a clone of another type; only the base members are copied then.
      TemperatureSensor tmsClone = clone as TemperatureSensor;
      if (tmsClone == null)
      {
        return;
      }
      tmsClone.SensorTypeParameter = this.SensorTypeParameter;
      // Parameters are shared by reference while each setting is cloned, matching the output flow
      // clone.
      tmsClone.SensorType = this.SensorType?.GetClone();

      tmsClone.LowerMonitoringThresholdParameter = this.LowerMonitoringThresholdParameter;
      tmsClone.LowerMonitoringThreshold = this.LowerMonitoringThreshold?.GetClone();

      tmsClone.UpperMonitoringThresholdParameter = this.UpperMonitoringThresholdParameter;
      tmsClone.UpperMonitoringThreshold = this.UpperMonitoringThreshold?.GetClone();

      tmsClone.CorrectionFactorParameter = this.CorrectionFactorParameter;
      tmsClone.CorrectionFactor = this.CorrectionFactor?.GetClone();

      tmsClone.FaultReactionLowerThresholdParameter = this.FaultReactionLowerThresholdParameter;
      tmsClone.FaultReactionLowerThreshold = this.FaultReactionLowerThreshold?.GetClone();

      tmsClone.FaultReactionUpperThresholdParameter = this.FaultReactionUpperThresholdParameter;
      tmsClone.FaultReactionUpperThreshold = this.FaultReactionUpperThreshold?.GetClone();
    }
  }

  /// <summary>
  /// This class resembles a touch probe terminal of a non-IO-Link-Device.
  /// </summary>
  public class TouchProbe : NonIoLinkInputSignalFlow
  {
    private TouchProbe() { }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pin"></param>
    /// <param name="signalSelectionValue"></param>
    public TouchProbe(int pin, int signalSelectionValue)
    {
      // Same single-pin shape as PulseIn.
      this.PinsAndSignalSelectionValues.Add(pin, signalSelectionValue);
    }

    public override NonIoLinkInputSignalFlow GetClone()
    {
      TouchProbe clone = new TouchProbe();
      this.CloneMembers(clone);
      return clone;
    }
  }
}
