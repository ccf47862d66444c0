/*
 * Plain holder of a converter factory, a converter and two separate device description lists, with
 * no behavior of its own.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class ReimportData
	{
		public IDeviceDescriptionConverterFactory factory;
		public IDeviceDescriptionConverter converter;
		public LList<IDeviceDescription> descriptions = new LList<IDeviceDescription>();
		public LList<IDeviceDescription> descriptionsExternalConverter = new LList<IDeviceDescription>();
	}
}
