/*
 * Keeps icon handlers in a list sorted by position and, for a given navigator object, joins the
 * icons of all handlers in ascending position order. The registration order decides the icon
 * order, and the navigator rendering callback reads the result through GetIcons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.NavigatorControl;
using Lanrovel.PlcDesigner.Essential.Contracts;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Navigator
{
    class NavigatorControlIconManager
    {
        /// <summary>
        /// Keys for appended handlers start at int.MaxValue - 1000 = 2147482647 and count up by
        /// one, so any explicit position below that sorts before them.
        /// </summary>
        private int registeredIconHandlerLastIndex = int.MaxValue - 1000;
        private readonly SortedList<int, IIconForNavigatorControl> registeredIconHandler = new SortedList<int, IIconForNavigatorControl>();

        public void RegisterIconForNavigatorControl(IIconForNavigatorControl iconForNavigatorControl, int position)
        {
            if (position == -1) //append at end
            {
                registeredIconHandler.Add(registeredIconHandlerLastIndex++, iconForNavigatorControl);
                return;
            }
            // A duplicate explicit position throws here. An explicit key already taken by an
            // earlier append throws from SortedList.Add instead.
            if (registeredIconHandler.ContainsKey(position)) { throw new Exception("RegisterIconForNavigatorControl: Position already exist"); }
            registeredIconHandler.Add(position, iconForNavigatorControl);
        }

        public Icon[] GetIcons(IMetaObjectStub metaObject)
        {
            var allIcons = new List<Icon>();
            foreach (var handler in registeredIconHandler.Values)
            {
                var icons = handler.GetIcons(metaObject);
                if (icons != null)
                {
                    allIcons.AddRange(icons);
                }
            }

            // Handlers that return null were skipped above. When no icons were collected, the
            // result is null rather than an empty array.
            if (!allIcons.Any())
            {
                return null;
            }
            return allIcons.ToArray();
        }
    }
}
