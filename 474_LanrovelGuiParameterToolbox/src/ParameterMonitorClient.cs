using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Keeps a client registered at the monitor it is given, so the monitor feeds it.
	/// </summary>
	internal static class ParameterMonitorClient
	{
		internal static void SetMonitor(IParameterMonitorClient client, ref IParameterMonitor monitor, IParameterMonitor value)
		{
			if (monitor == value)
			{
				return;
			}

			monitor?.Unregister(client);
			monitor = value;
			monitor?.Register(client);
		}
	}
}
