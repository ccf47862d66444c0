/*
 * Scaled polynomial contract that adds four get-only coefficients, C0 to C3, to the general
 * polynomial function interface and exposes an INormedPolynomial3Function as a get-only property.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System;

namespace Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions
{
  public interface IPolynomial3Function : IPolynomialFunction
  {
    Lanrovel.Motion.Contracts.Math.INumber C0 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C1 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C2 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C3 { get; }

    Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions.INormedPolynomial3Function NormedPolynomial3Function { get; }
  }
}
