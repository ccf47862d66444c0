/*
 * Holds an immutable pairing of a device description with a category; the constructor is internal,
 * so only this assembly creates instances.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceRepository {
	public class PathToDeviceDescription {
		internal PathToDeviceDescription(IDeviceDescription deviceDescription, IDeviceCategory category) {
			_deviceDescription = deviceDescription;
			_category = category;
		}

		public IDeviceDescription DeviceDescription {
			get {return _deviceDescription;}
		}

		public IDeviceCategory Category {
			get {return _category;}
		}

		private readonly IDeviceDescription _deviceDescription;
		private readonly IDeviceCategory _category;
	}
}
