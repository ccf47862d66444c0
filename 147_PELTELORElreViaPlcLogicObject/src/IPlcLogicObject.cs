using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PlcLogicObject
{
    /// <summary>
    /// The object beneath a device that holds its applications; other parts find it by this type.
    /// </summary>
    [ReleasedInterface]
    public interface IPlcLogicObject : IObject
    {
        /// <summary>The name of the device the object belongs to (the trace object, 654, reads it).</summary>
        string DeviceName { get; }
    }
}
