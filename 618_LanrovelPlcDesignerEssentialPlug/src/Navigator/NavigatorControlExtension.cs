/*
 * Hooks into the navigator control to add decorating icons to the objects it shows. The three Get
 * methods hand the control delegates to this class's own callbacks. The filter callback keeps
 * every object and the icon callback leaves the icon unchanged, so the only visible effect is in
 * rendering. Rendering asks the plugin's NavigatorControlIconManager for the object's icons and
 * appends them to the ones already set.
 */
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.NavigatorControl;
using Lanrovel.PlcDesigner.Essential.Plugin;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Navigator
{
    [TypeGuid("{A110A976-69A2-4534-94AC-AD2B0718351D}")]
    public class NavigatorControlExtension : INavigatorControlExtension2
    {
        #region INavigatorControlExtension Members
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            return new NavigatorControlFilterCallback(OnNavigatorControlFilterCallback);
        }

        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            return new NavigatorRenderingCallback(OnNavigatorRenderingCallback);
        }

        public NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control)
        {
            return new NavigatorIconCallback(OnNavigatorIconCallback);
        }
        #endregion //INavigatorControlExtension Members

        #region INavigatorControlExtension2 Members

        public void OnNavigatorIconCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref Image icon)
        {
        }

        public void OnNavigatorRenderingCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
        {
            // The cast succeeds only if the environment's LanrovelEssential is the plugin class.
            // All navigator controls share one icon manager, since the control argument is not
            // used here.
            var iconManager = ((plugin)APEnvironment.LanrovelEssential).NavigatorControlIconManager;
            var icons = iconManager.GetIcons(metaObject);
            // GetIcons returns null rather than an empty array when no handler gives icons, and
            // both cases leave decoratingIcons as it was.
            if (icons == null || icons.Length == 0)
            {
                return;
            }
            // Existing icons go first and the manager's icons after them, so icons set by the
            // control or other extensions keep their order. The ref array is replaced with a new
            // one rather than changed in place.
            var iconsList = new System.Collections.Generic.List<Icon>();
            iconsList.AddRange(decoratingIcons);
            iconsList.AddRange(icons);
            decoratingIcons = iconsList.ToArray();
        }

        public bool OnNavigatorControlFilterCallback(INavigatorControl control, IMetaObjectStub metaObject, object data)
        {
            // Returning true keeps every object in the tree.
            return true;
        }
        #endregion // INavigatorControlExtension2 Members
    }
}
