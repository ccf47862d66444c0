using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication15 : IOnlineApplication14
	{
		/// <summary>
		/// Called before the monitoring cycle is starting
		/// </summary>
		event BeforeMonitoringCycleStartingEventHandler BeforeMonitoringCycleStarting;
	
		/// <summary>
		/// Called when the monitoring cycle is finished
		/// </summary>
		event AfterMonitoringCycleFinishedEventHandler AfterMonitoringCycleFinished;
		
		/// <summary>
		/// Called before the application is resetted
		/// </summary>
		event BeforeApplicationResetEventHandler BeforeApplicationReset;  	
	}
}
