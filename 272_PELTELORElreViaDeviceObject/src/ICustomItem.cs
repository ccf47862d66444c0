using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface defines a custom item.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface ICustomItem
    {
        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        /// <value>
        /// A string representing the item name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the data of the item.
        /// </summary>
        /// <value>
        /// A string representing the data.
        /// </value>
        string Data { get; }
    }
}
