/*
 * Provides static helpers for driver code: moving strings, byte buffers and structures between
 * managed memory and COM task memory, reading typed configuration values with logging, finding a
 * byte sequence inside another, and converting values to and from bytes by a numeric type code.
 * Every unmanaged block returned by the Get, Alloc and Join helpers belongs to the caller and is
 * released with FreeMemoryForPtr. The two conversion methods report problems as error codes in
 * result objects derived from DriverResult rather than by throwing. The file also defines the
 * result types for frame transmit and receive.
 */
namespace Soltano.Driver.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using ErrorCodes;
    using Contracts;
    using Logger.Contracts;

    /// <summary>
    /// Class containing helper functions for driver implementations.
    /// </summary>
    public static class DriverHelper
    {
        /// <summary>
        /// Category combined with the caller's mask on every log entry written by GetConfigValue.
        /// </summary>
        private const LogCat ConfigLogCat = (LogCat)0x0800000000000000;

        /// <summary>
        /// Mirrors the code below 24575, so code 24570 gives index 5. Code 24575 and any code above
        /// 24575 both give 0.
        /// </summary>
        public static ushort Code2Index(ushort code)
        {
            if (code <= 24575)
                return (ushort)(24575 - code);
            return 0;
        }

        /// <summary>
        /// Uses the same mirror as Code2Index, so index 5 gives code 24570 and the two round-trip
        /// for values up to 24575; larger indexes give 0.
        /// </summary>
        public static ushort Index2Code(ushort index)
        {
            if (index <= 24575)
                return (ushort)(24575 - index);
            return 0;
        }

        /// <summary>
        /// Copies the string as ANSI bytes plus a terminator into a new COM task memory block that
        /// the caller frees with FreeMemoryForPtr; a null string yields IntPtr.Zero.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public static IntPtr GetPtrFromString(string data)
        {
            return Marshal.StringToCoTaskMemAnsi(data);
        }

        /// <summary>
        /// Decodes size ANSI characters starting at data into a managed string.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public static string GetStringFromPtr(IntPtr data, int size)
        {
            return Marshal.PtrToStringAnsi(data, size);
        }

        /// <summary>
        /// Copies size bytes from unmanaged memory one at a time into a new managed array; a size
        /// of 0 returns an empty array without reading.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public static byte[] GetBufferFromPtr(IntPtr data, int size)
        {
            var buffer = new byte[size];
            for (var i = 0; i < size; i++)
                buffer[i] = Marshal.ReadByte(data, i);
            return buffer;
        }

        /// <summary>
        /// Allocates size bytes of COM task memory and copies the first size bytes of data into it,
        /// so data must hold at least size bytes. The caller owns the block.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public static IntPtr GetPtrForBuffer(byte[] data, int size)
        {
            var buffer = Marshal.AllocCoTaskMem(size);
            for (var i = 0; i < size; i++)
                Marshal.WriteByte(buffer, i, data[i]);
            return buffer;
        }

        /// <summary>
        /// Returns an uninitialised COM task memory block of size bytes, owned by the caller.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public static IntPtr AllocDataPtr(int size)
        {
            return Marshal.AllocCoTaskMem(size);
        }

        /// <summary>
        /// A size of 0 means the marshalled size of structData is used; a non-zero size must be at
        /// least that large for StructureToPtr to fit.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public static IntPtr GetPtrForStruct(Object structData, int size)
        {
            if (size == 0) size = Marshal.SizeOf(structData);
            var res = Marshal.AllocCoTaskMem(size);
            // Passing false keeps the marshaller from freeing old content at the target, since
            // the fresh block holds no valid structure data.
            Marshal.StructureToPtr(structData, res, false);
            return res;
        }


        /// <summary>
        /// Concatenates header and data into a new block: a 4-byte header and 6 bytes of data give
        /// 10 bytes, with the data starting at offset 4. Neither input is freed. A zero header
        /// returns IntPtr.Zero. A zero data pointer returns header itself, so in that case the
        /// result and header are the same block and must be freed only once.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public static IntPtr JoinBuffer(IntPtr header, int headerSize, IntPtr data, int dataLength)
        {
            if (IntPtr.Zero == header)
                return IntPtr.Zero;
            if (IntPtr.Zero == data)
                return header;
            var temp = new byte[headerSize + dataLength];
            Marshal.Copy(header, temp, 0, headerSize);
            Marshal.Copy(data, temp, headerSize, dataLength);
            return GetPtrForBuffer(temp, headerSize + dataLength);
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public static void FreeMemoryForPtr(IntPtr data)
        {
            Marshal.FreeCoTaskMem(data);
        }

        /// <summary>
        /// Reads configData[name] as the requested type and logs the outcome. A missing key returns
        /// defaultValue converted through Convert.ChangeType, which runs outside the try, so a
        /// failing conversion there reaches the caller. Only Int32, UInt32 and String are parsed,
        /// and numbers use the invariant culture, so "42" with typeof(int) gives 42. Any other
        /// type, or a parse failure such as "abc" for Int32, returns defaultValue unconverted.
        /// </summary>
        public static object GetConfigValue(IDictionary<string, string> configData, string name, object defaultValue, Type type, ISoltanoLog log, LogCat logMask)
        {
            if (!configData.ContainsKey(name))
            {
                log.ROn?.Abort("not found", name, defaultValue, logMask, ConfigLogCat);
                return Convert.ChangeType(defaultValue, type);
            }
            try
            {
                switch (type.FullName)
                {
                    case "System.Int32":
                        // The value is parsed once for the log entry and once for the return. A
                        // parse error from either call lands in the catch below, and when RNeop is
                        // null the parse for logging is skipped.
                        log.RNeop?.Neop(name, Convert.ToInt32(configData[name],CultureInfo.InvariantCulture), logMask, ConfigLogCat);
                        return Convert.ToInt32(configData[name], CultureInfo.InvariantCulture);
                    case "System.UInt32":
                        log.RNeop?.Neop(name, Convert.ToUInt32(configData[name], CultureInfo.InvariantCulture), logMask, ConfigLogCat);
                        return Convert.ToUInt32(configData[name], CultureInfo.InvariantCulture);
                    case "System.String":
                        log.RNeop?.Neop(name, configData[name], logMask, ConfigLogCat);
                        return configData[name];

                    default:
                        log.ROn?.Abort("type", name, defaultValue, type.FullName, logMask, ConfigLogCat);
                        return defaultValue;
                }
            }
            catch (Exception e)
            {
                log.ROn?.Catch("ABORT", name, defaultValue, e.ToString(), logMask, ConfigLogCat);
                return defaultValue;
            }
        }

        /// <summary>
        /// With the default -1 the subArray may occur anywhere in hostArray; with any other start
        /// index the match must begin exactly at that index. An empty subArray always counts as
        /// contained.
        /// </summary>
        public static bool IsSubArrayContainedIn(IReadOnlyList<byte> subArray, IReadOnlyList<byte> hostArray, int hostArrayCompareStartIndex = -1)
        {
            if (subArray.Count == 0)
                return true;

            if (hostArray.Count == 0)
                return false;

            if (hostArray.Count < subArray.Count)
                return false;

            if (hostArrayCompareStartIndex >= hostArray.Count)
                return false;

            // A fixed start needs at least subArray.Count bytes left from it, so a host of 5 bytes
            // with start 3 cannot hold a 3-byte sub.
            if ((hostArrayCompareStartIndex != -1) && (hostArray.Count - hostArrayCompareStartIndex < subArray.Count))
                return false;

            var hostIndex = (hostArrayCompareStartIndex == -1) ? 0 : hostArrayCompareStartIndex;
            var subArrayIndex = 0;
            while (hostIndex < hostArray.Count)
            {
                if (hostArray[hostIndex] == subArray[subArrayIndex])
                {
                    hostIndex++;
                    subArrayIndex++;
                    if (subArrayIndex == subArray.Count)
                        return true;
                }
                else
                {
                    if (hostArrayCompareStartIndex != -1)
                        return false;

                    // Restarts one past where the failed attempt began. Example: host {1,2,1,2,3}
                    // and sub {1,2,3}: the attempt at 0 fails at index 2, so hostIndex becomes
                    // 2-2+1=1; that attempt fails too, and the attempt at 2 matches.
                    hostIndex = hostIndex - subArrayIndex + 1;
                    // Stops once fewer host bytes remain than the sub needs, since no later match
                    // can fit.
                    if (hostArray.Count - hostIndex < subArray.Count)
                        return false;
                    subArrayIndex = 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Serialises val according to vtType. An unknown type returns ValueTypeUnsupported. Any
        /// exception during conversion, such as a null val or 300 given as Eklbyte, returns
        /// TypeCastFailed. Numbers go through BitConverter and so follow the machine's byte order.
        /// </summary>
        public static ObjToByteListRes ObjToByteList(object val, ushort vtType)
        {
            byte[] resByteList;
            try
            {
                switch ((VTTypes)vtType)
                {
                    case VTTypes.Eklstring:
                    case VTTypes.CanBlank:
                        // Produces one byte per character with no terminator, so "abc" gives 3
                        // bytes taken from its ANSI form.
                        resByteList = new byte[val.ToString().Length];
                        // The unmanaged buffer from GetPtrFromString is released after the
                        // copy.
                        var strPtr = GetPtrFromString(val.ToString());
                        try
                        {
                            Marshal.Copy(strPtr, resByteList, 0, val.ToString().Length);
                        }
                        finally
                        {
                            FreeMemoryForPtr(strPtr);
                        }
                        break;
                    case VTTypes.Eklsbyte:
                        resByteList = (byte[])val;
                        break;
                    case VTTypes.Eklfloat:
                        resByteList = BitConverter.GetBytes(Convert.ToSingle(val));
                        break;
                    case VTTypes.Eklreal:
                        resByteList = BitConverter.GetBytes(Convert.ToDouble(val));
                        break;
                    case VTTypes.Eklschar:
                        resByteList = new byte[1];
                        // BitConverter has no sbyte overload, so the value is widened and only the
                        // first output byte is kept.
                        Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToSByte(val)), 0, resByteList, 0, 1);
                        break;
                    case VTTypes.Eklbyte:
                        resByteList = new byte[1];
                        Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToByte(val)), 0, resByteList, 0, 1);
                        break;
                    case VTTypes.Eklint:
                        resByteList = BitConverter.GetBytes(Convert.ToInt16(val));
                        break;
                    case VTTypes.Eklword:
                        resByteList = BitConverter.GetBytes(Convert.ToUInt16(val));
                        break;
                    case VTTypes.Eklint32:
                        resByteList = BitConverter.GetBytes(Convert.ToInt32(val));
                        break;
                    case VTTypes.Eklword32:
                        resByteList = BitConverter.GetBytes(Convert.ToUInt32(val));
                        break;
                    case VTTypes.Eklint64:
                        resByteList = BitConverter.GetBytes(Convert.ToInt64(val));
                        break;
                    case VTTypes.Eklword64:
                        resByteList = BitConverter.GetBytes(Convert.ToUInt64(val));
                        break;
                    case VTTypes.Eklbool:
                        resByteList = BitConverter.GetBytes(Convert.ToBoolean(val));
                        break;
                    default:
                        return new ObjToByteListRes((uint)LanrovelExtErrorCodes.ValueTypeUnsupported);
                }
            }
            catch (Exception)
            {
                return new ObjToByteListRes((uint)LanrovelExtErrorCodes.TypeCastFailed);
            }

            var resList = new List<byte>();
            resList.AddRange(resByteList);
            return new ObjToByteListRes(resList);
        }

        /// <summary>
        /// Decodes from offset 0 of arr using the machine's byte order and ignores bytes beyond the
        /// type's size. An array too short for the type, or a null arr, ends in TypeCastFailed; an
        /// unknown type gives ValueTypeUnsupported.
        /// </summary>
        public static ByteArrayToObjectRes ByteArrayToObject(byte[] arr, ushort type)
        {
            // Convert byte stream to object type

            object tempVal;
            try
            {
                switch ((VTTypes)type)
                {
                    case VTTypes.Eklschar:
                        tempVal = (sbyte)arr[0];
                        break;
                    case VTTypes.Eklbyte:
                        tempVal = arr[0];
                        break;
                    case VTTypes.Eklint:
                        tempVal = BitConverter.ToInt16(arr, 0);
                        break;
                    case VTTypes.Eklword:
                        tempVal = BitConverter.ToUInt16(arr, 0);
                        break;
                    case VTTypes.Eklint32:
                        tempVal = BitConverter.ToInt32(arr, 0);
                        break;
                    case VTTypes.Eklword32:
                        tempVal = BitConverter.ToUInt32(arr, 0);
                        break;
                    case VTTypes.Eklint64:
                        tempVal = BitConverter.ToInt64(arr, 0);
                        break;
                    case VTTypes.Eklword64:
                        tempVal = BitConverter.ToUInt64(arr, 0);
                        break;
                    case VTTypes.Eklfloat:
                        tempVal = BitConverter.ToSingle(arr, 0);
                        break;
                    case VTTypes.Eklreal:
                        tempVal = BitConverter.ToDouble(arr, 0);
                        break;
                    case VTTypes.Eklstring:
                        {
                            var str = System.Text.Encoding.Default.GetString(arr);
                            // Trailing NUL bytes from a fixed-size field are removed, so "ab"
                            // followed by two NULs gives "ab".
                            tempVal = string.IsNullOrEmpty(str) ? str : str.TrimEnd('\0');
                            break;
                        }
                    case VTTypes.Eklsbyte:
                    case VTTypes.CanBlank:
                        // Both types return the caller's array instance, not a copy.
                        tempVal = arr;
                        break;
                    case VTTypes.Eklbool:
                        tempVal = BitConverter.ToBoolean(arr, 0);
                        break;
                    default:
                        return new ByteArrayToObjectRes((uint)LanrovelExtErrorCodes.ValueTypeUnsupported);
                }
            }
            catch (Exception)
            {
                return new ByteArrayToObjectRes((uint)LanrovelExtErrorCodes.TypeCastFailed);
            }
            return new ByteArrayToObjectRes(tempVal);
        }

    }

    /// <summary>
    /// Carries a decoded value on success; the error constructors leave Value null.
    /// </summary>
    public class ByteArrayToObjectRes : DriverResult
    {
        public object Value;
        public ByteArrayToObjectRes(object value)
        {
            Value = value;
        }
        public ByteArrayToObjectRes(uint errCode, LanrovelExtErrorClass errClass = LanrovelExtErrorClass.Soltano)
            : base(errCode, errClass)
        {
        }
    }

    /// <summary>
    /// Carries the serialised bytes on success; the error constructors leave List null.
    /// </summary>
    public class ObjToByteListRes : DriverResult
    {
        public List<byte> List;
        public ObjToByteListRes(List<byte> byteList)
        {
            List = byteList;
        }
        public ObjToByteListRes(uint errCode, LanrovelExtErrorClass errClass = LanrovelExtErrorClass.Soltano)
            : base(errCode, errClass)
        {
        }
    }

    /// <summary>
    /// Holds the received buffer and its size on success; the error constructors leave Data null
    /// and Size 0.
    /// </summary>
    public class RxFrameRes : DriverResult
    {
        public byte[] Data { get; }
        public int Size { get; }

        public RxFrameRes(byte[] data, int size)
        {
            Data = data;
            Size = size;
        }

        public RxFrameRes(uint errCode)
            : base(errCode, LanrovelExtErrorClass.Soltano)
        {
        }

        public RxFrameRes(int errCode, LanrovelExtErrorClass errClass)
            : base(errCode, errClass)
        {
        }
        public RxFrameRes(DriverResult res)
            : base(res)
        {
        }
    }

    /// <summary>
    /// Size is the count passed as sent, or 0 when the result is built from an error.
    /// </summary>
    public class TxFrameRes : DriverResult
    {
        public uint Size { get; }
        public TxFrameRes(uint sent)
        {
            Size = sent;
        }
        public TxFrameRes(DriverResult res)
            : base(res)
        {
        }
        public TxFrameRes(uint errCode, LanrovelExtErrorClass errClass)
            : base(errCode, errClass)
        {
        }
        public TxFrameRes(int errCode, LanrovelExtErrorClass errClass)
            : base(errCode, errClass)
        {
        }
    }
}
