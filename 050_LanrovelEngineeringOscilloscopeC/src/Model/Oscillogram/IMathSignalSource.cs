/*
 * Defines the operators and window functions for a virtual signal source built from channels A and
 * B under a parent channel. Operator and WindowFunction are both settable.
 */
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// Each alias takes the value of the member it equals, so Plus compares equal to Add.
    /// Enum.ToString may return any name that shares a value, so code should compare values, not
    /// names.
    /// </summary>
    public enum MathOperator
    {
        Add,
        Sub,
        Mul,
        Div,
        Fft,

        // The bit operators of the i500 tool (290).
        Or,
        Xor,

        // The names the tools (290, 294, 602) and the views (448) use.
        Addition = Add, Plus = Add,
        Subtraction = Sub, Minus = Sub, Substract = Sub,
        Multiplication = Mul, Multiply = Mul,
        Division = Div, Divide = Div
    }

    /// <summary>
    /// Rectangle equals None, so a stored value reads back the same under either name, and the
    /// default value zero is None.
    /// </summary>
    public enum WindowFunction
    {
        None,
        Bartlett,
        Triangular,
        Hanning,
        Hamming,
        Blackman,
        BlackmanHarris,
        BlackmanNuttall,
        FlatTop,

        // The views' (448) name.
        Rectangle = None
    }

    public interface IMathSignalSource : IVirtualSignalSource
    {
        IChannel ParentChannel { get; set; }
        IChannel ChannelA { get; set; }
        IChannel ChannelB { get; set; }
        MathOperator Operator { get; set; }
        WindowFunction WindowFunction { get; set; }

        /// <summary>
        /// Returns a display name for any given window function, not only this source's own
        /// WindowFunction.
        /// </summary>
        String GetWindowFunctionName(WindowFunction windowFunction);
    }
}
