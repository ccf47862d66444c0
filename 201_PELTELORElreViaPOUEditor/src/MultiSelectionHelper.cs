/*
 * Lets callers treat every editor view as having a sequence of SourceRange selections. Views that
 * implement ISupportsMultiSelection are passed straight through. Other views have one position and
 * length pair: a position of -1 means no selection and becomes an empty array. When a sequence is
 * selected in such a view, only its last range is applied.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.POUEditor
{
    internal static class MultiSelectionHelper
    {
        /// <summary>
        /// Shared empty result, returned both for a null view and for a view that has no selection.
        /// </summary>
        private static readonly SourceRange[] EMPTY_SOURCERANGE_ARRAY = new SourceRange[] { };
        
        internal static IEnumerable<SourceRange> GetSelection(IEditorView editorView)
        {
            if(editorView is ISupportsMultiSelection)
            {
                return ((ISupportsMultiSelection)editorView).GetSelection();
            }
            else if(editorView != null)
            {
                long nPos;
                int nLen;
                editorView.GetSelection(out nPos, out nLen);
                // A position of -1 marks a single-selection view with nothing selected.
                if(nPos != -1)
                    return new SourceRange[] { new SourceRange(nPos, nLen) };
                return EMPTY_SOURCERANGE_ARRAY;
            }
            else
                return EMPTY_SOURCERANGE_ARRAY;
        }
        
        internal static bool IsSelectionEmpty(IEnumerable<SourceRange> selection)
        {
            if(selection != null)
            {
                // Returns at the first element, so the sequence is never enumerated past one item.
                foreach(SourceRange _ in selection)
                {
                    return false;
                }
            }
            return true;
        }

        internal static void Select(IEditorView editorView, IEnumerable<SourceRange> selection)
        {
            if(editorView is ISupportsMultiSelection)
            {
                ((ISupportsMultiSelection)editorView).Select(selection);
            }
            else if(editorView != null)
            {
                long nPos = -1;
                int nLen = 0;

                if(selection != null)
                {
                    // Each pass overwrites the values, so the last range wins. A null or empty
                    // sequence leaves -1 and 0, the same values GetSelection reads as no
                    // selection.
                    foreach(SourceRange r in selection)
                    {
                        nPos = r.Position;
                        nLen = r.Length;
                    }
                }
                editorView.Select(nPos, nLen);
            }
        }
    }
}
