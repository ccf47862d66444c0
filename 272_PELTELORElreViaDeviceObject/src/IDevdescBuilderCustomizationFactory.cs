/*
 * Devdesc customization hook: GetMatch tests a converter factory Guid and device identification;
 * CustomizeDevdesc works on an XmlDocument with a stream.
 */
using PELTELOR.ElreVia.Core.Components;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    [ReleasedInterfaceAttribute]
    public interface IDevdescBuilderCustomizationFactory
    {
        bool GetMatch(System.Guid converterFactoryGuid, IDeviceIdentification identification);
        bool CustomizeDevdesc(XmlDocument xmlDoc, Stream stream);
    }
}
