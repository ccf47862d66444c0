using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.PluginAccess
{
    /// <summary>
    /// This class collects all functions accessing other plugins over the environment manager
    /// </summary>
    internal sealed class OnlineManagerAccess
    {
        /// <summary>
        /// Takes the online device of the application with the given id and casts it with as, so
        /// the result is null when that device does not implement IOnlineDevice9.
        /// </summary>
        internal static IOnlineDevice9 GetOnlineDevice(Guid gdOnlineApplication)
        {
            return APEnvironment.OnlineMgr.GetApplication(gdOnlineApplication).OnlineDevice as IOnlineDevice9;
        }

        /// <summary>
        /// Private constructor so the static helpers are used without creating an instance.
        /// </summary>
        private OnlineManagerAccess()
        {
        }
    }
}
