/*
 * Extends the general polynomial function interface with eight named, get-only coefficients, C0
 * through C7, and a get-only INormedPolynomial7Function. Scaling, resizing, flipping, inversion
 * and velocity, acceleration and jerk conditions come from IPolynomialFunction, and this contract
 * adds no setters of its own.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System;

namespace Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions
{
  public interface IPolynomial7Function : IPolynomialFunction
  {
    Lanrovel.Motion.Contracts.Math.INumber C0 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C1 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C2 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C3 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C4 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C5 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C6 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C7 { get; }

    Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions.INormedPolynomial7Function NormedPolynomial7Function { get; }
  }
}
