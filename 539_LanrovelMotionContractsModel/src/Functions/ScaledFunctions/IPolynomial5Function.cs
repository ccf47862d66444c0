/*
 * Extends the general polynomial function interface with six named, get-only coefficients, C0 to
 * C5, and a get-only INormedPolynomial5Function; scaling, flipping, motion conditions and the
 * other capabilities are inherited from IPolynomialFunction.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System;

namespace Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions
{
  public interface IPolynomial5Function : IPolynomialFunction
  {
    Lanrovel.Motion.Contracts.Math.INumber C0 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C1 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C2 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C3 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C4 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C5 { get; }

    Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions.INormedPolynomial5Function NormedPolynomial5Function { get; }
  }
}
