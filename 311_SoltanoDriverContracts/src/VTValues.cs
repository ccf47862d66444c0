/*
 * Boolean values as 16-bit words: true has all sixteen bits set and false has none.
 */
using System.Diagnostics.CodeAnalysis;

namespace Soltano.Driver.Contracts
{
  public enum VTValues
  {
    VariantTrue = (0xFFFF),
    VariantFalse = 0,
  }
}
