/*
 * Hands out the default navigator callbacks and event handlers as delegates bound to members of
 * Common. A navigator can therefore take over the shared filtering, rendering and event handling
 * without referencing Common directly.
 */
using System;
using ELREVIA.DefaultNavigators;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.DefaultNavigators
{
    [TypeGuid("{C3F74ABB-8DD5-4A0A-80E8-34FDBE66F02D}")]
    public class CommonDefaultNavigatorBehavior : ICommonDefaultNavigatorBehavior
    {
        /// <summary>
        /// Each property reads through to Common, so a change there reaches every navigator that
        /// uses these defaults.
        /// </summary>
        public NavigatorControlFilterCallback DefaultFilterCallback =>
            Common.FilterCallback;

        public NavigatorRenderingCallback DefaultRenderingCallback =>
            Common.RenderingCallback;

        public EventHandler DefaultPerformActionHandler =>
            Common.OnPerformAction;

        public EventHandler DefaultSelectionChangedHandler =>
            Common.OnSelectionChanged;

        public EventHandler DefaultFocusEnterHandler =>
            Common.OnFocusEnter;

        public EventHandler DefaultPopupContextMenuHandler =>
            Common.OnPopupContextMenu;
    }
}
