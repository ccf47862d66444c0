/*
 * Collects helpers for working with devices online. GetOnlineDeviceFromApplication goes from an
 * application GUID to its device and then to the online device. DownloadFile transfers a stream to
 * the device and polls the transfer for progress, cancelling it on abort or when the connection
 * drops. The conversion methods turn text or raw bytes into a .NET value chosen by TypeCode; they
 * return null instead of throwing on failure. The safety checks compare a type GUID attribute on
 * the online object with the two fixed GUIDs.
 */
using System;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.IO;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Core.Online;
//using PELTELOR.ElreVia.Commands;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    class LanrovelUtilitiesOnline : ILanrovelUtilitiesOnline
    {
        /// <summary>
        /// Compared against the TypeGuidAttribute of online devices and applications in the two
        /// safety checks.
        /// </summary>
        private static readonly Guid SafetyOnlineDeviceTypeGuid = new Guid("{01D904A4-7ED9-4e24-9FAA-63CB6578F0C8}"); // Safety online device object guid
        private static readonly Guid SafetyOnlineApplicationTypeGuid = new Guid("{428AAA22-1553-4cd4-BA07-28E8DD2652EE}"); // Safety online application object guid

        #region ILanrovelUtilitiesOnline Members
        public IOnlineDevice GetOnlineDeviceFromApplication(Guid guidApplication)
        {
            // -1 marks "no primary project", so the method returns null before any object lookup.
            int projHandle = -1;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)   projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (projHandle == -1)   return null;

            // get the application and its online-device
            IApplicationObject app = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, guidApplication).Object as IApplicationObject;
            // A GUID that resolves to something other than an application gives null.
            if (app == null)    return null;

            // The application's DeviceGuid must resolve to a device object before the online
            // manager is asked for the online device.
            if (!(APEnvironment.ObjectMgr.GetObjectToRead(projHandle, app.DeviceGuid).Object is IDeviceObject))    return null;

            return APEnvironment.OnlineMgr.GetOnlineDevice(app.DeviceGuid);
        }

        /// <summary>
        /// Method to create a new Online-Param-Handler instance
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="connector"></param>
        /// <param name="parameterHost"></param>
        /// <returns></returns>
        public Lanrovel.PlcDesigner.Utilities.Contracts.ILanrovelOnlineParameterHandler CreateLanrovelOnlineParameterHandlerInstance(IConnectorEditor editor, IConnector connector, Lanrovel.PlcDesigner.Utilities.Contracts.IParameterHost parameterHost)
        {
            return new OnlineParameterHandler(editor, connector, parameterHost);
        }

        /// <summary>
        /// Method to download file
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="progressCallback"></param>
        /// <param name="fs"></param>
        /// <param name="fileName"></param>
        /// <param name="fullTargetFileName"></param>
        /// <param name="fileLength"></param>
        /// <returns></returns>
        public bool DownloadFile(IOnlineDevice3 onlineDevice, IProgressCallback2 progressCallback, Stream fs, string fileName, string fullTargetFileName, long fileLength)
        {
            // The "as" cast leaves download null when the object is not an IFileDownload2. Result
            // then stays null, and the loop and the End or Cancel calls are all skipped.
            IFileDownload2 download = (onlineDevice.CreateFileDownload(fs, fullTargetFileName)) as IFileDownload2;

            IAsyncResult result = null;
            // Starts the transfer asynchronously; the loop below polls result until it completes.
            if (download != null) result = download.BeginDownload(true, null, null);

            try
            {
                // Polls every 100 ms while the transfer runs and the device is still connected.
                // Losing the connection ends the loop, and the download is then cancelled below.
                while (result != null && result.IsCompleted == false && onlineDevice.IsConnected)
                {
                    long lngBytesTransferred;
                    DownloadProgress downloadProgress;
                    long lngTotalBytesToTransfer;
                    download.GetProgress(result, out downloadProgress, out lngBytesTransferred, out lngTotalBytesToTransfer);

                    long progressPercentage = 0;
                    // The percentage is based on the caller's fileLength, and the check avoids
                    // dividing by zero. For 524288 of 2097152 bytes it gives 25.
                    if (fileLength > 0) progressPercentage = (lngBytesTransferred * 100) / fileLength;

                    // Sizes are shown in whole KiB by integer division, so 1536 bytes shows as 1.
                    string strProgressText = string.Format(Properties.Resources.LoadMessage, lngBytesTransferred / 1024, fileLength / 1024, progressPercentage);

                    // The callback receives 0 while initializing, the bytes sent so far while
                    // downloading, and the device's total when finished. Each count is cast to
                    // int.
                    switch (downloadProgress)
                    {
                        case DownloadProgress.Initialize:
                            progressCallback.TaskProgress(strProgressText, 0);
                            break;
                        case DownloadProgress.Download:
                            progressCallback.TaskProgress(strProgressText, (int)lngBytesTransferred);
                            break;
                        case DownloadProgress.Finish:
                            progressCallback.TaskProgress(strProgressText, (int)lngTotalBytesToTransfer);
                            break;
                    }

                    // Cancelling does not leave the loop; polling goes on until the result reports
                    // completion.
                    if (progressCallback.Aborting)
                    {
                        download.CancelDownload(result);
                    }

                    System.Threading.Thread.Sleep(100);
                }

                // EndDownload completes the asynchronous call once the loop ends while still
                // connected; if the connection dropped, the transfer is cancelled instead.
                if (onlineDevice.IsConnected)
                {
                    if (download != null) download.EndDownload(result);
                }
                else
                {
                    if (download != null) download.CancelDownload(result);
                }
            }
            catch (PathTooLongException)
            {
                APEnvironment.Engine.MessageService.Error(string.Format(Properties.Resources.FileCreationErrorPathToLong, fileName));
                return false;
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(string.Format(Properties.Resources.FileDownloadError, ex.Message));
                return false;
            }

            return true;
        }

        #region Convert string to given type on different zones

        /// <summary>
        /// Method to convert string to given type (typecode)
        /// </summary>
        /// <param name="destinationType"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public object ConvertStringToGivenType(Type destinationType, string strValue)
        {
            // Null text or a null type gives null instead of an exception.
            if (strValue == null || destinationType == null)
            {
                return null;
            }

            // A fixed en-US culture makes parsing independent of the UI language. With
            // NumberStyles.Number, "1,234" becomes 1234 for Int32.
            CultureInfo cultureInfo = new CultureInfo("en-US");
            object valueObject = null;

            try
            {
                // A failed TryParse leaves valueObject null, so null means either an unsupported
                // type or text that does not parse.
                switch (Type.GetTypeCode(destinationType))
                {

                    case TypeCode.SByte:
                        if (sbyte.TryParse(strValue, NumberStyles.Number, cultureInfo, out sbyte byteValue))
                        {
                            valueObject = byteValue;
                        }
                        break;

                    case TypeCode.Int16:
                        if (short.TryParse(strValue, NumberStyles.Number, cultureInfo, out short int16Value))
                        {
                            valueObject = int16Value;
                        }
                        break;

                    case TypeCode.Int32:
                        if (int.TryParse(strValue, NumberStyles.Number, cultureInfo, out int intValue))
                        {
                            valueObject = intValue;
                        }
                        break;

                    case TypeCode.Int64:
                        if (long.TryParse(strValue, NumberStyles.Number, cultureInfo, out long longValue))
                        {
                            valueObject = longValue;
                        }
                        break;

                    case TypeCode.Byte:
                        if (byte.TryParse(strValue, NumberStyles.Number, cultureInfo, out byte ubyteValue))
                        {
                            valueObject = ubyteValue;
                        }
                        break;

                    // bool.TryParse takes "true" or "false" in any letter case, but not "1" or
                    // "0".
                    case TypeCode.Boolean:
                        if (bool.TryParse(strValue, out bool boolValue))
                        {
                            valueObject = boolValue;
                        }
                        break;

                    case TypeCode.UInt16:
                        if (ushort.TryParse(strValue, NumberStyles.Number, cultureInfo, out ushort uint16Value))
                        {
                            valueObject = uint16Value;
                        }
                        break;

                    case TypeCode.UInt32:
                        if (uint.TryParse(strValue, NumberStyles.Number, cultureInfo, out uint uintValue))
                        {
                            valueObject = uintValue;
                        }
                        break;

                    case TypeCode.UInt64:
                        if (ulong.TryParse(strValue, NumberStyles.Number, cultureInfo, out ulong ulongValue))
                        {
                            valueObject = ulongValue;
                        }
                        break;

                    case TypeCode.Double:
                        if (double.TryParse(strValue, NumberStyles.Number, cultureInfo, out double doubleValue))
                        {
                            valueObject = doubleValue;
                        }
                        break;

                    case TypeCode.Single:
                        if (float.TryParse(strValue, NumberStyles.Number, cultureInfo, out float floatValue))
                        {
                            valueObject = floatValue;
                        }
                        break;

                    case TypeCode.String:
                        valueObject = strValue;
                        break;

                    // Uses en-US conventions, so an all-numeric date is read month first.
                    case TypeCode.DateTime:
                        if (DateTime.TryParse(strValue, cultureInfo, DateTimeStyles.None, out DateTime dateTimeValue))
                        {
                            valueObject = dateTimeValue;
                        }
                        break;
                    // byte[] has TypeCode.Object and lands here, where it is parsed as hex text.
                    // Every other type without a case, such as Char or Decimal, gives null.
                    default:
                        if (destinationType == typeof(byte[]))
                        {
                            valueObject = ParseArray(strValue);
                        }
                        else
                        {
                            valueObject = null;
                        }
                        break;
                }
            }
            catch
            {
                // Any exception during conversion also gives null, so callers only need to check
                // for null.
                valueObject = null;
            }

            return valueObject;
        }

        /// <summary>
        /// Method to convert byteArray to given type (typecode)
        /// </summary>
        /// <param name="destinationType"></param>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public object ConvertByteArrayToGivenType(Type destinationType, byte[] byteArray)
        {
            // Multi-byte values are read from offset 0 in the host byte order of BitConverter, and
            // extra bytes are ignored. On a little-endian host {0x34, 0x12} gives 4660 as Int16.
            // An array that is too short or empty throws, and the catch turns that into null.
            try
            {
                // Convert bytearray to matching destinationtype
                TypeCode typeCode = System.Type.GetTypeCode(destinationType);
                switch (typeCode)
                {
                    case TypeCode.SByte:
                        // Bytes above 127 are read as two's complement and give a negative
                        // value.
                        return unchecked((sbyte)byteArray[0]);

                    case TypeCode.Int16:
                        return BitConverter.ToInt16(byteArray, 0);

                    case TypeCode.Int32:
                        return BitConverter.ToInt32(byteArray, 0);

                    case TypeCode.Int64:
                        return BitConverter.ToInt64(byteArray, 0);

                    case TypeCode.Byte:
                        return byteArray[0];

                    case TypeCode.Boolean:
                        // Only the first byte counts; any non-zero value is true.
                        return byteArray[0] > 0;

                    case TypeCode.UInt16:
                        return BitConverter.ToUInt16(byteArray, 0);

                    case TypeCode.UInt32:
                        return BitConverter.ToUInt32(byteArray, 0);

                    case TypeCode.UInt64:
                        return BitConverter.ToUInt64(byteArray, 0);

                    case TypeCode.Double:
                        return BitConverter.ToDouble(byteArray, 0);

                    case TypeCode.Single:
                        return BitConverter.ToSingle(byteArray, 0);

                    case TypeCode.String:
                        // Convert array to string
                        System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                        // Counts bytes up to the first zero, so the text stops there: {0x41, 0x42,
                        // 0, 0x43} gives "AB". ASCIIEncoding turns bytes above 127 into '?'.
                        int iCountKnownBytes = 0;
                        foreach (byte btValue in byteArray)
                        {
                            if (btValue == 0)
                                break;
                            iCountKnownBytes++;
                        }
                        return enc.GetString(byteArray, 0, iCountKnownBytes);

                    // Every type with TypeCode.Object, including byte[], gets the array itself
                    // back, not a copy.
                    case TypeCode.Object:
                        return byteArray;

                    // Types with no case here, and a null destinationType (TypeCode.Empty), give
                    // null.
                    default:
                        return null;
                }
            }
            catch
            {
                return null;
            }
}
        #endregion

        /// <summary>
        /// Method to check for safety online device
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <returns></returns>
        public bool IsSafetyOnlineDevice(IOnlineDevice onlineDevice)
        {
            if (onlineDevice == null) return false;
            // The attribute is read from the runtime type of the object; a type without one is
            // never treated as a safety device.
            TypeGuidAttribute typeGuid = TypeGuidAttribute.FromObject(onlineDevice);
            if (typeGuid == null) return false;
            return typeGuid.Guid == LanrovelUtilitiesOnline.SafetyOnlineDeviceTypeGuid;
        }

        /// <summary>
        /// Method to check for safety online application
        /// </summary>
        /// <param name="onlineApplication"></param>
        /// <returns></returns>
        public bool IsSafetyOnlineApplication(IOnlineApplication onlineApplication)
        {
            if (onlineApplication == null) return false;
            // Same check as for devices, against the application type GUID.
            TypeGuidAttribute typeGuid = TypeGuidAttribute.FromObject(onlineApplication);
            if (typeGuid == null) return false;
            return typeGuid.Guid == LanrovelUtilitiesOnline.SafetyOnlineApplicationTypeGuid;
        }
        #endregion

        /// <summary>
        /// Helper to convert a hex string to a byte array
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns>byte array or null if the string is no valid hex string</returns>
        private static byte[] ParseArray(string hexString)
        {
            // Two hex digits make one byte. An odd length parses its last digit alone, so "ABC"
            // gives {0xAB, 0x0C}. An empty string gives an empty array. Any non-hex pair,
            // including a "0x" prefix, makes the whole result null.
            string strHex = hexString.ToUpperInvariant();
            byte[] abtResult = new byte[(strHex.Length + 1) / 2];
            for (int i = 0; i < abtResult.Length; i++)
            {
                string strByte;
                if (strHex.Length >= i * 2 + 2)
                    strByte = strHex.Substring(i * 2, 2);
                else
                    strByte = strHex.Substring(i * 2, 1);

                if (!byte.TryParse(strByte, NumberStyles.HexNumber, null, out abtResult[i]))
                    return null;
            }
            return abtResult;
        }
    }
}
