using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>The columns of this tree table viewmodel</summary>
    internal enum HotkeysModelLogicalColumn
    {
        /// <summary>
        /// The order of these members is the logical column order of the hotkeys table.
        /// </summary>
        Key,
        ReactToKeyDown,
        Shift,
        Ctrl,
        Alt,
        ActionType,
        Action,
        Element,
        AccessRight
    }

    /// <summary>
    /// Raised with the hotkey node that the event concerns.
    /// </summary>
    public delegate void HotkeyEventHandler(HotkeysNode node);
    public delegate void ElementSelectionChangedEventHandler(object sender, ElementSelectionChangedEventArgs args);
    /// <summary>
    /// This delegate also exists under the same name in the PropertyViewCommon namespace; the two
    /// are separate types and cannot be assigned to each other.
    /// </summary>
    public delegate void GroupAndRightsEventHandler();

    /// <summary>
    /// Used by 'Online change service action' and 'Export HTML action'.
    /// </summary>
    public interface IObjectProvider
    {
        /// <summary>
        /// Looks up an object by project handle and object guid.
        /// </summary>
        IObject GetObject(int nProjectHandle, System.Guid gdObject);
    }
}
