using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions
{
  /// <summary>
  /// Base contract for a normed motion law, evaluated per derivative degree.
  /// </summary>
  public interface INormedFunction
  {
    INumberSet NumberFactory { get; set; }

    /// <summary>
    /// Maximum degree of the polynomial described by the function.
    /// </summary>
    byte MaximumDegree { get; }

    /// <summary>
    /// Degree selects the derivative to evaluate, bounded by MaximumDegree.
    /// </summary>
    INumber Evaluate(byte degree, INumber argument);

    INumber Minimum(byte degree);
    INumber Maximum(byte degree);

    /// <summary>
    /// Returns every extremum point for the given degree, not only the first one.
    /// </summary>
    ExtremumPoint[] GetAllMinimumPoints(byte degree);
    ExtremumPoint[] GetAllMaximumPoints(byte degree);

    /// <summary>
    /// Returns a normed function, hiding ICloneable's object-typed Clone on implementers.
    /// </summary>
    INormedFunction Clone();
  }
}
