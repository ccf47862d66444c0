using DorsaVo;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Device.Description
{
    /// <summary>
    /// This class wraps a <see cref="LXDSlot"/> from an LanrovelXmlDescription-File
    /// to be handled from an assembly independent to the LanrovelXmlDescription-Format.
    /// </summary>
    internal class LxdSlotDescription : ISlotDescription
    {
        /// <summary>
        /// -1 marks a single slot; multiple slots get an index starting at 1.
        /// </summary>
        private readonly int dynamicOffset = -1;

        public LxdSlotDescription(LXDSlot lxdSlot)
        {
            LxdSlot = lxdSlot;
        }

        public LxdSlotDescription(LXDSlot lxdSlot, int offset)
        {
            LxdSlot = lxdSlot;
            dynamicOffset = offset;
        }

        /// <summary>
        /// Access to the lxd description from which this object is created.
        /// </summary>
        public LXDSlot LxdSlot
        {
            get; private set;
        }

        public string Id
        {
            get
            {
                string arrayIndex = "";
                if (dynamicOffset != -1)
                {
                    arrayIndex = "[" + dynamicOffset + "]";
                }
                // The %SlotIndex% placeholder becomes "[n]" for multiple slots and is removed for
                // single slots; for example "Slot%SlotIndex%" with offset 2 gives "Slot[2]".
                return LxdSlot.SlotName.Replace("%SlotIndex%", arrayIndex);
            }
        }

        public string SlotType
        {
            get { return LxdSlot.SlotType; }
        }

        public int Offset
        {
            get
            {
                // For multiple slots the running index replaces the offset from the description.
                if (dynamicOffset != -1)
                {
                    return dynamicOffset;
                }
                return LxdSlot.Offset;
            }
        }
    }
}
