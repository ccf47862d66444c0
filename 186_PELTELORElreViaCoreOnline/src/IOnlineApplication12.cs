using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// Represents a <see cref="IOnlineApplication"> Online Application</see>
    /// and adds support for individual flow control instrumentation.
    /// </summary>
    [ReleasedInterface()]
    public interface IOnlineApplication12 : IOnlineApplication11
    {
        /// <summary>
        /// En/Disables the collection of flow control data by the application.
        /// </summary>        
        bool FlowControlEnabled { get; set; }

        /// <summary>
        /// Notifies about changes to the <see cref="FlowControlEnabled"/> property.
        /// </summary>
        event EventHandler FlowControlEnabledChanged;
    }
}
