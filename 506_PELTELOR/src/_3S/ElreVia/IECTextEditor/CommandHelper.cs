using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;


using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.POUEditor;



namespace _3S.ElreVia.IECTextEditor
{
    // The editor class, not the namespace _3S.ElreVia.IECTextEditor names from here.
    using IECTextEditor = PELTELOR.ElreVia.IECTextEditor.IECTextEditor;

    /// <summary>
    /// shared for all commands declared in this namespace, returns from UIHelper.GetFocusedUiElements<Control>().
    /// </summary>
    internal static class CommandHelper
    {
        /// <summary>
        /// Must stay equal to ToggleInlineMonitoringCommand.TEXT_COMMAND_CATEGORY.
        /// </summary>
        internal static readonly Guid TEXT_COMMAND_CATEGORY = new Guid("{457ACEE4-2A8F-4ea1-A351-8FA9A7A982D3}");

        /// <summary>
        /// iterates over all UiElements with the requested type out of
        /// UIHelper.GetFocusedUiElements<Control>(),
        /// and checks if any of them is IECTextEditor
        /// </summary>
        internal static bool IsActiveEditorIecTextEditor()
        {
            foreach (Control focusCandidate in UIHelper.GetFocusedUiElements<Control>())
            {
                if (focusCandidate is IECTextEditor)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// returns true if no IECTextEditor is active
        /// or the buffer of the active one is read-only
        /// </summary>
        internal static bool IsBufferReadOnlyOrNotPresent()
        {
            // Focus is queried anew on each call; the result can change between Enabled and
            // ExecuteBatch.
            IECTextEditor textEditor = GetActiveIecTextEditor();
            return textEditor == null || textEditor.SynEdControl.Buffer.ReadOnly;
        }

        /// <summary>
        /// Returns the currenty active IECTextEditor (out of UIHelper.GetFocusedUiElements<Control>())
        /// </summary>
        internal static IECTextEditor GetActiveIecTextEditor()
        {
            // The first IECTextEditor among the focused elements wins. It uses the same test as
            // IsActiveEditorIecTextEditor, so the two agree as long as focus does not change.
            foreach (Control focusCandidate in UIHelper.GetFocusedUiElements<Control>())
            {
                if (focusCandidate is IECTextEditor)
                {
                    return focusCandidate as IECTextEditor;
                }
            }
            return null;
        }
    }
}
