/*
 * Navigator extension that adds the online state of safety applications to their tree-node text.
 * It supplies no filter, only a rendering callback. The callback ignores objects that are not
 * safety applications and applications that are not online. For an online one, it appends the
 * aborted or waiting-for-confirmation state in brackets.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineApplication
{
    /// <summary>
    /// Add further information to safety application groups in the navigator panel.
    /// </summary>
    [TypeGuid("{3BB66EB0-B84F-480b-8C44-A65018D0E667}")]
    public class SafetyNavigatorControlExtension : INavigatorControlExtension
    {
        #region Constructor

        public SafetyNavigatorControlExtension()
        {
        }

        #endregion

        #region INavigatorControlExtension Members

        /// <summary>
        /// Null tells the navigator that no extra filtering is added.
        /// </summary>
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            NavigatorControlFilterCallback callback = null;

            return callback;
        }

        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            // A new delegate to the static callback is created on every request.
            NavigatorRenderingCallback callback = new NavigatorRenderingCallback(RenderingCallback);

            return callback;
        }

        /// <summary>
        /// Displays additionally the state of the safety application in the text of the tree node.
        /// </summary>
        private static void RenderingCallback(INavigatorControl control, IMetaObjectStub metaObjectStub, object data,
                                             ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
        {
            // Call for each object -> check if it is a safety app
            if (typeof(ISafetyApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType) == false)
            {
                return;
            }

            // The object's GUID is used as the application GUID for the online checks.
            Guid appGuid = metaObjectStub.ObjectGuid;

            // Check state
            if (CommHelper.CheckIfSafetyAppIsOnline(appGuid))
            {
                // May be null; each use below checks for that first.
                SafetyOnlineApplication safetyStatusOnlineApp = CommHelper.GetSafetyStatusOnlineApp(appGuid);

                // Example: an aborted application named App1 is shown as App1 followed by the
                // lowercased exit text in square brackets.
                if ((safetyStatusOnlineApp != null) && (safetyStatusOnlineApp.SafetyOnlineAppState == SrtsOnlineApplicationState.ABORTED))
                {
                    stText = metaObjectStub.Name + " [" + ResourcesSK1.AppStateExit.ToLower() + "]";
                }

                // Any other state leaves stText unchanged. Colors, font style and icons are never
                // touched.
                if (safetyStatusOnlineApp != null)
                {
                    if (safetyStatusOnlineApp.SafetyOnlineAppState == SrtsOnlineApplicationState.ABORTED)
                    {
                        stText = metaObjectStub.Name + " [" + ResourcesSK1.AppStateExit.ToLower() + "]";
                    }
                    else if (safetyStatusOnlineApp.SafetyOnlineAppState == SrtsOnlineApplicationState.WAITING_FOR_CONFIRMATION)
                    {
                        stText = metaObjectStub.Name + " [" + Strings.WaitingForConfirmation.ToLower() + "]";
                    }
                }
            }
        }

        #endregion
    }
}
