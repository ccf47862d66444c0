/*
 * Converts values between the wrapper's DN_ types and the interop SDN_ types, decodes native
 * notification buffers into those values, and moves struct arrays, text and process data between
 * managed memory and native memory. Conv is the central step: CreateInstanceName maps a short type
 * name to the other side's full name, CreateInstance builds an empty target, and CopyFields fills
 * it through GetMembers, GetMemberValue and SetMemberValue, calling Conv again on every field
 * value so nested structs and arrays convert too. The notification decoders read the native buffer
 * into an SDN_ struct with Marshal.PtrToStructure and pass it through Conv, so callers receive the
 * DN_ counterpart. The only shared state is the read-only Specials list; the struct-array, string
 * and process-data helpers stand alone and pin managed arrays only for the length of each native
 * copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using EcWrapperDotNet.InternalTypes;

// ReSharper disable once CheckNamespace
namespace EcWrapperDotNet
{
    /// <summary>
    /// Holds only static helpers. Its one field, Specials, lists the type names that the SDN_ to
    /// DN_ prefix rule cannot map, so CreateInstanceName maps them to fixed full names instead.
    /// </summary>
    internal class CEcWrapperTypes
    {
        //types that have to be converted and are not for test
        private static readonly string[] Specials =
        {
            "REGISTERRESULTS",
            "EC_T_IOCTLOPARMS"
        };

        /// <summary>
        /// conversion function for struct classes
        /// we use here the property of c# that we can copy matching fields between structs
        /// but only between unsigned and unsigned or signed and signed
        /// 
        /// i know... this works only if structs and classes have the same names for the types
        /// and the structs are copied only between msl dot net they are all named like their originals
        /// we just change the prefix SDN_ to DN_
        /// 
        /// an example:
        /// SDN_EC_T_DC_CONFIGURE -> DN_EC_T_DC_CONFIGURE
        /// 
        /// main core function
        /// </summary>
        /// <returns></returns>
        public static object Conv(object obj1)
        {
            // A null input yields null, so a null field stays null after CopyFields.
            if (obj1 == null)
                return null;
            // Only the short type name without namespace is used, so the mapping depends entirely
            // on the name's prefix; for an array type the name ends in "[]".
            var cls = obj1.GetType();
            var name = cls.Name;
            // Enums pass through unchanged, so the target field must declare the same enum type or
            // SetValue throws and the catch below returns the original object.
            if (cls.IsEnum)
                return obj1;
            // A null mapping means the name is neither a special nor prefixed, so primitives,
            // strings and byte arrays are returned as the same reference: a uint has the name
            // "UInt32" and comes back as is.
            var name2 = CreateInstanceName(name);
            if (name2 == null)
                return obj1;
            try
            {
                // Only arrays and lists of prefixed types take this branch; a single struct is not
                // an IList and falls through to the field copy.
                if (name.StartsWith("DN_") || name.StartsWith("SDN_"))
                {
                    var tmpList = obj1 as IList;
                    if (tmpList != null)
                    {
                        // An empty list converts to null, not to an empty array.
                        if (tmpList.Count == 0)
                            return null;
                        Array arrAsBytes = null;
                        // Each element converts on its own. The result array is created lazily
                        // from the first non-null converted element, so its element type is the
                        // mapped type; for example, three SDN_A items become a DN_A array of
                        // length 3. Null results leave their slot at the default.
                        for (var dwI = 0; dwI < tmpList.Count; dwI++)
                        {
                            var tmpItem = Conv(tmpList[dwI]);
                            if (tmpItem == null)
                                continue;
                            // If a later element converts to a different type than the first,
                            // SetValue throws and the catch returns the original list unchanged.
                            if (arrAsBytes == null)
                                arrAsBytes = Array.CreateInstance(tmpItem.GetType(), tmpList.Count);
                            arrAsBytes.SetValue(tmpItem, dwI);
                        }
                        // Every element converting to null makes the whole list convert to null.
                        if (arrAsBytes == null)
                            return null;
                        return arrAsBytes;
                    }
                }
                // The target is created empty and then filled by name; if the mapped type cannot
                // be found, CreateInstance throws and the catch returns obj1.
                var obj2 = CreateInstance(name2); //order of creating these two classes is relevant!!!!
                // The target is held as object, so for a struct it is a box, and setting fields
                // through reflection changes that box in place; that is why the filled value can
                // be returned directly.
                CopyFields(obj1, obj2);

                return obj2;
            }
            catch (Exception)
            {
                // Any failure during mapping, creation or field copy returns the input
                // unconverted, so a caller can only tell success by checking the returned type.
                return obj1;
            }
        }

        //conversion of the classname
        public static string CreateInstanceName(string name)
        {
            // Stays empty until a special name matches; an empty result sends the name to the
            // prefix rules below.
            var iName = "";

            // Specials map both ways with full names: "REGISTERRESULTS" becomes
            // "EcWrapperDotNet.InternalTypes.SDN_REGISTERRESULTS", and "SDN_REGISTERRESULTS"
            // becomes "EcWrapperDotNet.REGISTERRESULTS".
            foreach (var s in Specials)
            {
                if (name.Equals(s))
                {
                    iName = "EcWrapperDotNet.InternalTypes.SDN_" + s;
                    break;
                }
                else if (name.Equals("SDN_" + s))
                {
                    iName = "EcWrapperDotNet." + s;
                    break;
                }
            }
            if (iName.Length <= 0)
            {
                // Replace rewrites each occurrence of the prefix. Examples:
                // "SDN_EC_T_DC_CONFIGURE" gives "EcWrapperDotNet.DN_EC_T_DC_CONFIGURE", and
                // "DN_EC_T_DC_CONFIGURE" gives
                // "EcWrapperDotNet.InternalTypes.SDN_EC_T_DC_CONFIGURE". The SDN_ test runs first;
                // a name starting with "SDN_" does not start with "DN_", so the two branches never
                // overlap.
                if (name.StartsWith("SDN_"))
                    iName = name.Replace("SDN_", "EcWrapperDotNet.DN_");
                else if (name.StartsWith("DN_"))
                    iName = name.Replace("DN_", "EcWrapperDotNet.InternalTypes.SDN_");
                else
                    return null;
            }
            // The result carries a namespace but no assembly name, so Type.GetType in
            // CreateInstance finds the type only in the calling assembly or the core library.
            return iName;
        }

        //create instance from string, returns an object which can be copyfield-ed
        public static object CreateInstance(string name)
        {
            // Passing true to Type.GetType makes an unknown name throw instead of returning null,
            // and Conv catches that. Activator needs a parameterless constructor, which every
            // struct has; Conv never sends array names here because lists take the earlier branch.
            var obj = Activator.CreateInstance(Type.GetType(name, true));
            return obj;
        }

        //set value to a classe member which can be copyfield-ed
        public static bool SetMemberValue(object obj, string name, object value)
        {
            // Only public instance fields are searched, so properties and non-public fields can
            // never be set this way.
            var objType = obj.GetType();
            FieldInfo[] infos = objType.GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (var info in infos)
            {
                if (info.Name.Equals(name))
                {
                    // When obj is a boxed struct, the box itself is modified, so the caller sees
                    // the new value through the same reference. A value of the wrong type makes
                    // SetValue throw, which ends CopyFields and reaches Conv's catch.
                    objType.GetField(info.Name).SetValue(obj, value);
                    return true;
                }
            }
            // False means no public instance field has that exact, case-sensitive name.
            return false;
        }

        //get the value of an object member which can be copyfield-ed
        public static object GetMemberValue(object obj, string name)
        {
            // Uses the same field search as SetMemberValue, so both see the same set of names.
            var objType = obj.GetType();
            FieldInfo[] infos = objType.GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (var info in infos)
            {
                if (info.Name.Equals(name))
                {
                    return (objType.GetField(info.Name).GetValue(obj));
                }
            }
            // Null is returned both for a missing field and for a field whose value is null;
            // callers cannot tell the two apart.
            return null;
        }

        //get member names as strings of a class which can be copyfield-ed
        public static string[] GetMembers(object obj)
        {
            // Lists only public instance fields, which defines exactly what CopyFields transfers
            // between the two sides.
            var objType = obj.GetType();
            FieldInfo[] infos = objType.GetFields(BindingFlags.Public | BindingFlags.Instance);
            var names = new List<string>();
            foreach (var info in infos)
            {
                names.Add(info.Name);
            }
            return names.ToArray();
        }

        //copy the same fields of two objects (structs, classes)
        private static void CopyFields(object obj1, object obj2)
        {
            // Both name lists are taken before any copy, and fields are paired by exact name with
            // a nested scan; fields found in only one type are skipped and keep their default in
            // the target.
            var names1 = GetMembers(obj1); //get the member names
            var names2 = GetMembers(obj2); //get the member names
            foreach (var n1 in names1)
            {
                // Names are unique within a type, so the scan can stop at the first match.
                foreach (var n2 in names2)
                {
                    if (n1.Equals(n2))
                    {
                        // Each value converts recursively before it is stored, so a nested SDN_
                        // struct field becomes its DN_ counterpart, and an array of them becomes a
                        // DN_ array.
                        var val1 = GetMemberValue(obj1, n1);
                        if (val1 != null)
                            val1 = Conv(val1); //recursion !!!
                        // A null value is written as null, so a reference field in the target ends
                        // up null too.
                        SetMemberValue(obj2, n2, val1);
                        break;
                    }
                }
            }
        }

        //conversion of result structs and other (like void*-Converters)
        public static object ConvRes(object obj)
        {
            // Identity conversion: the same object is returned unchanged.
            return obj;
        }


        //custom marshalling is going on in the following section
        //conversion from MSL-dot-net-icall-aspects to c<-->c#-essentials (custom-marshalling)
        //structs, arrays, strings, pointers
        public static object CreateStructArray(object obj, uint length)
        {
            // The element type comes from the runtime type of obj, which must not be null, and
            // obj's contents are not read.
            var structtype = obj.GetType();
            var arrAsStructs = Array.CreateInstance(structtype, length);
            // Every slot gets a fresh default instance, so a class element type also yields a
            // fully populated array; a length of 3 gives three new instances, and 0 gives an empty
            // array.
            for (var dwI = 0; dwI < length; dwI++)
            {
                var dummy1 = Activator.CreateInstance(structtype);
                arrAsStructs.SetValue(dummy1, dwI);
            }
            return arrAsStructs;
        }

        /// <summary>
        /// Packs the marshalled form of each element back to back into one byte array, for passing
        /// to native code.
        /// </summary>
        public static byte[] ConvStructArrayToBytes(object obj)
        {
            // Null, non-list or empty input yields null, so no zero-length buffer is ever
            // returned.
            var objList = obj as IList;
            if ((objList == null) || (objList.Count == 0))
                return null;
            // The size comes from the first element's unmanaged layout and applies to every
            // element. For a 4-byte struct and 3 elements, dest is 12 bytes and element i starts
            // at byte i*4.
            var structSize = (uint)Marshal.SizeOf(objList[0].GetType());
            var dest = new byte[structSize * objList.Count];
            for (var dwI = 0; dwI < objList.Count; dwI++)
            {
                // Each element is marshalled into its own scratch buffer, then copied into its
                // slot in dest.
                var tmpArray = new byte[(int)structSize];
                Array.Copy(dest, dwI * structSize, tmpArray, 0, structSize);
                // Pinning keeps the scratch buffer from moving while StructureToPtr writes through
                // its raw address; false is passed because the buffer holds no earlier structure
                // to release.
                var handle = GCHandle.Alloc(tmpArray, GCHandleType.Pinned);
                Marshal.StructureToPtr(objList[dwI], handle.AddrOfPinnedObject(), false);
                handle.Free();
                Array.Copy(tmpArray, 0, dest, dwI * structSize, structSize);
            }
            return dest;
        }

        /// <summary>
        /// Reverses ConvStructArrayToBytes: obj supplies only the element type, taken from its
        /// first item, and the element count; its values are not read.
        /// </summary>
        public static object ConvStructArrayFromBytes(byte[] bytes, object obj)
        {
            var objList = obj as IList;
            if ((objList == null) || (objList.Count == 0))
                return null;
            var tmp1 = objList[0];
            var tmp2 = tmp1.GetType();
            // Element i is read from byte offset i*structSize, so bytes must hold at least
            // Count*structSize bytes or Array.Copy throws; 3 elements of 4 bytes need 12.
            var structSize = (uint)Marshal.SizeOf(tmp1.GetType());
            var ret = Array.CreateInstance(tmp2, objList.Count);
            for (var dwI = 0; dwI < objList.Count; dwI++)
            {
                var tmpArray = new byte[(int)structSize];
                Array.Copy(bytes, dwI * structSize, tmpArray, 0, structSize);
                var handle = GCHandle.Alloc(tmpArray, GCHandleType.Pinned);
                // PtrToStructure builds a new object from the pinned copy, so the result shares no
                // memory with bytes.
                var tmp3 = Marshal.PtrToStructure(handle.AddrOfPinnedObject(), tmp2);
                ret.SetValue(tmp3, dwI);
                handle.Free();
            }
            return ret;
        }

        /// <summary>
        /// Returns an empty string as the starting value of a char-array field;
        /// ConvCharArrayToBytes turns it into a zeroed buffer of the requested length.
        /// </summary>
        public static string CreateCharArray()
        {
            return "";
        }

        /// <summary>
        /// Produces a fixed-length buffer for a native char array; obj must not be null.
        /// </summary>
        public static byte[] ConvCharArrayToBytes(string obj, uint length)
        {
            // The buffer starts zeroed, so a shorter string leaves trailing zero bytes; with
            // length 8, "AB" gives 41 42 followed by six zeros.
            var array = new byte[length];
            if (obj.Length > 0)
            {
                // The text is encoded with code page 1252, then Encoding.Convert reads those bytes
                // as UTF-8 and writes them as ISO-8859-1; for ASCII text every step keeps the byte
                // values unchanged.
                var source = Encoding.GetEncoding(1252);
                var target = Encoding.GetEncoding("ISO-8859-1");
                var ucode = source.GetBytes(obj);
                var result = Encoding.Convert(Encoding.UTF8, target, ucode);
                // A result longer than length makes Array.Copy throw instead of cutting the text
                // short.
                Array.Copy(result, 0, array, 0, result.Length);
            }
            return array;
        }

        public static string ConvCharArrayFromBytes(byte[] bytes)
        {
            // Decodes the whole array and cuts it at the first zero byte through
            // ConvertMasterString and PatchString.
            return ConvertMasterStringFromBytes(bytes, 0, bytes.Length);
        }

        public static string ConvertMasterStringFromBytes(byte[] abyData, int dwOffset, int dwLen)
        {
            // Decodes only the slice from dwOffset of dwLen bytes with code page 1252; a slice
            // past the end of abyData throws.
            return ConvertMasterString(Encoding.GetEncoding(1252).GetString(abyData, dwOffset, dwLen));
        }

        public static string ConvertMasterString(string val)
        {
            // Runs the same 1252, UTF-8 and ISO-8859-1 byte chain as ConvCharArrayToBytes, then
            // decodes the result as ISO-8859-1 text.
            var source = Encoding.GetEncoding(1252);
            var target = Encoding.GetEncoding("ISO-8859-1");
            var ucode = source.GetBytes(val);
            var result = Encoding.Convert(Encoding.UTF8, target, ucode);
            // PatchString drops everything from the first NUL on, so fixed-size native buffers
            // come back without their zero padding.
            return PatchString(target.GetString(result));
        }

        public static string PatchString(string str)
        {
            // Null or empty input is returned as is, so callers may pass either.
            if (string.IsNullOrEmpty(str))
                return str;
            if (str.IndexOf('\0') != -1)
            {
                // Keeps only the text before the first NUL: "AB\0CD" becomes "AB", and a string
                // starting with NUL becomes empty.
                str = str.Substring(0, str.IndexOf('\0'));
            }
            return str;
        }

        /// <summary>
        /// Classes a notification code as an error, as a plain notification, or as unclassified.
        /// </summary>
        public enum NotificationDataType : uint
        {
            /// <summary>
            /// Default is 0 and is what GetNotificationDataType returns for any code not listed,
            /// including MBOXRCV.
            /// </summary>
            Default = 0,
            Error,
            Notify
        }
        /// <summary>
        /// The class comes from this table case by case, not from the code's name:
        /// STATUS_SLAVE_ERROR counts as Notify while TAP_LINK_STATUS counts as Error.
        /// </summary>
        public static NotificationDataType GetNotificationDataType(DN_NotifyCode code)
        {
            switch (code)
            {
                // Codes from here through CONFIG_LOAD are plain notifications.
                case DN_NotifyCode.STATECHANGED:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.ETH_LINK_CONNECTED:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SB_STATUS:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.DC_STATUS:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.DC_SLV_SYNC:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.DCL_STATUS:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.DCM_SYNC:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.DCX_SYNC:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SLAVE_STATECHANGED:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SLAVES_STATECHANGED:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.RAWCMD_DONE:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.COE_TX_PDO:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SLAVE_PRESENCE:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SLAVES_PRESENCE:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.REFCLOCK_PRESENCE:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.MASTER_RED_STATECHANGED:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.MASTER_RED_FOREIGN_SRC_MAC:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SLAVE_REGISTER_TRANSFER:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.PORT_OPERATION:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SLAVE_IDENTIFICATION:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.RELEASE_FORCED_PROCESSDATA:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SB_EEPROM_ACCESS_DENIED:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SB_SLAVE_IDENT_TIMEOUT:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.CONFIG_LOAD:
                    return NotificationDataType.Notify;

                // The working-counter, response and timeout codes that follow are classed as
                // Error.
                case DN_NotifyCode.CYCCMD_WKC_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.MASTER_INITCMD_WKC_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.SLAVE_INITCMD_WKC_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.EOE_MBXSND_WKC_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.COE_MBXSND_WKC_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.FOE_MBXSND_WKC_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.FRAME_RESPONSE_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.SLAVE_INITCMD_RESPONSE_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.MASTER_INITCMD_RESPONSE_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.MBSLAVE_INITCMD_TIMEOUT:
                    return NotificationDataType.Error;

                // The operational, link and line-break codes are Notify, even though their
                // neighbors are errors.
                case DN_NotifyCode.NOT_ALL_DEVICES_OPERATIONAL:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.ETH_LINK_NOT_CONNECTED:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.RED_LINEBRK:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.STATUS_SLAVE_ERROR:
                    return NotificationDataType.Notify;

                // From here on the classes alternate, so each code has to be checked in the table.
                case DN_NotifyCode.SLAVE_ERROR_STATUS_INFO:
                    return NotificationDataType.Error;

                case DN_NotifyCode.SLAVE_NOT_ADDRESSABLE:
                    return NotificationDataType.Error;

                case DN_NotifyCode.SOE_MBXSND_WKC_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.SOE_WRITE_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.MBSLAVE_COE_SDO_ABORT:
                    return NotificationDataType.Error;

                case DN_NotifyCode.CLIENTREGISTRATION_DROPPED:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.RED_LINEFIXED:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.FOE_MBSLAVE_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.MBXRCV_INVALID_DATA:
                    return NotificationDataType.Error;

                case DN_NotifyCode.PDIWATCHDOG:
                    return NotificationDataType.Error;

                case DN_NotifyCode.SLAVE_NOTSUPPORTED:
                    return NotificationDataType.Error;

                case DN_NotifyCode.SLAVE_UNEXPECTED_STATE:
                    return NotificationDataType.Error;

                case DN_NotifyCode.ALL_DEVICES_OPERATIONAL:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.VOE_MBXSND_WKC_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.EEPROM_CHECKSUM_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.JUNCTION_RED_CHANGE:
                    return NotificationDataType.Error;

                case DN_NotifyCode.SLAVES_UNEXPECTED_STATE:
                    return NotificationDataType.Error;

                case DN_NotifyCode.LINE_CROSSED:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SLAVES_ERROR_STATUS:
                    return NotificationDataType.Error;

                case DN_NotifyCode.FRAMELOSS_AFTER_SLAVE:
                    return NotificationDataType.Error;

                case DN_NotifyCode.S2SMBX_ERROR:
                    return NotificationDataType.Error;

                case DN_NotifyCode.BAD_CONNECTION:
                    return NotificationDataType.Error;

                case DN_NotifyCode.COMMUNICATION_TIMEOUT:
                    return NotificationDataType.Error;

                case DN_NotifyCode.TAP_LINK_STATUS:
                    return NotificationDataType.Error;

                case DN_NotifyCode.SB_MISMATCH:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.SB_DUPLICATE_HC_NODE:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.HC_DETECTADDGROUPS:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.HC_PROBEALLGROUPS:
                    return NotificationDataType.Notify;

                case DN_NotifyCode.HC_TOPOCHGDONE:
                    return NotificationDataType.Notify;

                // Unlisted codes, and any new enum values, fall back to Default rather than
                // throwing.
                default:
                    return NotificationDataType.Default;
            }
        }

        /// <summary>
        /// Decodes the native payload for a notification code: it reads a fixed SDN_ struct at
        /// pbyInBuf and converts it with Conv, reads a single 32-bit value, or returns null for
        /// codes that carry no payload here. pbyInBuf must point to at least as many bytes as the
        /// struct chosen for the code.
        /// </summary>
        public static object ConvNotificationData(DN_NotifyCode code, IntPtr pbyInBuf)
        {
            switch (code)
            {
                case DN_NotifyCode.STATECHANGED:
                    // PtrToStructure copies the native bytes into a new managed struct, so the
                    // result stays valid after the native buffer is released.
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_STATECHANGE)));

                // Null here means the code carries no decoded payload, the same value that
                // unlisted codes get.
                case DN_NotifyCode.ETH_LINK_CONNECTED:
                    return null;

                case DN_NotifyCode.SB_STATUS:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SB_STATUS_NTFY_DESC)));

                case DN_NotifyCode.DC_STATUS:
                    // The four bytes are read as a signed int and recast to uint, which keeps the
                    // bit pattern in the default unchecked context: the bytes FF FF FF FF read as
                    // -1 and return 4294967295.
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

                case DN_NotifyCode.RELEASE_FORCED_PROCESSDATA:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_RELEASE_FORCED_PROCESSDATA_NTFY_DESC)));

                case DN_NotifyCode.SB_EEPROM_ACCESS_DENIED:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_EEPROM_ACCESS_DENIED_DESC)));

                case DN_NotifyCode.SB_SLAVE_IDENT_TIMEOUT:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SLAVE_IDENT_TIMEOUT_DESC)));

                case DN_NotifyCode.CONFIG_LOAD:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_CONFIG_LOAD_NTFY_DESC)));

                case DN_NotifyCode.CYCCMD_WKC_ERROR:
                    // Every working-counter error code, and SLAVE_NOT_ADDRESSABLE, shares the
                    // SDN_EC_T_WKCERR_DESC layout.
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
                    // Init-command response errors, the mailbox init timeout and SOE_WRITE_ERROR
                    // share SDN_EC_T_INITCMD_ERR_DESC.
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
                    // Like DC_STATUS, only a single 32-bit value is read for this code.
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

                case DN_NotifyCode.BAD_CONNECTION:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_BAD_CONNECTION_NTFY_DESC)));

                case DN_NotifyCode.COMMUNICATION_TIMEOUT:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_COMMUNICATION_TIMEOUT_NTFY_DESC)));

                case DN_NotifyCode.TAP_LINK_STATUS:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_TAP_LINK_STATUS_NTFY_DESC)));

                case DN_NotifyCode.SB_MISMATCH:
                    // SB_DUPLICATE_HC_NODE below reuses this same SDN_EC_T_SB_MISMATCH_DESC
                    // layout.
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SB_MISMATCH_DESC)));

                case DN_NotifyCode.SB_DUPLICATE_HC_NODE:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_SB_MISMATCH_DESC)));

                case DN_NotifyCode.HC_DETECTADDGROUPS:
                    // HC_PROBEALLGROUPS below reuses this layout as well.
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_HC_DETECTALLGROUP_NTFY_DESC)));

                case DN_NotifyCode.HC_PROBEALLGROUPS:
                    return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_EC_T_HC_DETECTALLGROUP_NTFY_DESC)));

                case DN_NotifyCode.HC_TOPOCHGDONE:
                    return (uint)Marshal.ReadInt32(pbyInBuf);
                // Mailbox receive has no fixed struct: the native helper first splits the buffer
                // into a transfer header, a descriptor pointer with its length, and a second data
                // pointer, and the transfer type then selects how they are read.
                case DN_NotifyCode.MBOXRCV:
                    {
                        // These locals start empty and are filled through the ref parameters; a
                        // transfer type matched by no branch leaves them unused and yields null.
                        var mbxtfer = default(SDN_EC_T_MBXTFER);
                        IntPtr mbxTferDescData = IntPtr.Zero;
                        uint mbxTferDescDataLen = 0;
                        IntPtr mbxSpecData = IntPtr.Zero;
                        CEcWrapper.ecwParseMbxTransferData(pbyInBuf, ref mbxtfer, ref mbxTferDescData,
                                                           ref mbxTferDescDataLen, ref mbxSpecData);

                        // A transfer type value of 0 is handled exactly like COE_SDO_UPLOAD: a raw
                        // byte copy plus a COE data struct.
                        if ((uint)mbxtfer.eMbxTferType == 0)
                        {
                            // The result is assembled in three steps: header fields, then the raw
                            // bytes copied from mbxSpecData with mbxTferDescDataLen as the length,
                            // then the typed struct read from mbxTferDescData.
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData = Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_MBX_DATA_COE)));
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_SDO_UPLOAD)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData = Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_MBX_DATA_COE)));
                            return obj;
                        }

                        // The object-dictionary list, object description and entry description
                        // transfers carry only the raw bytes; MbxData stays unset.
                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_GETODLIST)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_GETOBDESC)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_GETENTRYDESC)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            return obj;
                        }

                        // An emergency reads its typed data as SDN_EC_T_COE_EMERGENCY instead of
                        // the COE data struct.
                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.COE_EMERGENCY)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData = Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_COE_EMERGENCY)));
                            return obj;
                        }

                        // File download and upload, and the segmented and request variants further
                        // down, read their typed data as FOE structs.
                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.FOE_FILE_DOWNLOAD)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData = Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_MBX_DATA_FOE)));
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.FOE_FILE_UPLOAD)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            // While an upload is still pending, no raw bytes are copied and
                            // MbxTferData is null; they are copied once the status is anything
                            // else.
                            obj.MbxTferData = mbxtfer.eTferStatus == DN_EC_T_MBXTFER_STATUS.Pend
                                                  ? null
                                                  : ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData = Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_MBX_DATA_FOE)));
                            return obj;
                        }

                        // SOE read and write requests carry only raw bytes, like the VOE transfers
                        // further down.
                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.SOE_WRITEREQUEST)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.SOE_READREQUEST)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            return obj;
                        }

                        // SOE emergency and notification each have their own struct for the typed
                        // data.
                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.SOE_EMERGENCY)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData =
                                Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_SOE_EMERGENCY)));
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.SOE_NOTIFICATION)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData =
                                Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_SOE_NOTIFICATION)));
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.VOE_MBX_WRITE)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.VOE_MBX_READ)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            return obj;
                        }

                        // AOE write and read both read their typed data as
                        // SDN_EC_T_AOE_CMD_RESPONSE.
                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.AOE_WRITE)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData =
                                Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_AOE_CMD_RESPONSE)));
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.AOE_READ)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData =
                                Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_AOE_CMD_RESPONSE)));
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.FOE_SEG_DOWNLOAD)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData = Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_MBX_DATA_FOE)));
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.FOE_SEG_UPLOAD)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData = Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_MBX_DATA_FOE)));
                            return obj;
                        }

                        // Both FOE request types use the request struct instead of
                        // SDN_EC_T_MBX_DATA_FOE.
                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.FOE_DOWNLOAD_REQ)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData =
                                Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_MBX_DATA_FOE_REQ)));
                            return obj;
                        }

                        if (mbxtfer.eMbxTferType == DN_EC_T_MBXTFER_TYPE.FOE_UPLOAD_REQ)
                        {
                            var obj = ConvMbxRcv(mbxtfer);
                            obj.MbxTferData = ConvMbxTferData(mbxSpecData, mbxTferDescDataLen);
                            obj.MbxData =
                                Conv(Marshal.PtrToStructure(mbxTferDescData, typeof(SDN_EC_T_MBX_DATA_FOE_REQ)));
                            return obj;
                        }
                    }
                    // A mailbox transfer type matched by no branch yields null, the same as a code
                    // without a payload.
                    return null;
                default:
                    // Unlisted codes return null, so a caller cannot tell an unknown code from a
                    // code that carries no payload.
                    return null;
            }
        }

        /// <summary>
        /// Copies the four header fields as they are, since both sides use the same enum types;
        /// MbxTferData and MbxData stay unset for the caller to fill.
        /// </summary>
        internal static DN_EC_T_MBOXRCV ConvMbxRcv(SDN_EC_T_MBXTFER pMbxTfer)
        {
            return new DN_EC_T_MBOXRCV
            {
                eMbxTferType = pMbxTfer.eMbxTferType,
                eTferStatus = pMbxTfer.eTferStatus,
                dwErrorCode = pMbxTfer.dwErrorCode,
                dwTferId = pMbxTfer.dwTferId
            };
        }

        /// <summary>
        /// Copies native data into a new managed array of exactly dwMaxDataLen bytes, so it stays
        /// valid after the native buffer is released.
        /// </summary>
        public static byte[] ConvMbxTferData(IntPtr pbyMbxTferDescData, uint dwMaxDataLen)
        {
            // A zero pointer or zero length gives null, not an empty array.
            if ((pbyMbxTferDescData == IntPtr.Zero) || (dwMaxDataLen == 0))
                return null;
            try
            {
                var pbyData = new byte[dwMaxDataLen];
                // The length is cast to int for Marshal.Copy; any failure, including one from a
                // length too large for that cast, is caught and returns null instead of throwing.
                Marshal.Copy(pbyMbxTferDescData, pbyData, 0, (int)dwMaxDataLen);
                return pbyData;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Decodes remote-access notifications the same way ConvNotificationData does, by code,
        /// with a struct read followed by Conv.
        /// </summary>
        public static object ConvRasNotificationData(DN_RasNotifyCode code, IntPtr pbyInBuf)
        {
            if (code == DN_RasNotifyCode.CONNECTION)
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ECMASTERRAS_T_CONNOTIFYDESC)));
            // REGISTER and UNREGISTER share one layout.
            if (code == DN_RasNotifyCode.REGISTER)
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ECMASTERRAS_T_REGNOTIFYDESC)));
            if (code == DN_RasNotifyCode.UNREGISTER)
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ECMASTERRAS_T_REGNOTIFYDESC)));
            if (code == DN_RasNotifyCode.MARSHALERROR)
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ECMASTERRAS_T_MARSHALERRORDESC)));
            // All three memory-shortage codes share SDN_ECMASTERRAS_T_NONOTIFYMEMORYDESC.
            if (code == DN_RasNotifyCode.NONOTIFYMEMORY)
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ECMASTERRAS_T_NONOTIFYMEMORYDESC)));
            if (code == DN_RasNotifyCode.STDNOTIFYMEMORYSMALL)
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ECMASTERRAS_T_NONOTIFYMEMORYDESC)));
            if (code == DN_RasNotifyCode.MBXNOTIFYMEMORYSMALL)
                return Conv(Marshal.PtrToStructure(pbyInBuf, typeof(SDN_ECMASTERRAS_T_NONOTIFYMEMORYDESC)));
            // Unlisted codes yield null.
            return null;
        }

        /********************************************************************************//**
         * \return    Structure or NULL.
         * \brief   Get structure from byte array, length of data array must match the structure size
         ***********************************************************************************/

        public static object ConvBytesToStructure(byte[] bytes, Type type)
        {
            // Pins the array so PtrToStructure can read it through a raw address; the finally
            // block frees the pin even if the read throws.
            var pnt = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                var tmp = Marshal.PtrToStructure(pnt.AddrOfPinnedObject(), type);
                return tmp;
            }
            finally
            {
                pnt.Free();
            }
        }

        /********************************************************************************//**
         * \return    Size of structure.
         * \brief   Get structure size for given type.
         ***********************************************************************************/

        public static int GetSizeOfStructure(Type type)
        {
            // Marshal.SizeOf gives the unmanaged, marshalled size, which is the size to use for
            // native buffers and for ConvBytesToStructure, and it can differ from the managed
            // size.
            return Marshal.SizeOf(type);
        }

        /// <summary>
        /// Returns an empty SDN_ object matching an object index, for use as a target layout;
        /// indexes it does not know yield null.
        /// </summary>
        public static object ConvMasterOdData(ushort wObIndex)
        {
            // Exact indexes are checked first, then ranges; no two tests overlap, so their order
            // does not change the result.
            if (wObIndex == 0x2002)
                return new SDN_EC_T_OBJ2002();
            if (wObIndex == 0x2003)
                return new SDN_EC_T_OBJ2003();
            if (wObIndex == 0x2005)
                return new SDN_EC_T_OBJ2005();
            if (wObIndex == 0x2020)
                return new SDN_EC_T_OBJ2020();
            if (wObIndex == 0x2200)
                return new SDN_EC_T_OBJ2200();

            /* 3XXX */
            if ((wObIndex >= 0x3000) && (wObIndex <= 0x3FFF))
                return new SDN_EC_T_OBJ3XXX();
            /* 8XXX */
            if ((wObIndex >= 0x8000) && (wObIndex <= 0x8FFF))
                return new SDN_EC_T_OBJ8XXX();
            /* 9XXX */
            if ((wObIndex >= 0x9000) && (wObIndex <= 0x9FFF))
                return new SDN_EC_T_OBJ9XXX();
            if ((wObIndex >= 0xA000) && (wObIndex <= 0xAFFF))
                return new SDN_EC_T_OBJAXXX();
            if (wObIndex == 0xF000)
                return new SDN_EC_T_OBJF000();
            // Only 0xF020 to 0xF02F and 0xF040 to 0xF04F match, so 0xF010 or 0xF030 falls through
            // to null.
            if ((wObIndex >= 0xF020) && (wObIndex <= 0xF02F))
                return new SDN_EC_T_OBJF02X();
            if ((wObIndex >= 0xF040) && (wObIndex <= 0xF04F))
                return new SDN_EC_T_OBJF04X();
            return null;
        }

        //PDI operations are here
        //Justation of non-byte-alligned process data
        public static void ReadPdBitsFromAddress(IntPtr pProcessData, uint dwBitOffset, uint dwBitLen, out byte[] pData)
        {
            // The output array gets dwBitLen bytes, one per bit of the length, so it is never
            // smaller than the bytes the bits occupy; 12 bits give a 12-byte array.
            pData = new byte[dwBitLen];
            // The array is pinned only for the native copy. ecwBitCopy takes the destination
            // first, here the array at bit 0, then the source at dwBitOffset, the same order the
            // write helpers use in reverse.
            var handle = GCHandle.Alloc(pData, GCHandleType.Pinned);
            CEcWrapper.ecwBitCopy(handle.AddrOfPinnedObject(), 0, pProcessData, dwBitOffset, dwBitLen);
            handle.Free();
        }

        //Justation of non-byte-alligned process data using byte-arrays
        public static void ReadPdBitsFromBytes(byte[] pProcessData, uint dwBitOffset, uint dwBitLen, out byte[] pData)
        {
            // Pins the managed process image so the address-based reader can work on it, then
            // releases the pin once the copy returns.
            var handle = GCHandle.Alloc(pProcessData, GCHandleType.Pinned);
            ReadPdBitsFromAddress(handle.AddrOfPinnedObject(), dwBitOffset, dwBitLen, out pData);
            handle.Free();
        }

        //reading byteOffset and byteLength
        public static void ReadPdByteFromAddress(IntPtr pProcessData, uint dwOffset, int dwLength, out byte[] pData)
        {
            // The offset is added to the base pointer by ecwIntPtrAdd; a negative dwLength makes
            // the array allocation throw before any read.
            pData = new byte[dwLength];
            Marshal.Copy(CEcWrapper.ecwIntPtrAdd(pProcessData, dwOffset), pData, 0, dwLength);
        }

        //reading byteOffset and byteLength using byte-arrays
        public static void ReadPdByteFromBytes(byte[] pProcessData, uint dwOffset, int dwLength, out byte[] pData)
        {
            pData = new byte[dwLength];
            // The offset is cast to int, and a range past the end of pProcessData makes Array.Copy
            // throw instead of reading part of it.
            Array.Copy(pProcessData, (int)dwOffset, pData, 0, dwLength);
        }

        //writing non-byte-alligned process data
        public static void WritePdBitsToAddress(IntPtr pProcessData, uint dwBitOffset, byte[] pData, uint dwBitLen)
        {
            // The direction is the reverse of ReadPdBitsFromAddress: the pinned pData at bit 0 is
            // the source, and the process data at dwBitOffset is the destination.
            var handle = GCHandle.Alloc(pData, GCHandleType.Pinned);
            var addr = handle.AddrOfPinnedObject();
            CEcWrapper.ecwBitCopy(pProcessData, dwBitOffset, addr, 0, dwBitLen);
            handle.Free();
        }

        //writing non-byte-alligned process data using byte-arrays
        public static void WritePdBitsToBytes(byte[] pProcessData, uint dwBitOffset, byte[] pData, uint dwBitLen)
        {
            // Pins the managed process image so the bit write lands in it in place; the change is
            // visible in the caller's array.
            var handle = GCHandle.Alloc(pProcessData, GCHandleType.Pinned);
            WritePdBitsToAddress(handle.AddrOfPinnedObject(), dwBitOffset, pData, dwBitLen);
            handle.Free();
        }

        //writing byteOffset and byteLength
        public static void WritePdByteToAddress(IntPtr pProcessData, uint dwOffset, byte[] pData)
        {
            // The whole of pData is written, so its length sets how many bytes change from
            // dwOffset on.
            var addr = CEcWrapper.ecwIntPtrAdd(pProcessData, dwOffset);
            Marshal.Copy(pData, 0, addr, pData.Length);
        }

        //writing byteOffset and byteLength using byte-arrays
        public static void WritePdByteToBytes(byte[] pProcessData, uint dwOffset, byte[] pData)
        {
            // pData must fit from dwOffset to the end of pProcessData, or Array.Copy throws and
            // nothing is written.
            Array.Copy(pData, 0, pProcessData, (int)dwOffset, pData.Length);
        }
    }
}
