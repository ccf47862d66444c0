using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Enhances <see cref="IGateway">IGateway</see> by the possibility to control the communication timeout
	/// that is to be used when resolving device addresses that are usually addressing device networks.
	/// </summary>
	[ReleasedInterface()]
	public interface IGateway3 : IGateway2
	{
		/// <summary>
		/// This method needs to be explicitly called directly before a call to the asynchronous BeginResolve*
		/// methods. It must be called exactly *once*. It sets the amount of time remaining to complete the 
		/// resolve of a device address. The available time will be readjusted depending on the internal 
		/// phases (retries) of the resolve operation and the number of known and expected device networks
		/// ("drivers").
		/// </summary>
		void FinishResolveOperation(uint uiRemainingTimeoutMs, AdjustTimeoutUseCase useCase);
	}
}
