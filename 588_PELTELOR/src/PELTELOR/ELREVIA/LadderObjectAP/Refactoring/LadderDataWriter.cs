/*
 * Holds the per-item arguments for batched text edits on ladder elements addressed by ILadderPath,
 * and unpacks a list of them into parallel arrays. Each item keeps a path together with its data;
 * the static helpers split the list so that index i in every output array belongs to the same
 * item, in list order.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ELREVIA.LadderObject.Modification;
using PELTELOR.ELREVIA.LadderObject.Identification;

namespace PELTELOR.ELREVIA.LadderObjectAP.Refactoring
{
    #region Local data types

    internal sealed class ReplaceBlockTextsParameters
    {
        public ReplaceBlockTextsParameters(ILadderPath path, BlockTexts blockTexts)
        {
            Path = path;
            BlockTexts = blockTexts;
        }
        internal ILadderPath Path { get; }
        internal BlockTexts BlockTexts { get; }

        /// <summary>
        /// Returns the block texts and, through paths, the matching paths; an empty list gives two
        /// empty arrays.
        /// </summary>
        public static BlockTexts[] GetBlockTexts(List<ReplaceBlockTextsParameters> parameters, out ILadderPath[] paths)
        {
            paths = parameters.Select(p => p.Path).ToArray();
            return parameters.Select(p => p.BlockTexts).ToArray();
        }
    }

    internal sealed class ChangeTextsParameters
    {
        public ChangeTextsParameters(ILadderPath path, string text, int offset, int length)
        {
            Path = path;
            Text = text;
            Offset = offset;
            Length = length;
        }
        internal ILadderPath Path { get; }
        internal string Text { get; }
        internal int Offset { get; }
        internal int Length { get; }

        /// <summary>
        /// Fills four arrays of equal length from one list; e.g. two items give paths, texts,
        /// offsets and lengths of length 2 each, aligned by index.
        /// </summary>
        public static void GetArrays(List<ChangeTextsParameters> parameters, out ILadderPath[] paths, out string[] texts, out int[] offsets, out int[] lengths)
        {
            paths = parameters.Select(p => p.Path).ToArray();
            texts = parameters.Select(p => p.Text).ToArray();
            offsets = parameters.Select(p => p.Offset).ToArray();
            lengths = parameters.Select(p => p.Length).ToArray();
        }
    }
    #endregion
}
