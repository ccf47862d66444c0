using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    /// <summary>
    /// The real identification data record of a device (block type 0x0013): the modules and submodules it has
    /// plugged, by API, slot and subslot. Written from its readers (the device scanner and the scan devices). Block
    /// version 1.1 lists the APIs; version 1.0 has no API level and counts its slots as API 0.
    /// </summary>
    internal class RealIdentificationData
    {
        internal const ushort BlockTypeRealIdentificationData = 0x0013;

        internal class SubslotIdent
        {
            internal ushort subslot;
            internal uint submoduleIdentNr;
        }

        internal class SlotIdent
        {
            internal ushort slot;
            internal uint moduleIdentNr;
            internal List<SubslotIdent> subslots = new List<SubslotIdent>();
        }

        internal class APIIdent
        {
            internal uint api;
            internal List<SlotIdent> slots = new List<SlotIdent>();
        }

        internal BlockHeader BlockHeader { get; private set; }

        internal List<APIIdent> APIs { get; } = new List<APIIdent>();

        /// <summary>The record read from the data; null when it is no real identification data block or ends early.</summary>
        internal static RealIdentificationData Read(ByteData byteData)
        {
            try
            {
                RealIdentificationData data = new RealIdentificationData();
                data.BlockHeader = BlockHeader.Read(byteData);
                if (data.BlockHeader.BlockType != BlockTypeRealIdentificationData)
                    return null;
                if (data.BlockHeader.BlockVersionLow == 0)
                {
                    APIIdent api = new APIIdent();
                    ReadSlots(byteData, api);
                    data.APIs.Add(api);
                }
                else
                {
                    ushort numberOfAPIs = byteData.ReadUInt16();
                    for (int i = 0; i < numberOfAPIs; i++)
                    {
                        APIIdent api = new APIIdent();
                        api.api = byteData.ReadUInt32();
                        ReadSlots(byteData, api);
                        data.APIs.Add(api);
                    }
                }
                return data;
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        private static void ReadSlots(ByteData byteData, APIIdent api)
        {
            ushort numberOfSlots = byteData.ReadUInt16();
            for (int i = 0; i < numberOfSlots; i++)
            {
                SlotIdent slot = new SlotIdent();
                slot.slot = byteData.ReadUInt16();
                slot.moduleIdentNr = byteData.ReadUInt32();
                ushort numberOfSubslots = byteData.ReadUInt16();
                for (int j = 0; j < numberOfSubslots; j++)
                {
                    SubslotIdent subslot = new SubslotIdent();
                    subslot.subslot = byteData.ReadUInt16();
                    subslot.submoduleIdentNr = byteData.ReadUInt32();
                    slot.subslots.Add(subslot);
                }
                api.slots.Add(slot);
            }
        }
    }
}
