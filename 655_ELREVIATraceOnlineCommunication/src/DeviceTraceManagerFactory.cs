/*
 * Factory registered under a fixed type guid that returns a new TraceOnlineManager for the given
 * device and trace object factory, and a new TriggerLevelService on each request; it holds no
 * state.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace ELREVIA.TraceOnlineCommunication
{
	[TypeGuid("{0f43e4b6-d1c1-4574-838e-405eb59a52b1}")]
	[SystemInterface("ELREVIA.TraceOnlineCommunication.IDeviceTraceManagerFactory")]
	public class DeviceTraceManagerFactory : IDeviceTraceManagerFactory
	{
		public IDeviceTraceManager6 CreateDeviceTraceManager(IOnlineDevice device, ITraceObjectFactory traceObjectFactory)
		{
			return new TraceOnlineManager(device, traceObjectFactory);
		}

		public ITriggerLevelService GetTriggerLevelService()
		{
			return new TriggerLevelService();
		}
	}
}
