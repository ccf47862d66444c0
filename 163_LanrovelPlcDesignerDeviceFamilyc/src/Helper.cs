using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualObject;

namespace Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin
{
    class Helper
    {
        public  static List<IWebVisualizationObject> GetWebVisuConfigNodes(Guid guidApplication)
        {
            // Call ObjectManagerUtilities to get all IhmtamlConfigGuids 
            var handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Collects web visualization objects from the whole project; filtering by application
            // happens below.
            var visualiMetaOjectStubs = APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(handle, typeof(IWebVisualizationObject));
            var webVisuConfigList = new List<IWebVisualizationObject>();

            // Get only the methaObjects which belong to the application
            foreach (var visuConfigStub in visualiMetaOjectStubs)
            {
                // Determine the iOjects from the methaObjects
                var metaVisuConfig = APEnvironment.ObjectMgr.GetObjectToRead(
                    APEnvironment.Engine.Projects.PrimaryProject.Handle,
                    visuConfigStub.ObjectGuid);

                if (metaVisuConfig?.Object == null)
                {
                    continue;
                }
                // Only methaObjects which belong to the PLC shall be added to the application
                var webVisuObject = (IWebVisualizationObject)metaVisuConfig.Object;
                // Objects under another application are skipped, so a project with several
                // controllers only reports visus of the requested one.
                if (APEnvironment.LanrovelUtilities.Application.IsApplicationParent(guidApplication, metaVisuConfig))
                {
                    // Only methaObjects with valid HtmlFileName shall be added to the application
                    if (webVisuObject.ViewSettings.HtmFileName != null)
                    { 
                        webVisuConfigList.Add(webVisuObject);
                    }
                }
            }

            return webVisuConfigList;
        }
        
        /// <summary>
        /// Check if all plugins, referenced by this one, are available
        /// </summary>
        /// <returns></returns>
        internal static Boolean AreAllReferencedPlugInsAvailable()
        {
            // These three providers are injected as optional and may be null; the others are
            // required by the injection attributes.
            return ((APEnvironment.LanrovelUtilities != null) &&
                    (APEnvironment.LanrovelLesAdapter != null) &&
                    (APEnvironment.LanrovelEssential != null));
        }
    }
}
