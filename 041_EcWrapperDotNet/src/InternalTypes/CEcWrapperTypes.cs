/*
 * Translates between native-layout SDN_ structures and the public DN_ types of the wrapper, and
 * decodes raw notification buffers from unmanaged memory into those public objects. Conv does the
 * core work: it derives a target type name from the source type name, creates that type by
 * reflection, and copies same-named public fields through CopyFields. CopyFields calls Conv again
 * on each field value, so nested structures are converted as well. ConvNotificationData and
 * ConvRasNotificationData read a code-specific layout from a pointer with Marshal.PtrToStructure
 * and pass it through Conv; mailbox receive notifications go through a native parse call first.
 * The remaining helpers classify notification codes, copy raw byte buffers, reinterpret pinned
 * byte arrays as structures and pick a structure type for a master object index.
 */
using System;
using System.Runtime.InteropServices;

using EcWrapperDotNet.InternalTypes;

namespace EcWrapperDotNet.InternalTypes
{
    /// <summary>
    /// Has only static members and no mutable state, so every result depends only on the arguments
    /// and on which types can be loaded.
    /// </summary>
    internal class CEcWrapperTypes
    {
        /// <summary>
        /// Type names that do not follow the DN_/SDN_ prefix rule. For an entry X, the public type
        /// is EcWrapperDotNet.X with no DN_ prefix, and the internal type is
        /// EcWrapperDotNet.InternalTypes.SDN_X. Conv checks this list before it tries the prefix
        /// rule.
        /// </summary>
        private static readonly string[] Specials =
        {
            "REGISTERRESULTS",
            "EC_T_IOCTLOPARMS"
        };

        /// <summary>
        /// Converts an object to its counterpart type in either direction. It works out the target
        /// type's full name, creates an instance and fills it field by field. Any object it cannot
        /// map or build is returned unchanged, so the result is either a new counterpart instance
        /// or the original argument.
        /// </summary>
        public static object Conv(object obj1)
        {

            // A null argument gives null. CopyFields also skips Conv for null field values, so
            // null fields reach the target as null.
            if (obj1 == null)
                return null;

            var srcType = obj1.GetType();

            // Only the simple type name drives the mapping; the source type's namespace plays no
            // part.
            var name = srcType.Name;
            // Enum values pass through unchanged. The target field must therefore have the very
            // same enum type, or CopyFields' SetValue will reject the value.
            if (srcType.IsEnum)
                return obj1;   // conversion error!!!

            // Stays empty unless an entry of Specials matches in either direction.
            var targetName = "";

            // Each entry is tested in both directions before moving on. Example: a type named
            // REGISTERRESULTS maps to EcWrapperDotNet.InternalTypes.SDN_REGISTERRESULTS, while
            // SDN_REGISTERRESULTS maps to EcWrapperDotNet.REGISTERRESULTS.
            foreach (var special in Specials)
            {
                if (name.Equals(special))
                {
                    targetName = "EcWrapperDotNet.InternalTypes.SDN_" + special;

                    break;
                }

                if (!name.Equals("SDN_" + special)) continue;
                targetName = "EcWrapperDotNet." + special;

                break;
            }

            // Prefix rule for all other names. Example: SDN_EC_T_WKCERR_DESC becomes
            // EcWrapperDotNet.DN_EC_T_WKCERR_DESC, and DN_EC_T_MBOXRCV becomes
            // EcWrapperDotNet.InternalTypes.SDN_EC_T_MBOXRCV. The SDN_ test must come first,
            // because an SDN_ name never starts with DN_ but would otherwise need separate
            // handling.
            if (targetName.Length <= 0)
            {
                if (name.StartsWith("SDN_"))
                {
                    targetName = name.Replace("SDN_", "EcWrapperDotNet.DN_");
                }
                else if (name.StartsWith("DN_"))
                {
                    targetName = name.Replace("DN_", "EcWrapperDotNet.InternalTypes.SDN_");
                }
                else
                {
                    // Names with neither prefix, such as primitives, strings and byte arrays, are
                    // returned as they are; this is what lets CopyFields call Conv on every field
                    // value.
                    return obj1;
                }
            }

            try
            {
                // The name carries no assembly, so Type.GetType looks only in the calling assembly
                // and the core library. Because throwOnError is true, a missing type throws here
                // and ends in the catch below instead of giving null.
                var targetType2 = Type.GetType(targetName, true);
                // The target needs a parameterless constructor. Value types always have one; a
                // class without one makes this call throw, which is caught below.
                var obj2 = Activator.CreateInstance(targetType2);
                
                // Exceptions raised inside CopyFields are caught by the same handler, for example
                // a SetValue type mismatch on a nested field. In that case the whole conversion
                // falls back to the original object.
                CopyFields(obj1, obj2);
                
                return obj2;
            }
            catch (System.Exception)
            {
                // On any failure the caller gets the source object back, so code that uses the
                // result cannot assume it has the target type.
                return obj1; // conversion error!!!
            }
        }

        /// <summary>
        /// Copies every public instance field of obj1 into the public instance field of obj2 with
        /// the same name. Each value is converted through Conv on the way. Target fields with no
        /// source match keep the default set by their constructor, and source fields with no target
        /// match are dropped.
        /// </summary>
        private static void CopyFields(object obj1, object obj2)
        {
            var srcType = obj1.GetType();
            var memberInfos1 = srcType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            
            var dstType = obj2.GetType();
            var memberInfos2 = dstType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            // Nested loops pair fields by name. The break stops at the first match, so each source
            // field is written at most once.
            foreach (var memberInfo1 in memberInfos1)
                foreach (var memberInfo2 in memberInfos2)
                {
                    if (!memberInfo1.Name.Equals(memberInfo2.Name)) continue;
                    
                    // GetValue boxes value-type fields, so the value assigned below is a copy and
                    // later changes to obj1 do not reach obj2.
                    var value = srcType.GetField(memberInfo1.Name).GetValue(obj1);
                    
                    if (value != null)
                    {
                        // This is the recursion point. Example: an SDN_ structure held in a field
                        // is turned into its DN_ counterpart before it is stored, so the
                        // conversion goes as deep as the fields do.
                        value = Conv(value);
                    }

                    // SetValue throws if the converted value cannot be assigned to the target
                    // field's type. Conv's catch handles that exception.
                    dstType.GetField(memberInfo2.Name).SetValue(obj2, value);

                    break;
                }
        }

        /// <summary>
        /// Returns its argument unchanged; no result conversion takes place.
        /// </summary>
        static public object ConvRes(object obj)
        {
            return obj;
        }

        /// <summary>
        /// Category of a notification code as returned by GetNotificationDataType; Default covers
        /// codes the switch does not list.
        /// </summary>
        public enum NotificationDataType : uint
        {
            Default = 0,
            Error = 1,
            Notify = 2,
        }

        /// <summary>
        /// Sorts each notification code into Notify or Error by an explicit case list. Codes not
        /// listed, such as MBOXRCV, fall to Default. New notification codes need a case here as
        /// well as one in ConvNotificationData.
        /// </summary>
        public static NotificationDataType GetNotificationDataType(DN_NotifyCode code)
        {
            switch (code)
            {
                case DN_NotifyCode.STATECHANGED:
                case DN_NotifyCode.ETH_LINK_CONNECTED:
                case DN_NotifyCode.SB_STATUS:
                case DN_NotifyCode.DC_STATUS:
                case DN_NotifyCode.DC_SLV_SYNC:
                case DN_NotifyCode.DCL_STATUS:
                case DN_NotifyCode.DCM_SYNC:
                case DN_NotifyCode.DCX_SYNC:
                case DN_NotifyCode.SLAVE_STATECHANGED:
                case DN_NotifyCode.SLAVES_STATECHANGED:
                case DN_NotifyCode.RAWCMD_DONE:
                case DN_NotifyCode.COE_TX_PDO:
                case DN_NotifyCode.SLAVE_PRESENCE:
                case DN_NotifyCode.SLAVES_PRESENCE:
                case DN_NotifyCode.REFCLOCK_PRESENCE:
                case DN_NotifyCode.MASTER_RED_STATECHANGED:
                case DN_NotifyCode.MASTER_RED_FOREIGN_SRC_MAC:
                case DN_NotifyCode.SLAVE_REGISTER_TRANSFER:
                case DN_NotifyCode.PORT_OPERATION:
                case DN_NotifyCode.SLAVE_IDENTIFICATION:
                    return NotificationDataType.Notify;
                case DN_NotifyCode.CYCCMD_WKC_ERROR:
                case DN_NotifyCode.MASTER_INITCMD_WKC_ERROR:
                case DN_NotifyCode.SLAVE_INITCMD_WKC_ERROR:
                case DN_NotifyCode.EOE_MBXSND_WKC_ERROR:
                case DN_NotifyCode.COE_MBXSND_WKC_ERROR:
                case DN_NotifyCode.FOE_MBXSND_WKC_ERROR:
                case DN_NotifyCode.FRAME_RESPONSE_ERROR:
                case DN_NotifyCode.SLAVE_INITCMD_RESPONSE_ERROR:
                case DN_NotifyCode.MASTER_INITCMD_RESPONSE_ERROR:
                case DN_NotifyCode.MBSLAVE_INITCMD_TIMEOUT:
                    return NotificationDataType.Error;
                case DN_NotifyCode.NOT_ALL_DEVICES_OPERATIONAL:
                case DN_NotifyCode.ETH_LINK_NOT_CONNECTED:
                case DN_NotifyCode.RED_LINEBRK:
                case DN_NotifyCode.STATUS_SLAVE_ERROR:
                    return NotificationDataType.Notify;
                case DN_NotifyCode.SLAVE_ERROR_STATUS_INFO:
                case DN_NotifyCode.SLAVE_NOT_ADDRESSABLE:
                case DN_NotifyCode.SOE_MBXSND_WKC_ERROR:
                case DN_NotifyCode.SOE_WRITE_ERROR:
                case DN_NotifyCode.MBSLAVE_COE_SDO_ABORT:
                    return NotificationDataType.Error;
                case DN_NotifyCode.CLIENTREGISTRATION_DROPPED:
                    return NotificationDataType.Notify;
                case DN_NotifyCode.RED_LINEFIXED:
                    return NotificationDataType.Notify;
                case DN_NotifyCode.FOE_MBSLAVE_ERROR:
                case DN_NotifyCode.MBXRCV_INVALID_DATA:
                case DN_NotifyCode.PDIWATCHDOG:
                case DN_NotifyCode.SLAVE_NOTSUPPORTED:
                case DN_NotifyCode.SLAVE_UNEXPECTED_STATE:
                    return NotificationDataType.Error;
                case DN_NotifyCode.ALL_DEVICES_OPERATIONAL:
                    return NotificationDataType.Notify;
                case DN_NotifyCode.VOE_MBXSND_WKC_ERROR:
                case DN_NotifyCode.EEPROM_CHECKSUM_ERROR:
                case DN_NotifyCode.JUNCTION_RED_CHANGE:
                case DN_NotifyCode.SLAVES_UNEXPECTED_STATE:
                    return NotificationDataType.Error;
                case DN_NotifyCode.LINE_CROSSED:
                    return NotificationDataType.Notify;
                case DN_NotifyCode.SLAVES_ERROR_STATUS:
                case DN_NotifyCode.FRAMELOSS_AFTER_SLAVE:
                case DN_NotifyCode.S2SMBX_ERROR:
                    return NotificationDataType.Error;
                case DN_NotifyCode.SB_MISMATCH:
                case DN_NotifyCode.SB_DUPLICATE_HC_NODE:
                    return NotificationDataType.Notify;
                case DN_NotifyCode.HC_DETECTADDGROUPS:
                case DN_NotifyCode.HC_PROBEALLGROUPS:
                case DN_NotifyCode.HC_TOPOCHGDONE:
                    return NotificationDataType.Notify;
                default:
                    return NotificationDataType.Default;
            }
        }

        /// <summary>
        /// Decodes the payload at pbyInBuf for the given code. Most codes read one structure of a
        /// code-specific native layout and convert it with Conv. Some read a single 32-bit value,
        /// and some return null without touching the pointer. The layout chosen here must match
        /// what the native side wrote, since PtrToStructure trusts the pointer and the size of the
        /// type.
        /// </summary>
        public static object ConvNotificationData(DN_NotifyCode code, IntPtr pbyInBuf)
        {
            switch (code)
            {
                case DN_NotifyCode.STATECHANGED:
                    // Common pattern: copy the native structure into a managed SDN_ object, then
                    // let Conv turn it into the public DN_ object.
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_STATECHANGE)));
                case DN_NotifyCode.ETH_LINK_CONNECTED:
                    // Codes that return null read nothing from pbyInBuf, so these notifications
                    // carry no decoded payload for the caller.
                    return null;
                case DN_NotifyCode.SB_STATUS:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SB_STATUS_NTFY_DESC)));
                case DN_NotifyCode.DC_STATUS:
                    // Reads four bytes as a signed int and casts them to uint in the default
                    // unchecked context. Example: bytes holding -1 come back as 4294967295.
                    return (uint)Marshal.ReadInt32(pbyInBuf);
                case DN_NotifyCode.DC_SLV_SYNC:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_DC_SYNC_NTFY_DESC)));
                case DN_NotifyCode.DCL_STATUS:
                    return (uint)Marshal.ReadInt32(pbyInBuf);
                case DN_NotifyCode.DCM_SYNC:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_DCM_SYNC_NTFY_DESC)));
                case DN_NotifyCode.DCX_SYNC:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_DCX_SYNC_NTFY_DESC)));
                case DN_NotifyCode.SLAVE_STATECHANGED:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVE_STATECHANGED_NTFY_DESC)));
                case DN_NotifyCode.SLAVES_STATECHANGED:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVES_STATECHANGED_NTFY_DESC)));
                case DN_NotifyCode.RAWCMD_DONE:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_RAWCMDRESPONSE_NTFY_DESC)));
                case DN_NotifyCode.COE_TX_PDO:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_TX_PDO_NTFY_DESC)));
                case DN_NotifyCode.SLAVE_PRESENCE:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVE_PRESENCE_NTFY_DESC)));
                case DN_NotifyCode.SLAVES_PRESENCE:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVES_PRESENCE_NTFY_DESC)));
                case DN_NotifyCode.REFCLOCK_PRESENCE:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_REFCLOCK_PRESENCE_NTFY_DESC)));
                case DN_NotifyCode.MASTER_RED_STATECHANGED:
                    return (uint)Marshal.ReadInt32(pbyInBuf);
                case DN_NotifyCode.MASTER_RED_FOREIGN_SRC_MAC:
                    return null;
                case DN_NotifyCode.SLAVE_REGISTER_TRANSFER:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVEREGISTER_TRANSFER_NTFY_DESC)));					
                case DN_NotifyCode.PORT_OPERATION:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_PORT_OPERATION_NTFY_DESC)));
                case DN_NotifyCode.SLAVE_IDENTIFICATION:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVE_IDENTIFICATION_NTFY_DESC)));
                case DN_NotifyCode.CYCCMD_WKC_ERROR:
                    // All working-counter error codes share the SDN_EC_T_WKCERR_DESC layout, as do
                    // SLAVE_NOT_ADDRESSABLE and the SoE and VoE send errors further down.
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_WKCERR_DESC)));
                case DN_NotifyCode.MASTER_INITCMD_WKC_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_WKCERR_DESC)));
                case DN_NotifyCode.SLAVE_INITCMD_WKC_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_WKCERR_DESC)));
                case DN_NotifyCode.EOE_MBXSND_WKC_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_WKCERR_DESC)));
                case DN_NotifyCode.COE_MBXSND_WKC_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_WKCERR_DESC)));
                case DN_NotifyCode.FOE_MBXSND_WKC_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_WKCERR_DESC)));
                case DN_NotifyCode.FRAME_RESPONSE_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_FRAME_RSPERR_DESC)));
                case DN_NotifyCode.SLAVE_INITCMD_RESPONSE_ERROR:
                    // The init-command error layout is shared by the slave, master and
                    // mailbox-timeout cases, and also by SOE_WRITE_ERROR below.
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_INITCMD_ERR_DESC)));
                case DN_NotifyCode.MASTER_INITCMD_RESPONSE_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_INITCMD_ERR_DESC)));
                case DN_NotifyCode.MBSLAVE_INITCMD_TIMEOUT:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_INITCMD_ERR_DESC)));
                case DN_NotifyCode.NOT_ALL_DEVICES_OPERATIONAL:
                    return null;
                case DN_NotifyCode.ETH_LINK_NOT_CONNECTED:
                    return null;
                case DN_NotifyCode.RED_LINEBRK:
                    return null;
                case DN_NotifyCode.STATUS_SLAVE_ERROR:
                    return null;
                case DN_NotifyCode.SLAVE_ERROR_STATUS_INFO:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVE_ERROR_INFO_DESC)));
                case DN_NotifyCode.SLAVE_NOT_ADDRESSABLE:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_WKCERR_DESC)));
                case DN_NotifyCode.SOE_MBXSND_WKC_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_WKCERR_DESC)));
                case DN_NotifyCode.SOE_WRITE_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_INITCMD_ERR_DESC)));
                case DN_NotifyCode.MBSLAVE_COE_SDO_ABORT:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_MBOX_SDO_ABORT_DESC)));
                case DN_NotifyCode.CLIENTREGISTRATION_DROPPED:
                    return (uint)Marshal.ReadInt32(pbyInBuf);
                case DN_NotifyCode.RED_LINEFIXED:
                    return null;
                case DN_NotifyCode.FOE_MBSLAVE_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_MBOX_FOE_ABORT_DESC)));
                case DN_NotifyCode.MBXRCV_INVALID_DATA:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_MBXRCV_INVALID_DATA_DESC)));
                case DN_NotifyCode.PDIWATCHDOG:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_PDIWATCHDOG_DESC)));
                case DN_NotifyCode.SLAVE_NOTSUPPORTED:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVE_NOTSUPPORTED_DESC)));
                case DN_NotifyCode.SLAVE_UNEXPECTED_STATE:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVE_UNEXPECTED_STATE_DESC)));
                case DN_NotifyCode.ALL_DEVICES_OPERATIONAL:
                    return null;
                case DN_NotifyCode.VOE_MBXSND_WKC_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_WKCERR_DESC)));
                case DN_NotifyCode.EEPROM_CHECKSUM_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_EEPROM_CHECKSUM_ERROR_DESC)));
                case DN_NotifyCode.JUNCTION_RED_CHANGE:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_JUNCTION_RED_CHANGE_DESC)));
                case DN_NotifyCode.SLAVES_UNEXPECTED_STATE:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVES_UNEXPECTED_STATE_DESC)));
                case DN_NotifyCode.LINE_CROSSED:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_LINE_CROSSED_DESC)));
                case DN_NotifyCode.SLAVES_ERROR_STATUS:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVES_ERROR_DESC)));					
                case DN_NotifyCode.FRAMELOSS_AFTER_SLAVE:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_FRAMELOSS_AFTER_SLAVE_NTFY_DESC)));
                case DN_NotifyCode.S2SMBX_ERROR:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_S2SMBX_ERROR_DESC)));
                case DN_NotifyCode.SB_MISMATCH:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SB_MISMATCH_DESC)));
                case DN_NotifyCode.SB_DUPLICATE_HC_NODE:
                    // SB_DUPLICATE_HC_NODE reuses the mismatch layout of SB_MISMATCH.
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SB_MISMATCH_DESC)));
                case DN_NotifyCode.MBOXRCV:
                    {
                        // Zero-initialised header that the native parse call fills through ref,
                        // along with the three outputs declared below.
                        var mbxTfer = new SDN_EC_T_MBXTFER();
                        IntPtr pbyMbxTferDesc = IntPtr.Zero;
                        uint dwMaxDataLen = 0;
                        IntPtr pbyMbxTferDescData = IntPtr.Zero;

                        // Splits the raw buffer into four parts: the transfer header in mbxTfer, a
                        // pointer to a type-specific descriptor, the data length and a pointer to
                        // the data bytes. Every branch below depends on these outputs.
                        CEcWrapper.ecParseMbxTransferData(pbyInBuf, ref mbxTfer, ref pbyMbxTferDesc, ref dwMaxDataLen, ref pbyMbxTferDescData);

                        // Each branch copies the header through ConvMbxRcv and the raw bytes
                        // through ConvMbxTferData. Transfer types with a known descriptor layout
                        // also decode pbyMbxTferDesc into MbxData.
                        if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_SDO_DOWNLOAD)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            mboxRcv.MbxData = Conv(Marshal.PtrToStructure(pbyMbxTferDesc, typeof(SDN_EC_T_MBX_DATA_COE)));
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_SDO_UPLOAD)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            mboxRcv.MbxData = Conv(Marshal.PtrToStructure(pbyMbxTferDesc, typeof(SDN_EC_T_MBX_DATA_COE)));
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_GETODLIST)
                        {
                            // The object list, object description and entry description transfers
                            // carry only raw bytes, so MbxData keeps its default value.
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_GETOBDESC)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_GETENTRYDESC)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_EMERGENCY)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            mboxRcv.MbxData = Conv(Marshal.PtrToStructure(pbyMbxTferDesc, typeof(SDN_EC_T_COE_EMERGENCY)));
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.FOE_FILE_DOWNLOAD)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            mboxRcv.MbxData = Conv(Marshal.PtrToStructure(pbyMbxTferDesc, typeof(SDN_EC_T_MBX_DATA_FOE)));
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.FOE_FILE_UPLOAD)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            mboxRcv.MbxData = Conv(Marshal.PtrToStructure(pbyMbxTferDesc, typeof(SDN_EC_T_MBX_DATA_FOE)));
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.SOE_WRITEREQUEST)
                        {
                            // The SoE write and read requests and the VoE transfers likewise
                            // return only the raw bytes.
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.SOE_READREQUEST)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.SOE_EMERGENCY)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            mboxRcv.MbxData = Conv(Marshal.PtrToStructure(pbyMbxTferDesc, typeof(SDN_EC_T_SOE_EMERGENCY)));
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.SOE_NOTIFICATION)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            mboxRcv.MbxData = Conv(Marshal.PtrToStructure(pbyMbxTferDesc, typeof(SDN_EC_T_SOE_NOTIFICATION)));
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.VOE_MBX_WRITE)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.VOE_MBX_READ)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.AOE_WRITE)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            mboxRcv.MbxData = Conv(Marshal.PtrToStructure(pbyMbxTferDesc, typeof(SDN_EC_T_AOE_CMD_RESPONSE)));
                            return mboxRcv;
                        }
                        else if (mbxTfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.AOE_READ)
                        {
                            var mboxRcv = ConvMbxRcv(mbxTfer);
                            mboxRcv.MbxTferData = ConvMbxTferData(pbyMbxTferDescData, dwMaxDataLen);
                            mboxRcv.MbxData = Conv(Marshal.PtrToStructure(pbyMbxTferDesc, typeof(SDN_EC_T_AOE_CMD_RESPONSE)));
                            return mboxRcv;
                        }
                    }
                    // Reached only when the mailbox transfer type matches none of the branches
                    // above; those types give null.
                    return null;
                case DN_NotifyCode.HC_DETECTADDGROUPS:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_HC_DETECTALLGROUP_NTFY_DESC)));
                case DN_NotifyCode.HC_PROBEALLGROUPS:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_HC_DETECTALLGROUP_NTFY_DESC)));
                case DN_NotifyCode.HC_TOPOCHGDONE:
                    return (uint)Marshal.ReadInt32(pbyInBuf);
                // Unlisted notification codes give null, just like codes that carry no payload.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Copies the type, status, error code and transfer id from the native header into a new
        /// public object. The data and descriptor fields are left for ConvNotificationData to fill.
        /// </summary>
        internal static DN_EC_T_MBOXRCV ConvMbxRcv(SDN_EC_T_MBXTFER pMbxTfer)
        {
            var mbxRcv = new DN_EC_T_MBOXRCV();
            mbxRcv.eMbxTferType = pMbxTfer.eMbxTferType;
            mbxRcv.eTferStatus = pMbxTfer.eTferStatus;
            mbxRcv.dwErrorCode = pMbxTfer.dwErrorCode;
            mbxRcv.dwTferId = pMbxTfer.dwTferId;

            return mbxRcv;
        }

        /// <summary>
        /// Copies dwMaxDataLen bytes from unmanaged memory into a new managed array so the result
        /// no longer depends on the native buffer. A null pointer or zero length gives null instead
        /// of an empty array.
        /// </summary>
        public static byte[] ConvMbxTferData(IntPtr pbyMbxTferDescData, uint dwMaxDataLen)
        {
            if (pbyMbxTferDescData == IntPtr.Zero || dwMaxDataLen == 0)
            {
                return null;
            }

            try
            {
                // A length too large to allocate or to cast to int raises an exception here or in
                // Marshal.Copy. The catch turns that into null.
                var bytes = new byte[dwMaxDataLen];
                Marshal.Copy(pbyMbxTferDescData, bytes, 0, (int)dwMaxDataLen);
                
                return bytes;
            }
            catch (System.Exception)
            {
                return null; // conversion error!!!
            }
        }

        /// <summary>
        /// Decodes remote-access notification payloads by code and converts them through Conv.
        /// REGISTER and UNREGISTER share one layout, and the three memory-related codes share
        /// another. Any other code gives null without reading the pointer.
        /// </summary>
        public static object ConvRasNotificationData(DN_RasNotifyCode code, IntPtr pbyInBuf)
        {
            if (code == DN_RasNotifyCode.CONNECTION)
            {
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ATEMRAS_T_CONNOTIFYDESC)));
            }
            else if (code == DN_RasNotifyCode.REGISTER)
            {
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ATEMRAS_T_REGNOTIFYDESC)));
            }
            else if (code == DN_RasNotifyCode.UNREGISTER)
            {
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ATEMRAS_T_REGNOTIFYDESC)));
            }
            else if (code == DN_RasNotifyCode.MARSHALERROR)
            {
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ATEMRAS_T_MARSHALERRORDESC)));
            }
            else if (code == DN_RasNotifyCode.NONOTIFYMEMORY)
            {
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ATEMRAS_T_NONOTIFYMEMORYDESC)));
            }
            else if (code == DN_RasNotifyCode.STDNOTIFYMEMORYSMALL)
            {
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ATEMRAS_T_NONOTIFYMEMORYDESC)));
            }
            else if (code == DN_RasNotifyCode.MBXNOTIFYMEMORYSMALL)
            {
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ATEMRAS_T_NONOTIFYMEMORYDESC)));
            }

            return null;
        }

        /// <summary>
        /// Reinterprets a byte array as an instance of type. The array must be at least
        /// GetSizeOfStructure(type) bytes long, because PtrToStructure reads that many bytes from
        /// its start.
        /// </summary>
        public static object ConvBytesToStructure(byte[] bytes, Type type)
        {
            // Pinning keeps the garbage collector from moving the array while PtrToStructure reads
            // from its raw address. The handle must be freed afterwards, or the array stays
            // pinned.
            var gcHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            var structure = Marshal.PtrToStructure(gcHandle.AddrOfPinnedObject(), type);

            gcHandle.Free();

            return structure;
        }

        /// <summary>
        /// Returns the unmanaged size of the type's layout, which can differ from its managed size.
        /// It is the length ConvBytesToStructure expects.
        /// </summary>
        public static int GetSizeOfStructure(Type type)
        {
            return Marshal.SizeOf(type);
        }

        /// <summary>
        /// Picks a structure type for an object index and returns a new default instance of it.
        /// Exact indexes are checked first, then inclusive ranges, and any index outside these sets
        /// gives null.
        /// </summary>
        public static object ConvMasterOdData(ushort wObIndex)
        {
            if (wObIndex == 0x2002)
            {
                return new SDN_EC_T_OBJ2002();
            }
            if (wObIndex == 0x2003)
            {
                return new SDN_EC_T_OBJ2003();
            }
            if (wObIndex == 0x2005)
            {
                return new SDN_EC_T_OBJ2005();
            }
            if (wObIndex == 0x2020)
            {
                return new SDN_EC_T_OBJ2020();
            }
            if (wObIndex == 0x2200)
            {
                return new SDN_EC_T_OBJ2200();
            }
            // Range bounds are inclusive. Example: 0x3000 and 0x3FFF both give SDN_EC_T_OBJ3XXX,
            // while 0x4000 matches nothing here.
            if (wObIndex >= 0x3000 && wObIndex <= 0x3FFF)
            {
                return new SDN_EC_T_OBJ3XXX();
            }
            if (wObIndex >= 0x8000 && wObIndex <= 0x8FFF)
            {
                return new SDN_EC_T_OBJ8XXX();
            }
            if (wObIndex >= 0x9000 && wObIndex <= 0x9FFF)
            {
                return new SDN_EC_T_OBJ9XXX();
            }
            if (wObIndex >= 0xA000 && wObIndex <= 0xAFFF)
            {
                return new SDN_EC_T_OBJAXXX();
            }

            if (wObIndex == 0xF000)
            {
                return new SDN_EC_T_OBJF000();
            }
            // Only the sixteen indexes 0xF020 through 0xF02F map here. Example: 0xF025 gives
            // SDN_EC_T_OBJF02X, while 0xF030 matches neither this range nor the next and returns
            // null.
            if (wObIndex >= 0xF020 && wObIndex <= 0xF02F)
            {
                return new SDN_EC_T_OBJF02X();
            }
            if (wObIndex >= 0xF040 && wObIndex <= 0xF04F)
            {
                return new SDN_EC_T_OBJF04X();
            }

            return null;
        }
    }
}
