using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin
{
    /// <summary>
    /// Helpers the LES adapter's files share: the check of the plug-ins it needs, the designer's
    /// main form and dialog font, the module connectors below an LES connector.
    /// </summary>
    internal static class Helper
    {
        private static Font fontLesDialogs;

        /// <summary>
        /// The LES adapter works with the utilities, essential, parameter and engineering-system
        /// plug-ins; without one of them it stays unstarted.
        /// </summary>
        internal static bool AreAllReferencedPlugInsAvailable()
        {
            return APEnvironment.LanrovelUtilities != null && APEnvironment.LanrovelEssential != null
                && APEnvironment.LanrovelParameter != null && APEnvironment.EngineeringSystemProvider != null;
        }

        /// <summary>The designer's main window (the owner of the LES dialogs and its wait cursor).</summary>
        internal static Form PlcDesignerForm
        {
            get
            {
                PELTELOR.ElreVia.Core.Views.IWinFormWrapper frameForm = SystemInstances.FrameForm;
                return frameForm == null ? null : Control.FromHandle(frameForm.Handle) as Form;
            }
        }

        /// <summary>The font of the LES tab pages: the dialog font of the system.</summary>
        internal static Font FontLesDialogs
        {
            get { return fontLesDialogs ?? (fontLesDialogs = SystemFonts.DialogFont); }
        }

        /// <summary>
        /// The LES connectors of the device modules plugged below the connector, in the order of
        /// the connector's adapters and their slots (empty slots are skipped).
        /// </summary>
        internal static IEnumerable<IConnector> GetDeviceModuleConnectorsWithLesParameterList(LesDevice lesDevice, IConnector connector)
        {
            int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            foreach (IAdapter adapter in connector.Adapters)
            {
                foreach (Guid moduleGuid in adapter.Modules)
                {
                    if (moduleGuid == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(projectHandle, moduleGuid))
                        continue;
                    var deviceModule = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, moduleGuid).Object as IDeviceObject;
                    IConnector moduleConnector = APEnvironment.LanrovelLesAdapter.GetConnectorWithLesParameterList(deviceModule);
                    if (moduleConnector != null)
                        yield return moduleConnector;
                }
            }
        }
    }
}
