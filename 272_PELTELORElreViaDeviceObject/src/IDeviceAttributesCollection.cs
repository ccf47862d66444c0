using System.Collections;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface defines a collection of device attributes. An attribute is a simple key value pair consisting of an attribute name string and an attribute value string.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceAttributesCollection : ICollection
    {
        /// <summary>
        /// Gets or sets the <see cref="System.String"/> with the specified name.
        /// </summary>
        string this[string stAttributeName] { get; set;}
    }
}
