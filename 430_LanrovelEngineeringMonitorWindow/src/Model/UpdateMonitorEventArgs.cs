/*
 * Wraps the parameter collection sent with a monitor window update event, keeping the
 * constructor's collection reference rather than a copy.
 */
using System;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.MonitorWindowManager.Contracts.Model
{
    public partial class UpdateMonitorEventArgs : EventArgs
    {
        public UpdateMonitorEventArgs(Collection<IParameter> listParameters)
        {
            Parameters = listParameters;
        }

        /// <summary>
        /// The setter is private, but the collection itself can still be changed, and it is null if
        /// the constructor received null.
        /// </summary>
        public Collection<IParameter> Parameters { get; private set; }
    }

}
