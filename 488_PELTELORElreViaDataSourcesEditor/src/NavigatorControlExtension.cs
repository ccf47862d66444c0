/*
 * Adds a status icon to navigator tree nodes that stand for data source objects, and refreshes
 * those nodes when a data source's state changes. The navigator fetches the static Callback
 * through GetAdditionalRenderingCallback and calls it per node; the callback reads the object's
 * state from the data source controller and appends one icon. The constructor links the
 * controller's DataSourceStateChanged event to UpdateDecorations, which asks every navigator view
 * of the affected project to update that one node. No extra filtering is supplied.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectsWin;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    [TypeGuid("{77441F77-3649-4A71-A9A1-8FB463E6894D}")]
    public class NavigatorControlExtension : INavigatorControlExtension
    {
        // Icons to be used for decoration:
        private static readonly Icon ICON_EMPTY = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DataSourcesEditor.Resources.Empty.ico");
        private static readonly Icon ICON_MODULEERROR = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DataSourcesEditor.Resources.Module_Error.ico");
        private static readonly Icon ICON_MODULEOK = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DataSourcesEditor.Resources.Module_Ok.ico");
        private static readonly Icon ICON_MODULENOLICENSE = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DataSourcesEditor.Resources.Module_NoLicense.ico");
        private static readonly Icon ICON_MODULEUNKNOWN = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DataSourcesEditor.Resources.Module_Unknown.ico");

        /// <summary>
        /// Constructor 
        /// </summary>
        public NavigatorControlExtension()
        {
            // Each constructed instance adds its own handler, which passes the changed object's
            // project handle and guid on to UpdateDecorations.
            APEnvironment.DataSourceController.DataSourceStateChanged += (sender, e) => UpdateDecorations(e.ProjectHandle, e.ObjectGuid);
        }

        /// <summary>
        /// Get the callback for filtering
        /// </summary>
        /// <param name="control"> sending control </param>
        /// <returns> filter callback </returns>
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            // Returning null supplies no additional filter.
            return null;
        }

        /// <summary>
        /// Get the callback for rendering
        /// </summary>
        /// <param name="control"> sending control </param>
        /// <returns> rendering callback </returns>
        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            return new NavigatorRenderingCallback(Callback);
        }

        private static void Callback(INavigatorControl control, IMetaObjectStub mos, object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
        {
            // Icons that are already set on the node are copied first so this extension only
            // appends and keeps any existing decorations; a null array counts as empty.
            var decoratingIconsList = new List<Icon>();
            if (decoratingIcons != null)
            {
                decoratingIconsList.AddRange(decoratingIcons);
            }

            DataSourceState dataSourceState;
            // Objects excluded from the build get no status icon.
            if (!APEnvironment.LanguageModelMgr.IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid))
            {
                // The icon is added only for data source or data sources object types, and only
                // when the controller returns true with a state for the object.
                if ((typeof(IDataSourceObject).IsAssignableFrom(mos.ObjectType) || typeof(IDataSourcesObject).IsAssignableFrom(mos.ObjectType)) && APEnvironment.DataSourceController.GetDataSourceState(mos.ProjectHandle, mos.ObjectGuid, out dataSourceState))
                {
                    Icon iconToAdd = ICON_EMPTY;
                    // The order of the checks sets the priority Error, then Running, then
                    // NoLicense; for example, a state with both Error and Running set shows the
                    // error icon.
                    if ((dataSourceState & DataSourceState.Error) == DataSourceState.Error)
                    {
                        iconToAdd = ICON_MODULEERROR;
                    }
                    else if ((dataSourceState & DataSourceState.Running) == DataSourceState.Running)
                    {
                        iconToAdd = ICON_MODULEOK;
                    }
                    else if ((dataSourceState & DataSourceState.NoLicense) == DataSourceState.NoLicense)
                    {
                        iconToAdd = ICON_MODULENOLICENSE;
                    }
                    else
                    {
                        // None of the three flags is set, so the state is shown as unknown.
                        iconToAdd = ICON_MODULEUNKNOWN;
                    }
                    decoratingIconsList.Add(iconToAdd);
                }
            }

            // A new array is always assigned, and it is empty when no icons came in and none was
            // added.
            decoratingIcons = decoratingIconsList.ToArray();
        }

        private static void UpdateDecorations(int projectHandle, Guid objectGuid)
        {
            // Only navigator views showing the same project as the changed object are updated.
            var navigators = ((IEngine)APEnvironment.Engine).Frame.GetViews().OfType<INavigatorControl>()
                .Where(navigator => navigator.ProjectHandle == projectHandle);

            foreach (var navigator in navigators)
            {
                // Only the changed object's node is passed, not the whole tree.
                navigator.UpdateNodes(new Guid[] { objectGuid });
            }
        }
    }
}
