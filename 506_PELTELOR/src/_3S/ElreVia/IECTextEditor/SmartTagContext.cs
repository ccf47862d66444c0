using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TextDocument;

namespace _3S.ElreVia.IECTextEditor
{
    /// <summary>
    /// An implemenation of ISmartTagContext.
    /// </summary>
    public class SmartTagContext : ISmartTagContext
    {
        /// <summary>
        /// Every field is set once by the constructor and never written again, so a context is a
        /// fixed snapshot of the editor at the moment the hint was triggered.
        /// </summary>
        private int _nProjectHandle;
        private Guid _guidObject;
        private ITextDocument _textDocument;
        private OnlineState _onlineState;
        private bool _bIsDeclaration;
        /// <summary>
        /// Holds only the text of the triggering line; LineStart gives its offset in the document,
        /// so a document offset is LineStart plus a position in this string.
        /// </summary>
        private string _stLine;
        private int _nLineStart;
        /// <summary>
        /// Relative to Line, not to the document: a caret after the third character of Line is 3,
        /// whatever LineStart is.
        /// </summary>
        private int _nCaretPos;
        /// <summary>
        /// Copied as given without checks; whether the selection bounds are document offsets or
        /// line positions is left to the caller, and SelectionEnd is documented as inclusive.
        /// </summary>
        private int _nSelStart;
        private int _nSelEnd;

        /// <summary>
        /// Initializes a new instance of the SmartTagContext class.
        /// </summary>
        public SmartTagContext(int nProjectHandle, Guid objectGuid, ITextDocument textDocument, OnlineState onlineState, 
        bool bIsDeclaration, int nLineStart, string stLine, int nCaretPos, int nSelStart, int nSelEnd)
        {
            // No argument is validated, so a null document or line, or a caret outside Line,
            // reaches every hint provider unchanged.
            _nProjectHandle = nProjectHandle;
            _guidObject = objectGuid;
            _textDocument = textDocument;
            _onlineState = onlineState;
            _bIsDeclaration = bIsDeclaration;
            _nLineStart = nLineStart;
            _stLine = stLine;
            _nCaretPos = nCaretPos;
            _nSelStart = nSelStart;
            _nSelEnd = nSelEnd;
        }

        /// <summary>
        /// ISmartTagContext.ProjectHandle - the handle of the containing project.
        /// </summary>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>
        /// ISmartTagContext.ObjectGuid - the guid of the containing object.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _guidObject; }
        }

        /// <summary>
        /// ISmartTagContext.TextDocument - the focused text document.
        /// </summary>
        public ITextDocument TextDocument
        {
            get { return _textDocument; }
        }
        
        /// <summary>
        /// ISmartTagContext.OnlineState - the focused text document's online state.
        /// </summary>
        public OnlineState OnlineState
        {
            get { return _onlineState; }
        }

        /// <summary>
        /// ISmartTagContext.IsDeclaration - cursor within variable declaration.
        /// </summary>
        public bool IsDeclaration
        {
            get { return _bIsDeclaration; }
        }
        
        /// <summary>
        /// ISmartTagContext.LineStart - the start offset of the line containing the trigger.
        /// </summary>
        public int LineStart
        {
            get { return _nLineStart; }
        }

        /// <summary>
        /// ISmartTagContext.Line - the line content containing the trigger.
        /// </summary>
        public string Line
        {
            get { return _stLine; }
        }

        /// <summary>
        /// ISmartTagContext.CaretPosition - the current caret position in Line.
        /// </summary>
        public int CaretPosition
        {
            get { return _nCaretPos; }
        }

        /// <summary>
        /// ISmartTagContext.SelectionStart - the start of the source text selection (if any).
        /// </summary>
        public int SelectionStart
        {
            get { return _nSelStart; }
        }

        /// <summary>
        /// ISmartTagContext.SelectionEnd - the end (inclusive) of the source text selection (if any).
        /// </summary>
        public int SelectionEnd
        {
            get { return _nSelEnd; }
        }
    }
}
