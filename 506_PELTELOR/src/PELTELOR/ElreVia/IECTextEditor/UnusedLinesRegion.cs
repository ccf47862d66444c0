/*
 * Holds four integers fixed at construction: the first and last line, plus offsets named for the
 * first line's start and the last line's end.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
    public sealed class UnusedLinesRegion
    {
        public int FirstLine { get; }
        public int FirstLineStartOffset { get; }
        public int LastLine { get; }
        public int LastLineEndOffset { get; }

        public UnusedLinesRegion(int nFirstLine, int nFirstLineStartOffset, int nLastLine, int nLastLastEndOffset)
        {
            FirstLine = nFirstLine;
            FirstLineStartOffset = nFirstLineStartOffset;
            LastLine = nLastLine;
            LastLineEndOffset = nLastLastEndOffset;
        }
    }
}
