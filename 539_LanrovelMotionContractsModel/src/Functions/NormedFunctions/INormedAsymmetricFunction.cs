/*
 * Extends the normed function contract with one settable INumber, Lambda.
 */
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions
{
  public interface INormedAsymmetricFunction : INormedFunction
  {
    Lanrovel.Motion.Contracts.Math.INumber Lambda { get; set; }
  }
}
