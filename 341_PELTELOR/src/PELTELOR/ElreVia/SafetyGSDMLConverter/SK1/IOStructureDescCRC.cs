/*
 * Hashes an IOStructureDesc's counts into a PROFIsafe-style CRC starting from zero, with every
 * multi-byte value fed high byte first. VERSION2 yields a 32-bit CRC that also covers the version
 * byte and the U8U8 and DInt counts, while any other version yields a 16-bit CRC without them. The
 * AddData order is fixed, and reordering or skipping a call changes the result.
 */
using System;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    internal static class IOStructureDescCRC
    {
        internal static UInt32 CreateCRC(IOStructureDesc desc)
        {
            // Only VERSION2 selects 32-bit mode; every other version value uses 16 bits.
            bool b32bit = desc.Version == IOStructureDesc.VERSION2;

            ProfiSafeCRCCalculator iCRC = new ProfiSafeCRCCalculator(0, b32bit, bigEndian: true);

            if (b32bit)
            {
                // Version is a byte, so it is added as a single byte without any endianness
                // handling.
                iCRC.AddData(desc.Version);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            // Each UInt16 count contributes two bytes, most significant first, so 0x0102 is hashed
            // as 0x01 then 0x02.
            iCRC.AddData(desc.InAddressRange);
            iCRC.AddData(desc.CountInputBytesComposite);


            if (b32bit)
            {
                iCRC.AddData(desc.CountInputBytesU8U8);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            iCRC.AddData(desc.CountInputChannelsBoolMax);
            iCRC.AddData(desc.CountInputBytesBoolMax);
            iCRC.AddData(desc.CountInputChannelsInt);


            if (b32bit)
            {
                iCRC.AddData(desc.CountInputChannelsDInt);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            iCRC.AddData(desc.CountInputChannelsReal);

            iCRC.AddData(desc.OutAddressRange);
            iCRC.AddData(desc.CountOutputBytesComposite);


            if (b32bit)
            {
                iCRC.AddData(desc.CountOutputBytesU8U8);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            iCRC.AddData(desc.CountOutputChannelsBool);
            iCRC.AddData(desc.CountOutputBytesBool);
            iCRC.AddData(desc.CountOutputChannelsInt);


            if (b32bit)
            {
                iCRC.AddData(desc.CountOutputChannelsDInt);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            iCRC.AddData(desc.CountOutputChannelsReal);

            // The CRC width matches the mode set at construction; the 16-bit result is widened to
            // the UInt32 return type.
            if (b32bit)
            {
                return iCRC.Crc32;
            }
            else
            {
                return iCRC.Crc16;
            }
        }
    }
}
