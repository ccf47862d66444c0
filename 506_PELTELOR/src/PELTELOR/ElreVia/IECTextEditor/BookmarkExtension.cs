/*
 * Draws a bookmark icon in the margin of every editor line that carries a bookmark, using a cached
 * set of physical line numbers. Initialize hooks text-change and bookmark set/cleared events, and
 * each of them rebuilds the set and repaints the margin only when the set differs from the cached
 * one. PaintValidLine fills the cache lazily on its first use. Uninitialize detaches the same
 * handlers and must follow Initialize.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal class BookmarkExtension : TextAreaExtension
    {
        /// <summary>
        /// Null until Initialize runs; PaintValidLine returns early while it is null.
        /// </summary>
        IECTextEditor _textEditor;

        /// <summary>
        /// Null means not yet computed; MaybeInvalidateBookmarkLinesAndRepaint replaces the whole
        /// set rather than changing it in place.
        /// </summary>
        HashSet<int> _bookmarkLines;

        public void Initialize(IECTextEditor textEditor)
        {
            if (textEditor == null)
            {
                throw new ArgumentNullException("textEditor");
            }

            _textEditor = textEditor;
            _textEditor.TextChanged += OnTextChanged;
            APEnvironment.BookmarkMgr.BookmarkSet += OnBookmarkSet;
            APEnvironment.BookmarkMgr.BookmarkCleared += OnBookmarkCleared;
        }

        public void Uninitialize()
        {
            // Dereferences _textEditor without a check, so calling this before Initialize throws.
            _textEditor.TextChanged -= OnTextChanged;
            APEnvironment.BookmarkMgr.BookmarkSet -= OnBookmarkSet;
            APEnvironment.BookmarkMgr.BookmarkCleared -= OnBookmarkCleared;
        }

        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

            if (_textEditor == null)
            {
                return;
            }

            if (!IsBookmarkLine(nPhysicalLine))
            {
                return;
            }

            // A 16x16 icon placed 2 pixels right of the line's start and 1 pixel below its top.
            Rectangle r = new Rectangle(nStart + 2, y + 1, 16, 16);
            Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.IECTextEditor.Resources.BookmarkSmall.ico");
            g.DrawIcon(icon, r);
        }

        private bool IsBookmarkLine(int line)
        {
            if (_bookmarkLines == null)
            {
                // The first paint builds the cache; events keep it current afterwards.
                _bookmarkLines = GetBookmarkLines(_textEditor);
            }
            return _bookmarkLines.Contains(line);
        }

        private void MaybeInvalidateBookmarkLinesAndRepaint()
        {
            HashSet<int> newBookmarkLines = GetBookmarkLines(_textEditor);
            if (_bookmarkLines == null || !_bookmarkLines.SetEquals(newBookmarkLines))
            {
                _bookmarkLines = newBookmarkLines;
                _textEditor.SynEdControl.MarginArea.Repaint();
            }
        }

        private static HashSet<int> GetBookmarkLines(IECTextEditor textEditor)
        {
            var bookmarkLines = new HashSet<int>();

            foreach (var b in APEnvironment.BookmarkMgr.GetBookmarksFast(textEditor.ProjectHandle, textEditor.ObjectGuid))
            {
                long id;
                short offset;
                // Only the line id from the split position is used, so any number of bookmarks on
                // one line collapse into a single entry.
                PositionHelper.SplitPosition(b.Position, out id, out offset);
                int line = textEditor.GetTextDocument(false).FindLineById(id);
                // Bookmarks whose line id resolves to a negative line are left out.
                if (line >= 0)
                {
                    bookmarkLines.Add(line);
                }
            }

            return bookmarkLines;
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            MaybeInvalidateBookmarkLinesAndRepaint();
        }

        private void OnBookmarkSet(object sender, BookmarkEventArgs e)
        {
            MaybeInvalidateBookmarkLinesAndRepaint();
        }

        private void OnBookmarkCleared(object sender, BookmarkEventArgs e)
        {
            MaybeInvalidateBookmarkLinesAndRepaint();
        }
    }
}
