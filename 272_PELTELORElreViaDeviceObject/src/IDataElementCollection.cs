using System.Collections;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface defines a collection of data elements.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDataElementCollection : ICollection
    {
        /// <summary>
        /// Both positional and identifier lookup are offered; use Contains before a lookup by
        /// identifier.
        /// </summary>
        IDataElement this[int nIndex] {get;}
        IDataElement this[string stIdentifier] {get;}
        bool Contains(string stIdentifier);
    }
}
