using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
  /// <summary>
  /// Interface to return if a parameter value is different to the actual device onlinevalue
  /// </summary>
  public interface ICompareParameterResult
  {
    /// <summary>
    /// Gets/Sets a value indicating whether updated and device value are different.
    /// </summary>
    bool IsDifferent { get; set; }

    /// <summary>
    /// Gets/Sets the compared parameter value.
    /// </summary>
    IParameterValue ComparedParameterValue { get; set; }
  }
}
