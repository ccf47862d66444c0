using System.Collections;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface defines a collection of custom items.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface ICustomItemList : IList
    {
        /// <summary>
        /// Gets the custom item at position nIndex
        /// </summary>
        ICustomItem this[int nIndex] { get; }
    }

    /// <summary>
    /// Second revision of the custom item list, adding creation, removal and lookup by name.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface ICustomItemList2:ICustomItemList
    {
        /// <summary>
        /// Builds an item from raw data and inserts it at nIndex; the new item is returned.
        /// </summary>
        ICustomItem Add(string stData, int nIndex);

        /// <summary>
        /// Removes by item reference rather than by index.
        /// </summary>
        void Remove(ICustomItem item);

        /// <summary>
        /// Finds the custom item( s ) with the given name.
        /// </summary>
        /// <param name="stName">Name of the custom item.</param>
        /// <returns>An array of integers giving the (zero-based) index of each custom item with the given name in the collection.</returns>
        int[] FindCustomItems(string stName);
    }

    [ReleasedInterfaceAttribute]
    public interface ICustomItemList3:ICustomItemList2
    {
        /// <summary>
        /// Gives the items as a typed array, avoiding casts from IList.
        /// </summary>
        ICustomItem[] CustomItems { get; }

        /// <summary>
        /// Finds the custom item( s ) with the given name and namespace URI.
        /// </summary>
        /// <param name="stName">Name of the custom item.</param>
        /// <param name="stNameSpaceURI">NameSpace URI of the custom item.</param>
        /// <returns>An array of integers giving the (zero-based) index of each custom item with the given name in the collection.</returns>
        int[] FindCustomItems(string stName, string stNameSpaceURI);
    }
}
