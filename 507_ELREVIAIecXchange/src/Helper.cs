using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.IecXchange
{
    /// <summary>
    ///  Helper class
    /// </summary>
    public static class Helper
    {
        /// <summary>
        ///  Calculating the offset in the file on the basis of the line position
        /// </summary>
        /// <param name="textDocument">ITextDocument implementation of declaration section of a method</param>
        /// <param name="position">ISourcePosition implementation of declaration section</param>
        /// <param name="nLength">returns length of ISourcePosition</param>
        /// <returns>the offset of the position in the document, or -1 if it cannot be determined</returns>
        public static int GetPositionInDocument(ITextDocument textDocument, ISourcePosition position, out int nLength)
        {
            // Set first so callers get a length of 0 whenever -1 is returned.
            nLength = 0;
            if (textDocument != null && position != null)
            {
                // --- positions are still encoded
                long pos = position.Position;
                // Added unchanged to the final offset, after the line start and character
                // position.
                int offs = position.PositionOffset;
                // Reported even if the line lookup fails and -1 is returned.
                nLength = position.Length;

                // separate the two parts
                PositionHelper.SplitPosition(pos, out long lineId, out short charPos);

                // calculate the offset from the line number, working with the document
                // will give you the start of the line.
                // to that you have to add:
                //    - the relative character position
                //    - the offset part of the postion

                // The TextDocument looks lines up by the line id, not by the packed position.
                int nDocLine = textDocument.FindLineById(lineId);
                // Only a line number above zero is accepted; zero or a negative result falls
                // through to -1.
                if (nDocLine > 0)
                {
                    // Worked example: a line starting at offset 120, character position 4 and
                    // position offset 2 gives 126.
                    return textDocument.GetLineStartOffset(nDocLine) + charPos + offs;
                }
            }

            // Also returned when the document or the position is null.
            return -1;
        }
    }
}
