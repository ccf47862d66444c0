using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using System.Text;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// This class hold an ST-Snippet to iterate it by an internal IDocumentAdapter structure.
    /// </summary>
    internal sealed class STSnippetTextDocument : ITextDocument
    {
        /// <summary>
        /// May be null. Length, GetText and the other members treat null and empty the same way.
        /// </summary>
        private string _stSTSnippet;
        /// <summary>
        /// Only one tag is stored, whatever line is asked for.
        /// </summary>
        private IArchivable _lineTag;
        /// <summary>
        /// The snippet counts as one line, so the line id and the line number are fixed values.
        /// </summary>
        private const int LINE_ID = 1;
        private const int LINE_NUMBER = 0;

        internal STSnippetTextDocument(string stSTSnippet)
        {
            _stSTSnippet = stSTSnippet;
        }

        /// <summary>
        /// Sets the Unique Id Generator
        /// </summary>
        /// <param name="idGen">UniqueIDGenerator</param>
        public void SetUniqueIdGenerator(IUniqueIdGenerator idGen)
        { }

        /// <summary>
        /// The length of the text snippet
        /// </summary>
        public int Length
        {
            get
            {
                if (_stSTSnippet == null)
                {
                    return 0;
                }
                return _stSTSnippet.Length;
            }
        }

        /// <summary>
        /// The number of lines of the snippet
        /// </summary>
        public int LineCount
        {
            get
            {
                //A empty snippet shall have no lines
                return Length == 0 ? 0 : 1;
            }
        }

        ///<summary>
        /// Returns the line which contains given offset.
        /// For offsets bigger than length of snippet -1 will be returend.
        /// For offsets smaller than 0 -1 will be returend.
        ///</summary>
        public int FindLineByOffset(int nOffset)
        {
            var res = -1;
            // Offsets from 0 to Length-1 map to line 0. An offset equal to Length gives -1, unlike
            // GetLineEndOffset, which returns Length.
            if (!string.IsNullOrEmpty(_stSTSnippet) && nOffset >= 0 && nOffset < _stSTSnippet.Length)
            {
                res = 0;
            }
            return res;
        }

        /// <summary>
        /// Returns offset of start of line
        /// </summary>
        /// <param name="nLine">Line</param>
        /// <returns>Offset of start of line</returns>
        public int GetLineStartOffset(int nLine)
        {
            // Every line starts at 0, whatever line number is asked for.
            return 0;
        }

        /// <summary>
        /// Returns offset of end of line
        /// </summary>
        /// <param name="nLine">Line</param>
        /// <returns>Offset of end of line</returns>
        public int GetLineEndOffset(int nLine)
        {
            return string.IsNullOrEmpty(_stSTSnippet) ? GetLineStartOffset(nLine) : _stSTSnippet.Length;
        }

        /// <summary>
        /// Returns length of line
        /// </summary>
        /// <param name="nLine">Line</param>
        /// <returns>Length of line</returns>
        public int GetLineLength(int nLine)
        {
            return Length;
        }

        /// <summary>
        /// Returns string of line
        /// </summary>
        /// <param name="nLine">Line</param>
        /// <returns>String of line</returns>
        public string GetLineText(int nLine)
        {
            return _stSTSnippet;
        }

        /// <summary>
        /// Returns the text, starting at nOffset, containing nLength chars
        /// </summary>
        /// <param name="nOffset">Offset</param>
        /// <param name="nLength">Length</param>
        /// <returns>String</returns>
        public string GetText(int nOffset, int nLength)
        {
            // An empty or null snippet is returned unchanged, whatever the offset and length.
            // Otherwise Substring throws when the range is out of bounds.
            return string.IsNullOrEmpty(_stSTSnippet) ? _stSTSnippet : _stSTSnippet.Substring(nOffset, nLength);
        }

        /// <summary>
        /// Inserts text at given position
        /// </summary>
        /// <param name="nOffset">Offset where to insert</param>
        /// <param name="stText">String to insert</param>
        public void Insert(int nOffset, string stText)
        {
            var stringBuilder = new StringBuilder();
            // Inserting into an empty or null snippet leaves it empty; the inserted text is
            // dropped.
            if (!string.IsNullOrEmpty(_stSTSnippet))
            {
                stringBuilder.Append(_stSTSnippet);
                stringBuilder.Insert(nOffset, stText);
            }
            _stSTSnippet = stringBuilder.ToString();
        }

        public void AppendEmptyLine(long nLineId)
        { }

        /// <summary>
        /// Removes nLength chars starting at nOffset
        /// </summary>
        /// <param name="nOffset">Offset where to start removing</param>
        /// <param name="nLength">Length of string to remove</param>
        public void Remove(int nOffset, int nLength)
        {
            if (!string.IsNullOrEmpty(_stSTSnippet))
            {
                var stringBuilder = new StringBuilder(_stSTSnippet);
                try
                {
                    stringBuilder.Remove(nOffset, nLength);
                    _stSTSnippet = stringBuilder.ToString();
                }
                catch (System.ArgumentException)
                { }
            }
        }

        /// <summary>
        /// The Text currently edited in the text-document
        /// </summary>
        public string Text { get => _stSTSnippet; set => _stSTSnippet = value; }

        //Line Id has to return dummy value
        public long GetLineId(int nLine)
        {
            return LINE_ID;
        }

        //Line Id has to return dummy value
        public int FindLineById(long nLineId)
        {
            return LINE_NUMBER;
        }

        /// <summary>
        /// Returns the tag pointer of the given line of the text document.
        /// Note: A text document must not load/save these tag pointers!
        /// </summary>
        /// <param name="nLine">Line</param>
        /// <returns>Returns pointer to tag</returns>
        public IArchivable GetLineTag(int nLine)
        {
             return _lineTag;
        }

        public void SetLineTag(int nLine, IArchivable tag)
        {
            _lineTag = tag;
        }
    }
}
