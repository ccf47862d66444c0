/*
 * Factory for description converters: Name and FileFilter describe the handled format, and Create
 * returns a converter.
 */
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Factory for IDeviceDescriptionConverter components.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceDescriptionConverterFactory
    {
        string Name{get;}
        string FileFilter{get;}
        IDeviceDescriptionConverter Create();
    }
}
