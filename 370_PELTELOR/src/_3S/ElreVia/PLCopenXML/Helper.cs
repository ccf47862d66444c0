using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;

namespace _3S.ElreVia.PLCopenXML
{
    /// <summary>
    /// Helperclass for PLCopenXML im- and export
    /// </summary>
    public static class Helper
	{
		/// <summary>
		/// Returns the absolute character offset of a source position in the document, or -1 when
		/// either argument is null or the line is not found. nLength is 0 in those cases.
		/// </summary>
		public static int GetPositionInDocument(ITextDocument textDocument, ISourcePosition position, out int nLength)
		{
            nLength = 0;

			if (textDocument != null && position != null)
			{
				long lIdAndOffset = position.Position;
                int nOffset = position.PositionOffset;
                nLength = position.Length;

				long lId;
				short sOffset;
				// The short offset is the in-line offset; the split line id is what the line lookup
				// expects.
				PositionHelper.SplitPosition(lIdAndOffset, out lId, out sOffset);

				int nLine = textDocument.FindLineById(lId);
				// Line numbers of 0 or below are treated as not found.
				if (nLine > 0)
				{
					// Start of line plus the in-line offset plus the extra position offset; for
					// example, a line start of 100 with offsets 4 and 2 gives 106.
					int documentOffset = textDocument.GetLineStartOffset(nLine) + sOffset + nOffset;
					return documentOffset;
				}
			}

			return -1;
		}
	}
}
