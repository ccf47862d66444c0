/*
 * Immutable holder pairing an LXDDeviceModule with a slot name and an integer offset, all set once
 * through the constructor.
 */
using DorsaVo;

namespace Lanrovel.Adapters.Communication.Simulation
{
	public class DeviceModuleSlot
	{
		public LXDDeviceModule Module { get; private set; }

		public string SlotName { get; private set; }

		public int Offset { get; private set; }

		public DeviceModuleSlot(LXDDeviceModule lxdModule, string slotName, int offset)
		{
			Module = lxdModule;
			SlotName = slotName;
			Offset = offset;
		}
	}
}
