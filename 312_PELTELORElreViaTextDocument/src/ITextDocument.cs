/*
 * Declares a text document that is reached both by character offset, for reading, inserting and
 * removing text, and by line index. Each line also carries a long id and an archivable tag.
 */
namespace PELTELOR.ElreVia.TextDocument
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute] public interface ITextDocument
    {
        void SetUniqueIdGenerator(PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator idGen);
        int Length
        {
            get;
        }
        int LineCount
        {
            get;
        }
        /// <summary>
        /// The result is a line index that can be passed to the per-line methods below.
        /// </summary>
        int FindLineByOffset(int nOffset);
        int GetLineStartOffset(int nLine);
        int GetLineEndOffset(int nLine);
        int GetLineLength(int nLine);
        string GetLineText(int nLine);
        string GetText(int nOffset, int nLength);
        void Insert(int nOffset, string stText);
        void AppendEmptyLine(long nLineId);
        void Remove(int nOffset, int nLength);
        string Text
        {
            get;
            set;
        }
        /// <summary>
        /// GetLineId and FindLineById convert between a line index and its long id.
        /// </summary>
        long GetLineId(int nLine);
        int FindLineById(long nLineId);
        PELTELOR.ElreVia.Core.Objects.IArchivable GetLineTag(int nLine);
        void SetLineTag(int nLine, PELTELOR.ElreVia.Core.Objects.IArchivable tag);
    }
}
