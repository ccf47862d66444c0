/*
 * Shares the root help file name, cached in a static field and reset by InvalidateCachedFolders,
 * and a factory that picks the help service. When the engine is an IEngine3 whose OEM
 * customization has a "Frame"/"OnlineHelpService" value, that GUID selects the component to
 * create; otherwise the local OnlineHelpService is used.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.OnlineHelp
{
    internal abstract class OnlineHelpCommon
    {
        internal static readonly Guid GUID_HELPCOMMANDCATEGORY
            = new Guid("{AB91AD5B-A221-457b-B0A7-04DEC62342CB}");

        private static string s_stOnlineHelpRootChm;

        internal static string OnlineHelpRootChm
        {
            get
            {
                // After InvalidateCachedFolders clears the field, the next read assigns the same
                // "plcdesigner.chm" again.
                if (s_stOnlineHelpRootChm == null)
                {
                    s_stOnlineHelpRootChm
                        = "plcdesigner.chm";
                }
                return s_stOnlineHelpRootChm;
            }
        }

        internal static IOnlineHelpService CreateOnlineHelpService()
        {
            if (!(SystemInstances.Engine is IEngine3)
                || !(((IEngine3)SystemInstances.Engine).OEMCustomization.HasValue("Frame", "OnlineHelpService")))
                return new Lanrovel.PlcDesigner.LESAdapter.Plugin.OnlineHelp.OnlineHelpService();
            // The stored customization value must be a Guid, or this cast throws
            // InvalidCastException.
            Guid guid
                = (Guid)((IEngine3)SystemInstances.Engine).OEMCustomization.GetValue("Frame", "OnlineHelpService");
            return (IOnlineHelpService)ComponentManager.Singleton.CreateInstance(guid);
        }

        internal static void InvalidateCachedFolders()
        {
            s_stOnlineHelpRootChm = null;
        }
    }
}
