using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides functionality regarding the device tracing to be done with a precompiled boot application in mind.
	/// </summary>
	[ReleasedInterface()]
	public interface IOfflineDeviceTraceManager
	{
		/// <summary>
		/// Returns if a given device trace trigger level is a valid using the boot application
		/// given by the application guid gdApp.
		/// </summary>
		/// <param name="stTriggerLevel">User preference for the trigger level</param>
		/// <param name="tcTrigger">Expected trigger type class</param>
		/// <param name="gdApp">Guid of the boot application to be used</param>
		bool IsTriggerLevelValid(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp);

		/// <summary>
		/// Returns the rawvalue of the given trigger level using the boot application given by the application guid gdApp.
		/// </summary>
		/// <param name="stTriggerLevel">User preference for the trigger level</param>
		/// <param name="tcTrigger">Expected trigger type class</param>
		/// <param name="gdApp">Guid of the boot application to be used</param>
		byte[] GetTriggerLevelRaw(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp);
	}
}
