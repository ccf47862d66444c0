/*
 * Contract exposing a list of ConverterMessage entries through Messages.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceObject
{
    [ReleasedInterfaceAttribute]
    public interface IDeviceDescriptionConverterMessages
    {
        List<ConverterMessage> Messages { get; }
    }
}
