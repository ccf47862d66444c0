using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
  /// <summary>
  /// A custom delegate to create instances of derived classes of ParameterValue on demand
  /// </summary>
  /// <param name="purpose">the purpose of the parameter value</param>
  /// <param name="parameter">the parameter</param>
  /// <param name="engineeringValue">the engineering value</param>
  /// <param name="deviceValue">the device value</param>
  /// <returns>an instance of ParameterValue</returns>
  public delegate ConfigurationSetParameterValue CreateParameterValueDelegate(
      IParameter parameter,
      object engineeringValue,
      object deviceValue,
      ParameterValuePurpose purpose);
}
