using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
  /// <summary>
  /// Interface to request to compare offline parameter value
  /// </summary>
  public interface ICompareParameter
  {
    /// <summary>
    /// Compares the offine parameter value from linked offline device.
    /// </summary>
    ICompareParameterResult CompareOffineParameter(IParameterValue parameterValue);
  }
}
