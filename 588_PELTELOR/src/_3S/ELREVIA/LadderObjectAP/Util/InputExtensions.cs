using System;
using System.Linq;
using PELTELOR.ELREVIA.LadderObject;

namespace _3S.ELREVIA.LadderObjectAP.Util
{
    /// <summary>
    ///     Provides extension methods for <see cref="Input" />.
    /// </summary>
    public static class InputExtensions
    {
        #region Methods

        /// <summary>
        ///     Determines whether the specified input is empty.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns><c>true</c>, if the input is empty; otherwise <c>false</c>.</returns>
        public static Boolean IsEmpty(this Input input)
        {
            // An input whose sequence holds no elements at all is empty, regardless of its pin.
            return !input.Sequence.Elements.Any();
        }

        /// <summary>
        ///     Determines whether the specified input is simple.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>
        ///     <c>true</c>, if the input is not empty and its sequence consists of a single element which is an
        ///     <see cref="InVariable" />; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean IsSimple(this Input input)
        {
            // Exactly one element, and that element an InVariable; an empty sequence is therefore
            // never simple.
            return input.Sequence.Elements.Length == 1 && input.Sequence.Elements[0] is InVariable;
        }

        #endregion
    }
}
