/*
 * Turns the raw bytes of an AlarmNotification into a list of typed payload items. Read wraps
 * AlarmData in a ByteData reader and passes it to the USI-based Read for the first item, whose USI
 * comes from the notification itself. It then keeps reading a 16-bit USI followed by its item
 * while bytes remain. Both methods share the one reader, so each item starts where the previous
 * one stopped.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    static class AlarmPayload
    {
        internal static List<AlarmPayloadItem> Read(AlarmNotification alarm)
        {
            List<AlarmPayloadItem> items = new List<AlarmPayloadItem>();
            ByteData byteData = new ByteData(alarm.AlarmData, Core.Online.TargetByteOrder.Pritatro);
            // If the first USI is not recognised, the result is an empty list and the rest of the
            // data is never looked at.
            AlarmPayloadItem firstItem = Read(alarm.UserStructIdentifier, byteData);
            if (firstItem != null)
            {
                items.Add(firstItem);

                // Continues only while at least three bytes remain after Pos, so a trailing
                // remainder of two bytes or fewer is not taken as another USI. An unrecognised USI
                // yields null and is skipped, but its two bytes have already been consumed.
                while (byteData.Pos < (byteData.Bytes.Length - 2))
                {
                    ushort nextUSI = byteData.ReadUInt16();
                    AlarmPayloadItem nextItem = Read(nextUSI, byteData);
                    if (nextItem != null)
                        items.Add(nextItem);
                }
            }
            return items;
        }

        internal static AlarmPayloadItem Read(ushort usi, ByteData byteData)
        {
            // All three codes add to the one channelDiags list, so the extended and qualified
            // record types must be assignable to ChannelDiagnosisData.
            if (usi == 0x8000 || usi == 0x8002 || usi == 0x8003)     //Channel Diagnosis
            {
                DiagnosisItem item = new DiagnosisItem();
                item.USI = usi;
                ChannelDiagnosisData diag;
                ExtChannelDiagnosisData ediag;
                QualifiedChannelDiagnosisData qdiag;

                // Records are read until fewer than six bytes remain, so a channel diagnosis item
                // uses up almost all of the rest of the data. For example, with 20 bytes and Pos
                // at 2, reading continues while Pos is at most 14.
                while (byteData.Pos <= (byteData.Bytes.Length - 6))
                {
                    if (usi == 0x8000)
                    {
                        diag = ChannelDiagnosisData.Read(byteData);
                        item.channelDiags.Add(diag);
                    }
                    else if (usi == 0x8002)
                    {
                        ediag = ExtChannelDiagnosisData.Read(byteData);
                        item.channelDiags.Add(ediag);
                    }
                    else if (usi == 0x8003)
                    {
                        qdiag = QualifiedChannelDiagnosisData.Read(byteData);
                        item.channelDiags.Add(qdiag);
                    }
                }
                return item;
            }
            else if (usi == 0x8100)     //Maintenance
            {
                MaintenanceItem item = new MaintenanceItem();
                item.USI = usi;
                item.blockHeader = BlockHeader.Read(byteData);
                byteData.ReadBytes(2);  //reserved
                item.MaintenanceStatus = byteData.ReadUInt32();
                return item;
            }
            else if (usi == 0x8101)
            {
                //Request iPar Payload
                iParameterItem item = new iParameterItem();
                item.blockHeader = BlockHeader.Read(byteData);

                // Any other block type returns null, and the header bytes stay consumed.
                if (item.blockHeader.BlockType == 0x0F02)
                {
                    //iPar_Request_Header
                    byte spec_trans_ch = byteData.ReadByte();
                    byte sgnl_prptys_int = byteData.ReadByte();

                    item.iPar_Req_Header = byteData.ReadUInt32();
                    item.Max_Segm_Size = byteData.ReadUInt32();
                    item.Transfer_Index = byteData.ReadUInt32();
                    item.Total_iPar_Size = byteData.ReadUInt32();
                    return item;
                }
                return null;
            }
            else if(usi < 0x8000)
            {
                //Manufacturer Specific Diagnosis
                DiagnosisItem item = new DiagnosisItem();
                item.USI = usi;
                // Takes every remaining byte, so no further item can follow a
                // manufacturer-specific one.
                item.manufacturerData = byteData.ReadBytes((uint)(byteData.Bytes.Length - byteData.Pos));
                return item;
                
            }
            else
                return null;
        }
    }
}
