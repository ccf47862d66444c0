using System;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Model;

namespace Lanrovel.Engineering.MonitorWindowManager.Contracts.Services
{
    public interface IMonitorWindowManager
    {
        /// <summary>
        /// Raised to make subscribed monitor windows refresh with the parameters in the event data.
        /// </summary>
        event EventHandler<UpdateMonitorEventArgs> UpdateMonitorWindow;
    }
}
