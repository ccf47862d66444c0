/*
 * Holds one function invocation: the function, its owner, two arguments, four operands and a
 * validity flag. Equality compares only Function, by reference, and Owner.
 */
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using System;

namespace Lanrovel.Motion.Implementations.Model;

class FunctionCall : IEquatable<FunctionCall>
{
    internal IModelFunction Function { get; set; }

    internal FunctionOwner Owner { get; set; }

    internal object Argument1 { get; set; }

    internal object Argument2 { get; set; }

    internal bool IsValid { get; set; }

    public bool Equals(FunctionCall other)
    {
        if (other == null)
        {
            return false;
        }

        // Interface == compares references, so two distinct instances of one function are unequal.
        if (Function == other.Function)
        {
            return Owner.Equals(other.Owner);
        }

        return false;
    }

    internal object Operand1 { get; set; }
    internal object Operand2 { get; set; }
    internal object Operand3 { get; set; }
    internal object Operand4 { get; set; }
}
