using Lanrovel.Engineering.Parameter.Contracts.Model;
using System;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Source of parameter data for registered clients; Refresh pushes new data to the clients
	/// watching that parameter, and ReInitialize resets all registered clients.
	/// </summary>
	public interface IParameterMonitor
	{
		/// <summary>
		/// Registers the specified parameter monitor client.
		/// </summary>
		/// <param name="parameterMonitorClient">The parameter monitor client.</param>
		void Register(IParameterMonitorClient parameterMonitorClient);
		/// <summary>
		/// Unregisters the specified parameter monitor client.
		/// </summary>
		/// <param name="parameterMonitorClient">The parameter monitor client.</param>
		void Unregister(IParameterMonitorClient parameterMonitorClient);
		/// <summary>
		/// Refresh the data on any clients monitoring this parameter.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		void Refresh(IParameter parameter);

		/// <summary>
		/// Reinitializes parameter monitor clients.
		/// </summary>
		void ReInitialize();

		/// <summary>
		/// Occurs when [parameter notified].
		/// </summary>
		event EventHandler<ParameterResultEventArgs> ParameterNotified;
	}
}
