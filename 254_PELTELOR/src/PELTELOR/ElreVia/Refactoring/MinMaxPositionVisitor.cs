/*
 * Tracks the earliest and latest points a syntax tree reaches in the document as pairs of line
 * number and in-line offset, ordered by line first and offset second. MinLineNo and MaxLineNo
 * start at the int extremes, so the first position sets both bounds. Positions whose id the
 * document cannot map to a line are skipped.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Determines the bounds of an exprement's source position.
    /// </summary>
    /// <remarks>
    /// We traverse the exprement and accumulate the minimum
    /// and maximum source positions of all exprements, that we encounter along the way.  
    /// </remarks>
    internal sealed class MinMaxPositionVisitor
        : AbstractMinMaxVisitor
    {
        #region Properties

        internal int MinLineNo { get; private set; }

        internal int MaxLineNo { get; private set; }

        #endregion

        #region Fields

        /// <summary>
        /// Each offset pairs with its bound's line number and decides only when lines tie; the
        /// maximum keeps the start offset of the last position, not its end.
        /// </summary>
        private short _maxLineOffset = short.MinValue;

        private short _minLineOffset = short.MaxValue;

        #endregion

        #region .ctor

        internal MinMaxPositionVisitor(ITextDocument textDocument, ISignature4 signature, IPreCompileContext9 precom)
            : base(textDocument, signature, precom)
        {
            MinLineNo = int.MaxValue;
            MaxLineNo = int.MinValue;
        }

        #endregion

        #region Methods

        protected override void Register(ISourcePosition position)
        {
            if (position == null)
            {
                return;
            }

            long positionId = position.Position;
            int lineNumber = TextDocument.FindLineById(positionId);
            if (lineNumber == -1)
            {
                return;
            }

            short positionOffset = position.PositionOffset;
            if (lineNumber < MinLineNo
                || (lineNumber == MinLineNo && positionOffset < _minLineOffset))
            {
                MinLineNo = lineNumber;
                _minLineOffset = positionOffset;
            }

            if (lineNumber > MaxLineNo
                || (lineNumber == MaxLineNo && positionOffset > _maxLineOffset))
            {
                MaxLineNo = lineNumber;
                _maxLineOffset = positionOffset;
            }
        }

        #endregion
    }
}
