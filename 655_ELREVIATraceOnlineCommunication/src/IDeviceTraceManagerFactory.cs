using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace ELREVIA.TraceOnlineCommunication
{
	// The system interfaces that DeviceTraceManagerFactory and TriggerLevelService implement; no
	// file declares them (the factory's SystemInterface attribute names this namespace).
	// Only the members the classes implement.
	[ReleasedInterface]
	public interface IDeviceTraceManagerFactory
	{
		IDeviceTraceManager6 CreateDeviceTraceManager(IOnlineDevice device, ITraceObjectFactory traceObjectFactory);

		ITriggerLevelService GetTriggerLevelService();
	}

	[ReleasedInterface]
	public interface ITriggerLevelService
	{
		bool IsTriggerLevelValid(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp);

		byte[] GetTriggerLevelRaw(string stTriggerLevel, TypeClass tcTrigger, Guid gdApp);
	}
}
