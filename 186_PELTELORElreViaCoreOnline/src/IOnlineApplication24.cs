using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication24 : IOnlineApplication23
	{
        /// <summary>
        /// Controles the task, maintaining this property when selecting another OnlineApplication.
        /// </summary>
        Guid FlowControlTaskObjectGuid { get; set; }

        /// <summary>
        /// Controles the auto selection of tasks, maintaining this property when selecting another OnlineApplication.
        /// </summary>
        bool FlowControlAutoSelectTask { get; set; }
	}
}
