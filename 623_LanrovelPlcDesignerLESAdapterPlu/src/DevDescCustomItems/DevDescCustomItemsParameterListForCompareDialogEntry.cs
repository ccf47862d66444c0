/*
 * An entry keyed by index and subindex, which are fixed at construction. Ignore and the compare
 * window can be changed later and start as false and 0.
 */
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems
{
    internal class DevDescCustomItemsParameterListForCompareDialogEntry : IDevDescCustomItemsParameterListForCompareDialogEntry
    {
        public int  Index   { get; private set; }
        public int  SubIndex { get; private set; }
        public bool Ignore  { get; set; }

        /// <summary>
        /// Stays 0 until a caller assigns it, because the constructor does not set it.
        /// </summary>
        public int CompareWindowInIncrementsOfDeviceValue { get; set; }

        public DevDescCustomItemsParameterListForCompareDialogEntry(int index, int subIndex)
        {
            Index    = index;
            SubIndex = subIndex;
        }
    }
}
