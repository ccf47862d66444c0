using System;
using System.Linq;
using PELTELOR.ELREVIA.LadderObject;

namespace _3S.ELREVIA.LadderObjectAP.Util
{
    /// <summary>
    ///     Provides extension methods for <see cref="Block" />.
    /// </summary>
    public static class BlockExtensions
    {
        #region Methods

        /// <summary>
        ///     Gets the index of the main input of the specified block.
        /// </summary>
        /// <param name="block">The block</param>
        /// <returns>The zero-based index of the main input, or <c>null</c> if the block has no inputs.</returns>
        public static Int32? GetMainInputIndex(this Block block)
        {
            // No inputs means no main input; this differs from the fallback of 0 returned further
            // down.
            if (block.Inputs.Length == 0)
            {
                return null;
            }

            for (var i = 0; i < block.Inputs.Length; i++)
            {
                var input = block.Inputs[i];
                // Does the input refer to an IN variable?
                if (input.IsEmpty() || !(input.IsSimple()))
                {
                    return i;
                }
            }

            // When every input is a simple variable, the first input counts as the main input.
            return 0;
        }

        /// <summary>
        ///     Gets the index of the main output of the specified block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>The zero-based index of the main output, or <c>null</c> if the block has no outputs.</returns>
        public static Int32? GetMainOutputIndex(this Block block)
        {
            if (block.Outputs.Length == 0)
            {
                return null;
            }

            // The main output is the first one with no OutVariable attached; if every output has
            // one, the result is null.
            return Enumerable.Range(0, block.Outputs.Length).FirstOrNull(n => block.Outputs[n].OutVariable == null);
        }

        #endregion
    }
}
