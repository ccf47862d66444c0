/*
 * Orders the parameter values of one parameter set for download to a device. BuildTransferList
 * first places the codes that the device's LXD description lists under WriteFirst. When HandleC455
 * or HandleC465 is set, zero-valued copies of the consecutive subcodes of codes 455 and 465 come
 * next. Every remaining value of the set follows in its original order, minus code 358 subcode 0
 * when HandleC358 is set. Device must be assigned first, and the three flags start as false.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
  [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Designed with reqCraft")]
  [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Designed with reqCraft")]
  public class ParameterSetDownloadHelper
  {
    /// <summary>
    /// While this is null, BuildTransferList returns null without touching its other arguments.
    /// </summary>
    private IDevice m_Device;
    private bool m_HandleC358;
    private bool m_HandleC455;
    private bool m_HandleC465;

    /// <summary>
    /// Gets or sets the device.
    /// </summary>
    public IDevice Device
    {
      get
      {
        return m_Device;
      }

      set
      {
        m_Device = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to handle C358.
    /// </summary>
    public bool HandleC358
    {
      get
      {
        return m_HandleC358;
      }

      set
      {
        m_HandleC358 = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to handle C455.
    /// </summary>
    public bool HandleC455
    {
      get
      {
        return m_HandleC455;
      }

      set
      {
        m_HandleC455 = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to handle C465.
    /// </summary>
    public bool HandleC465
    {
      get
      {
        return m_HandleC465;
      }

      set
      {
        m_HandleC465 = value;
      }
    }

    /// <summary>
    /// Returns null when Device is null or values has no entry for parameterSetNumber, otherwise a
    /// new read-only list; a 455 or 465 value can appear twice, first as a zeroed copy and later
    /// with its value from the set.
    /// </summary>
    public ReadOnlyCollection<IParameterValue> BuildTransferList(int parameterSetNumber, IDictionary<int, ReadOnlyCollection<IParameterValue>> values, ILxdDescriptionManager lxdDescriptionManager, IParameterManager parameterManager)
    {
      if (m_Device == null)
      {
        return null;
      }

      // first collect system parameters that should be handled first
      List<ParameterId> systemParameters = new List<ParameterId>();
      // The LXD is fetched before the set is looked up, and a null LXD or a null WriteFirst simply
      // leaves nothing to place at the front.
      LXDDevice lxd = lxdDescriptionManager.GetLxd(Device);
      if (lxd != null && lxd.WriteFirst != null)
      {
        foreach (DorsaVo.LXDCodeRef cRef in lxd.WriteFirst.CodeRefs)
        {
          // These CodeId values are matched by equality against the set's parameter ids, both for
          // lookup here and for exclusion in the final loop.
          systemParameters.Add(new CodeId(cRef.Number, cRef.SubCode));
        }
      }

      // copying the incoming parameter values to a Dictionary for faster access
      Dictionary<ParameterId, IParameterValue> allParameterValues = new Dictionary<ParameterId, IParameterValue>();
      ReadOnlyCollection<IParameterValue> parameterValues;
      if (!values.TryGetValue(parameterSetNumber, out parameterValues))
      {
        return null;
      }

      foreach (IParameterValue parameterValue in parameterValues)
      {
        // Dictionary.Add throws ArgumentException if two values in the set share a parameter id,
        // so ids within one set must be unique.
        allParameterValues.Add(parameterValue.Parameter.Id, parameterValue);
      }

      List<IParameterValue> dictionaryInDictionaryOrder = new List<IParameterValue>();

      // write system parameters
      foreach (ParameterId id in systemParameters)
      {
        IParameterValue parameterValue;
        if (allParameterValues.TryGetValue(id, out parameterValue))
        {
          // Front entries follow WriteFirst order, and codes absent from the set are skipped
          // without error.
          dictionaryInDictionaryOrder.Add(parameterValue);
        }
      }

      // clear device configuration
      if (HandleC455)
      {
        // Subcodes are probed from 1 upward, and the loop stops at the first gap: with subcodes 1,
        // 2 and 4 present, only 1 and 2 are added, and subcode 0 is never probed.
        for (int subCode = 1; subCode <= 255; ++subCode)
        {
          IParameterValue parameterValue;
          if (!allParameterValues.TryGetValue(new CodeId(455, subCode), out parameterValue))
          {
            break;
          }

          // A new value is built for the same parameter from the arguments 0 and 0 instead of
          // reusing the set's value.
          dictionaryInDictionaryOrder.Add(parameterManager.CreateParameterValue(parameterValue.Parameter, 0, 0));
        }
      }

      if (HandleC465)
      {
        for (int subCode = 1; subCode <= 255; ++subCode)
        {
          IParameterValue parameterValue;
          if (!allParameterValues.TryGetValue(new CodeId(465, subCode), out parameterValue))
          {
            break;
          }

          // Same probing as for 455; because it runs afterwards, every 455 entry comes before
          // every 465 entry.
          dictionaryInDictionaryOrder.Add(parameterManager.CreateParameterValue(parameterValue.Parameter, 0, 0));
        }
      }

      // Only subcode 0 of code 358 is excluded; any other 358 subcode is kept.
      CodeId c358Id = new CodeId(358, 0);
      foreach (IParameterValue parameterValue in parameterValues)
      {
        // List.Contains searches linearly, so this loop costs the set size times the WriteFirst
        // count.
        if (!systemParameters.Contains(parameterValue.Parameter.Id))
        {
          // With HandleC358 false, every value not already placed at the front is kept.
          if (!HandleC358 || !parameterValue.Parameter.Id.Equals(c358Id))
          {
            dictionaryInDictionaryOrder.Add(parameterValue);
          }
        }
      }

      return new ReadOnlyCollection<IParameterValue>(dictionaryInDictionaryOrder);
    }
  }
}
