/*
 * Reads the device's force list and applies it to the watch list. A read builds a service request
 * with session id, data id and start index and runs it synchronously or through a callback. Reply
 * tags are parsed into ForceItem entries in MonitoringHelper.ForceList, and a following tag
 * attaches the before-forcing values to the item just read. After parsing, each non-suspended
 * watch expression gets its forced flag and overwritten raw values from the list, unless the
 * reply's error code asks for a continuation read from the list's counter. Exceptions are written
 * to debug output.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Backend functionality for forcing/reading pre-forcing values for the forcelist
    /// </summary>
    internal class ForcingService
    {
        #region fields

        private OnlineApplication OnlineApp { get; set; }
        private MonitoringHelper MonitoringHelper { get; set; }
        /// <summary>
        /// Read through OnlineApp on every access, so it always reflects the application's current
        /// device.
        /// </summary>
        private IOnlineDevice OnlineDevice => OnlineApp.OnlineDevice;

        #endregion
        #region constructor 

        public ForcingService(OnlineApplication onlineApp, MonitoringHelper monHelper)
        {
            OnlineApp = onlineApp;
            MonitoringHelper = monHelper;
        }

        #endregion
        #region methods

        /// <summary>
        /// Clears the local force list before starting at index 0; continuation reads call the
        /// other overload directly and keep the items already collected.
        /// </summary>
        public void ReadForceList(bool bUploadFromDeviceAlways, bool bSynchronous)
        {
            MonitoringHelper.ForceList.Reset();
            MonitoringHelper.ForceList.IsUnknown = false;
            ReadForceList(0, bSynchronous);
        }

        public void ReadForceList(int nStartIndex, bool bSynchronous)
        {
            // Without a login nothing is sent and the force list keeps whatever state it had.
            if (!OnlineApp.IsLoggedIn)
            {
                return;
            }
            try
            {
                // The service parameter depends on the runtime version: 65 normally, 33 for
                // runtimes older than 3.5.17.0.
                var optimizedReadingSupported = 65;
                {
                    if (OnlineApp.GetRuntimeVersion() < new Version(3, 5, 17, 0))
                    {
                        optimizedReadingSupported = 33;
                    }
                }
                ITaggedServiceWriter writer = OnlineDevice.CreateService(2, optimizedReadingSupported);
                // The body fields are written in a fixed order: session id as uint, data id bytes,
                // then the start index as uint.
                var databody = ((IComplexNodeWriter)writer).AddComplexTag(129).AddDataTag(17, ContentAlignment.Align40);
                databody.Write((uint)OnlineApp.ApplicationSessionId);
                var dataID = OnlineApp.DataId;
                databody.Write(dataID.ToByteArray());
                databody.Write((uint)nStartIndex);
                // The reader is closed even if parsing throws; such exceptions reach the outer
                // catch and are only logged.
                if (bSynchronous)
                {
                    IServiceReader reader = null;
                    try
                    {
                        reader = OnlineDevice.ExecuteService(writer);
                        ReadForceList(reader);
                    }
                    finally
                    {
                        if (reader != null)
                        {
                            reader.Close();
                        }
                    }
                }
                else
                {
                    // The force list's State object is handed over as the async state; a
                    // synchronously completed operation is processed right here.
                    var res = OnlineDevice.BeginExecuteService(writer, ReadForceListCallback, MonitoringHelper.ForceList.State);
                    if (res.CompletedSynchronously)
                    {
                        ReadForceListCallback(res);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
        }

        /// <summary>
        /// Top-level tags are scanned until tag 65407; only tags 129 and 130 carry items, and the
        /// last one processed decides whether expressions are updated. A parsing exception is
        /// logged and the update still runs with the items read so far.
        /// </summary>
        private void ReadForceList(IServiceReader reader)
        {
            var updateExpressions = true;
            try
            {
                foreach (var tag in reader)
                {
                    if (tag.TagId == 65407)
                    {
                        break;
                    }
                    if (tag.TagId == 129 || tag.TagId == 130)
                    {
                        updateExpressions = ReadForceListItems(tag);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
            if (updateExpressions)
            {
                UpdateMonitoringExpressions();
            }
        }

        /// <summary>
        /// A ForcedRunning state is lowered to Forced first; then each expression is matched to a
        /// force item by address info and gets its forced flag and, when found, the before-forcing
        /// raw values.
        /// </summary>
        private void UpdateMonitoringExpressions()
        {
            foreach (var expression in MonitoringHelper.WatchList.GetExpressions())
            {
                if (expression.MonitoringSuspended)
                {
                    continue;
                }
                if (expression.State == VarRefState.ForcedRunning)
                {
                    expression.State = VarRefState.Forced;
                }
                var item = MonitoringHelper.ForceList.GetForceItem(expression.VarRef.AddressInfo);
                if (item != null)
                {
                    expression.Forced = true;
                    if (expression is IForcedMonitoringExpression forcedExpr)
                    {
                        forcedExpr.OverwrittenRawValueAtCycleStart = item.RawValueBeforeIn;
                        forcedExpr.OverwrittenRawValueAtCycleEnd = item.RawValueBeforeOut;
                    }
                    else
                    {
                        // This exception is not caught inside ReadForceList(reader); the
                        // synchronous path's outer catch or the callback's OnlineManagerException
                        // catch logs it.
                        throw new OnlineManagerException("Unexpected kind of Monitoring Expression to be updated by forcing service");
                    }
                }
                else
                {
                    expression.Forced = false;
                }
            }
        }

        /// <summary>
        /// Only null reference and OnlineManagerException errors are caught here; the reader is
        /// closed in every case.
        /// </summary>
        private void ReadForceListCallback(IAsyncResult asyncres)
        {
            IServiceReader reader = null;
            try
            {
                reader = OnlineDevice.EndExecuteService(asyncres);
                ReadForceList(reader);
            }
            catch (NullReferenceException e)
            {
                Debug.WriteLine(e);
            }
            catch (OnlineManagerException e)
            {
                Debug.WriteLine(e);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Item tags arrive as a sequence: a reference tag creates the current item and tag 3122
        /// attaches its previous values, then clears it. A bit reference can mark the next absolute
        /// reference to be skipped. Any other tag id throws.
        /// </summary>
        private bool ReadForceListItems(IServiceTagReader tagResult)
        {
            ERROR theError = ERROR.Ok;
            var bIgnoreNextAbsTag = false;
            ForceItem item = null;
            foreach (var tag in tagResult)
            {
                ushort uErrorCode;
                switch (tag.TagId)
                {
                    case 1:
                        uErrorCode = tag.ReadUShort();
                        theError = (ERROR)uErrorCode;
                        // Failed and Parameter stop parsing and still let expressions update with
                        // what was read.
                        if (theError == ERROR.Failed || theError == ERROR.Parameter)
                        {
                            return true;
                        }
                        break;
                    case 17:
                        ReadAbsoluteRef(ref bIgnoreNextAbsTag, ref item, tag);
                        break;
                    case 24:
                        ReadBitRef(out bIgnoreNextAbsTag, out item, tag);
                        break;
                    case 32:
                        item = ReadPropertyCallRef(tag);
                        break;
                    case 3122:
                        ReadForcePreviousValues(item, tag);
                        item = null;
                        break;

                    default:
                        throw new OnlineManagerException("Unexpected tag in force list monitoring");
                }
            }
            // Ok, including a reply without an error tag, lets expressions update; any other code
            // starts an asynchronous read from the list's counter and defers the update to that
            // read.
            if (theError == ERROR.Ok)
            {
                return true;
            }
            ReadForceList(MonitoringHelper.ForceList.Counter, false);
            return false;
        }

        /// <summary>
        /// Reads two values, each as long as the item's raw value; a 3122 tag without a preceding
        /// reference tag leaves item null and throws.
        /// </summary>
        private static void ReadForcePreviousValues(ForceItem item, IServiceTagReader tag)
        {
            if (item == null)
            {
                throw new OnlineManagerException("Unexpected error in force list reading");
            }
            var valueBeforeIn = tag.ReadBytes(item.RawValue.Length);
            var valueBeforeOut = tag.ReadBytes(item.RawValue.Length);

            item.RawValueBeforeIn = valueBeforeIn;
            item.RawValueBeforeOut = valueBeforeOut;
        }

        /// <summary>
        /// Fields must be read in this exact order to keep the reader's position; the address uses
        /// the same 255 bit value as byte-sized absolute references, with count bytes.
        /// </summary>
        private ForceItem ReadPropertyCallRef(IServiceTagReader tag)
        {
            ForceItem result;
            var count = tag.ReadUShort();
            var area = tag.ReadUShort();
            var typeGuid = tag.ReadUShort();
            var offset = tag.ReadInt();
            var pouSignatureID = tag.ReadInt();
            var typeSignatureID = tag.ReadInt();
            var value = tag.ReadBytes(count);
            var pai = new PropertyAddressInfo(count, typeGuid, pouSignatureID, typeSignatureID, area, offset);
            result = new ForceItem(new AbsoluteAddressInfo(area, offset, 255, count), pai, value);
            MonitoringHelper.ForceList.AddForceItem(result);
            return result;
        }

        /// <summary>
        /// A non-zero first field makes the next absolute reference tag be skipped; the reserved
        /// byte is still read so the value byte comes from the right position.
        /// </summary>
        private void ReadBitRef(out bool bIgnoreNextAbsoluteRefTag, out ForceItem item, IServiceTagReader tag)
        {
            bIgnoreNextAbsoluteRefTag = tag.ReadUShort() != 0;
            var area = tag.ReadUShort();
            var offset = tag.ReadInt();
            int bytes = tag.ReadUShort();
            int bits = tag.ReadByte();
            tag.ReadByte(); //reserved
            var value = tag.ReadBytes(1);
            var addrInfo = new AbsoluteAddressInfo(area, offset, (byte)bits, bytes);
            item = new ForceItem(addrInfo, null, value);
            MonitoringHelper.ForceList.AddForceItem(item);
        }

        /// <summary>
        /// The value is read before the skip check so a skipped tag is still fully consumed, and
        /// item stays on the previous bit item for a following 3122 tag.
        /// </summary>
        private void ReadAbsoluteRef(ref bool bIgnoreNextAbsoluteRefTag, ref ForceItem item, IServiceTagReader tag)
        {
            var area = tag.ReadUShort();
            var offsetBits = tag.ReadInt();
            var bytes = tag.ReadUShort();
            var value = tag.ReadBytes(bytes);
            if (bIgnoreNextAbsoluteRefTag)
            {
                bIgnoreNextAbsoluteRefTag = false;
                return;
            }
            AbsoluteAddressInfo addrInfo;
            // A zero byte count means the offset is in bits: offsetBits 19 gives byte offset 2,
            // bit 3, with size 0.
            if (bytes == 0)
            {
                addrInfo = new AbsoluteAddressInfo(area, offsetBits / 8, (byte)(offsetBits % 8), 0);
            }
            else
            {
                addrInfo = new AbsoluteAddressInfo(area, offsetBits, 255, bytes);
            }
            item = new ForceItem(addrInfo, null, value);
            MonitoringHelper.ForceList.AddForceItem(item);
        } 

        #endregion
    }
}
