/*
 * Scaled polynomial contract adding three get-only coefficients, C0 to C2, to the general
 * polynomial function interface, plus a get-only link to an INormedPolynomial2Function.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System;

namespace Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions
{
  public interface IPolynomial2Function : IPolynomialFunction
  {
    Lanrovel.Motion.Contracts.Math.INumber C0 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C1 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C2 { get; }

    Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions.INormedPolynomial2Function NormedPolynomial2Function { get; }
  }
}
