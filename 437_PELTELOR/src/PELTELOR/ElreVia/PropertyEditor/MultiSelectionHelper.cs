/*
 * Converts between views that support multiple selection ranges and views that only offer one
 * position and length. Both kinds are handled as sequences of SourceRange.
 */
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.PropertyEditor
{
    using PELTELOR.ElreVia.Core.Views;

    internal static class MultiSelectionHelper
    {
        /// <summary>
        /// Shared empty result, so GetSelection never returns null.
        /// </summary>
        private static readonly SourceRange[] EMPTY_SOURCERANGE_ARRAY = new SourceRange[0];

        internal static IEnumerable<SourceRange> GetSelection(IEditorView editorView)
        {
            if (editorView is ISupportsMultiSelection)
            {
                return ((ISupportsMultiSelection)editorView).GetSelection();
            }
            if (editorView != null)
            {
                long position;
                int length;
                editorView.GetSelection(out position, out length);
                // A position of -1 means nothing is selected. For example, position 10 and length
                // 5 become the single range (10, 5).
                if(position != -1L)
                {
                    return new SourceRange[]{new SourceRange(position, length)};
                }
                return EMPTY_SOURCERANGE_ARRAY;
            }
            return EMPTY_SOURCERANGE_ARRAY;
        }

        /// <summary>
        /// Null and a sequence with no items both count as empty. At most one element is
        /// enumerated.
        /// </summary>
        internal static bool IsSelectionEmpty(IEnumerable<SourceRange> selection)
        {
            if (selection != null)
            {
                foreach (var item in selection)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A multi-selection view receives the whole sequence. A single-selection view gets one
        /// range, or (-1, 0) when the selection is null or empty.
        /// </summary>
        internal static void Select(IEditorView editorView, IEnumerable<SourceRange> selection)
        {
            if (editorView is ISupportsMultiSelection)
            {
                ((ISupportsMultiSelection)editorView).Select(selection);
                return;
            }
            if (editorView != null)
            {
                long position = -1;
                int length = 0;
                if (selection!= null)
                {
                    // Each range overwrites the previous one, so the last range wins. For example,
                    // (3, 2) followed by (8, 4) gives Select(8, 4).
                    foreach (SourceRange sr in selection)
                    {
                        position = sr.Position;
                        length = sr.Length;
                    }
                }
                editorView.Select(position, length);
            }
        }
    }
}
