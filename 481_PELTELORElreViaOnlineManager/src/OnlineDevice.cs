/*
 * Implements the part of the online device that talks to a runtime over tagged services: listing
 * and deleting applications, reading and checking the target identity, and logging in. Each
 * operation builds a request with CreateService or a TaggedServiceWriter, adds data and complex
 * tags, runs it through ExecuteService (or BeginExecuteService followed by EndExecuteService for
 * login) and then walks the reply tags by TagId. CheckTargetIdent and
 * ReadInternalTargetInformation derive a requested type, id and version from the device object or
 * the explicit identification, then pass them to ReadTargetInformationFromDevice. Login runs
 * DeviceReLogin or DeviceLogin, then DeviceLoginWithCreateSession, which may create a session and
 * then picks the XOR or asymmetric login by the negotiated crypt type. These login methods share
 * the session id, challenge, crypt type, the _reLogin and _duringLoginWithSession flags, and the
 * temporary session id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.Online.Services;

namespace PELTELOR.ElreVia.OnlineManager
{
    public partial class OnlineDevice
      : IOnlineDevice25
      , IOnlineDevice24
      , ISupportsOnlineUserManagementItemsRefresh
      , IOnlineX509CertificateAgent2
      , IOnlineDeviceSecurity3
      , ICanHandleAddressChangeWarningForNameTracking
      , IOnlineDeviceWithAdvancedServices
      , IOnlineDeviceWithVolatilePasswordPolicy
    {
        /// <include file='doc\IOnlineDevice.uex' path='docs/doc[@for="IOnlineDevice.ReadApplicationList"]/*' />
        public string[] ReadApplicationList(int nStartIndex, int nMaxCount)
        {
            // The disposal check comes before any request is built, so a disposed device fails
            // with ObjectDisposedException and sends nothing.
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            // Names collect in reply order, and are copied into a plain string array at the end.
            LList<string> _ApplicationList = new LList<string>();

            // Service group 2, service 24 returns the application list, and the two paging values
            // below form its only argument tag.
            ITaggedServiceWriter writer = CreateService(
              2,
              24);

            // Tag 1 carries the paging window as two 32-bit values in this order: start index
            // first, then maximum count.
            IDataNodeWriter dnw = writer.AddDataTag(
              1,
              ContentAlignment.Align40);
            // The cast reinterprets a negative index as a large unsigned value, e.g. -1 becomes
            // 0xFFFFFFFF; 0 selects the first application.
            dnw.Write((uint)nStartIndex);               // int nStartIndex - At which application to start (0 = first).
            // The parameterless overload passes Int32.MaxValue here, i.e. 0x7FFFFFFF, so in
            // practice no limit is requested.
            dnw.Write((uint)nMaxCount);                 // int nMaxCount - Maximum number of applications to be returned in the list parameter.

            foreach (IServiceTagReader tr in ExecuteService(
              writer))
            {
                // Only complex tag 129 holds application entries; other top-level reply tags are
                // passed over without being read.
                if (tr.TagId == 129)
                {
                    // Find application name
                    foreach (IServiceTagReader tr2 in tr)
                    {
                        // Each tag 3 inside an entry adds one UTF-8 name, so an entry holding two
                        // such tags would contribute two names.
                        if (tr2.TagId == 3)
                        {
                            string stApplName = tr2.ReadString(Encoding.UTF8);
                            _ApplicationList.Add(stApplName);
                        }
                        else
                        {
                            // Any other sub-tag is consumed by reading its bytes, so the reader
                            // moves past it to the next sub-tag.
                            tr2.ReadBytes();
                        }
                    }
                }

            }
            // An empty reply yields an empty array rather than null.
            string[] st = new string[_ApplicationList.Count];
            _ApplicationList.CopyTo(st);
            return st;
        }

        /// <include file='doc\IOnlineDevice.uex' path='docs/doc[@for="IOnlineDevice.ReadApplicationList"]/*' />
        public string[] ReadApplicationList()
        {
            // Starting at 0 with Int32.MaxValue as the count requests the whole list in a single
            // call.
            return (ReadApplicationList(0, Int32.MaxValue));
        }

        /// <include file='doc\IOnlineDevice.uex' path='docs/doc[@for="IOnlineDevice.DeleteApplication"]/*' />
        public void DeleteApplication(string stApplication)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            // Service group 2, service 4 deletes the named application; the name goes into complex
            // tag 129, sub-tag 16.
            ITaggedServiceWriter writer = CreateService(
              2,
              4);

            IComplexNodeWriter cnw = writer.AddComplexTag(129);
            IDataNodeWriter dnw = cnw.AddDataTag(
              16,
              ContentAlignment.Align40);
            // The name is written as UTF-8 and then padded with zero bytes up to the alignment
            // chosen for the tag.
            dnw.Write(stApplication, Encoding.UTF8);
            dnw.AlignWithFillByte(0);

            foreach (IServiceTagReader outTag in ExecuteService(
              writer))
            {

                // The error code can arrive either nested in reply tag 129 (as sub-tag 1 or 65407)
                // or as a top-level tag 65407; both paths go through DeleteApplication_ReadReply.
                if (outTag.TagId == 129)
                {
                    // Find Error Code
                    foreach (IServiceTagReader outTag2 in outTag)
                    {
                        if (outTag2.TagId == 1
                          || outTag2.TagId == 65407)
                        {
                            // Returning here stops after the first nested error code, so later
                            // reply tags are never examined; the top-level 65407 branch below does
                            // not return and keeps iterating.
                            DeleteApplication_ReadReply(stApplication, outTag2);
                            return;
                        }
                    }
                }
                else if (outTag.TagId == 65407)
                {
                    DeleteApplication_ReadReply(stApplication, outTag);
                }
            }
        }

        /// <summary>
        /// Translates the reply's 16-bit error code. NotSupported becomes an OnlineManagerException
        /// whose message names the application. Parameter and 0 are accepted silently, and any
        /// other code is raised through OnlineUtility.ThrowResultException.
        /// </summary>
        private static void DeleteApplication_ReadReply(string stApplication, IServiceTagReader tag)
        {
            // Error:
            ERROR err = (ERROR)tag.ReadUShort();
            if (err == ERROR.NotSupported)
                throw (new OnlineManagerException(string.Format(Strings.DeleteDenied, stApplication)));
            else
            {
                // Because ERROR.Parameter is grouped with 0, a delete that the device answers with
                // that code returns normally.
                if (err != ERROR.Parameter && err != 0)
                    OnlineUtility.ThrowResultException(err);
            }
        }

        /// <summary>
        /// Reads the target information from a device.
        /// </summary>
        /// <returns>Target information structure</returns>
        internal TargetInformation ReadInternalTargetInformation()
        {
            // Shortcut: If we have a GUID of a device object in the Device Repository, 
            // use that instead extraction a target id, version, and type.
            var result = new TargetInformation
            {
                Result = 16,
                TargetId = 0,
                TargetVersion = 0,
                TargetType = 0,
                DeviceName = string.Empty,
                VendorName = string.Empty,
                NodeName = string.Empty,
                RtsVersion = 0,
                Flags = 0,
                NumChannels = 0,
                SerialNumber = string.Empty,
                NetworkAdapters = new Dictionary<IPAddress, IPAddress>(),
            };
            // The identification comes from the device object registered under _guidDeviceObject
            // when that GUID is set. Only when the GUID is empty is _explicitDeviceId used.
            IDeviceIdentification devIdent = null;
            uint uiRequestedType = 0;
            uint uiRequestedVersion = 0;
            uint uiRequestedId = 0;
            if (_guidDeviceObject != Guid.Empty)
            {
                devIdent = GetDeviceObjectFromGuid(_guidDeviceObject).DeviceIdentification;
            }
            else
            {
                // Another shortcut: Use target extension which was already setup 
                if (_explicitDeviceId != null)
                {
                    devIdent = this._explicitDeviceId;
                }
            }
            // Without any identification, the default result (Result 16, zero ids, empty strings,
            // empty adapter map) is returned and no request is sent.
            if (devIdent == null)
            {
                // nothing to check
                return result;
            }

            uiRequestedType = (uint)devIdent.Type;
            try
            {
                // A version that ConvertVersionToNumber cannot handle falls back to 0 instead of
                // aborting the read.
                uiRequestedVersion = ConvertHelper.ConvertVersionToNumber(devIdent.Version);
            }
            catch
            {
                uiRequestedVersion = 0;
            }
            try
            {
                // The id is expected as two hexadecimal halves separated by a space, e.g. "0010
                // 0002" becomes 0x0010 << 16 | 0x0002 = 0x00100002. A missing half, non-hex text
                // or a half above FFFF throws, is caught, and leaves the id at 0.
                string[] idParts = devIdent.Id.Split(' ');
                ushort idFirstHalf = ushort.Parse(idParts[0], System.Globalization.NumberStyles.HexNumber);
                ushort idSecondHalf = ushort.Parse(idParts[1], System.Globalization.NumberStyles.HexNumber);
                uiRequestedId = ((uint)idFirstHalf << 16 | (uint)idSecondHalf);
            }
            catch
            {
                uiRequestedId = 0;
            }

            // ask the device
            result = ReadTargetInformationFromDevice(uiRequestedType, uiRequestedId, uiRequestedVersion);
            // If type, id and version all end up 0 and no OEM override exists,
            // ReadTargetInformationFromDevice returns its default without contacting the device.
            return result;
        }

        /// <summary>
        /// Sends the identity query (service group 1, service 1) and fills a TargetInformation from
        /// whichever reply tags arrive. Any field without a matching tag keeps the default set
        /// below.
        /// </summary>
        internal TargetInformation ReadTargetInformationFromDevice(uint uiRequestedType = 0, uint uiRequestedId = 0, uint uiRequestedVersion = 0)
        {
            // Result starts at 16 and stays there unless the reply carries tag 5 or tag 65407;
            // CheckTargetIdent treats 16 as the case that needs a field-by-field comparison.
            var result = new TargetInformation
            {
                Result = 16,
                TargetId = 0,
                TargetVersion = 0,
                TargetType = 0,
                DeviceName = string.Empty,
                VendorName = string.Empty,
                NodeName = string.Empty,
                RtsVersion = 0,
                Flags = 0,
                NumChannels = 0,
                SerialNumber = string.Empty,
                NetworkAdapters = new Dictionary<IPAddress, IPAddress>(),
            };

            // An OEM customization value under OnlineManager/RequestedDeviceIdentification
            // overrides the caller's arguments when it is a Tuple of three uints, taken in the
            // order type, id, version.
            if (APEnvironment.Engine.OEMCustomization.HasValue("OnlineManager", "RequestedDeviceIdentification"))
            {
                var idTuple = APEnvironment.Engine.OEMCustomization.GetValue("OnlineManager", "RequestedDeviceIdentification") as Tuple<uint, uint, uint>;
                if (idTuple != null)
                {
                    uiRequestedType = idTuple.Item1;
                    uiRequestedId = idTuple.Item2;
                    uiRequestedVersion = idTuple.Item3;
                }
                else if (uiRequestedType == 0 && uiRequestedId == 0 && uiRequestedVersion == 0)
                {
                    // The value exists but is not such a tuple, so the caller's arguments stay,
                    // and all three being zero skips the request just like the branch without a
                    // customization.
                    return result;
                }
            }
            else if (uiRequestedType == 0 && uiRequestedId == 0 && uiRequestedVersion == 0)
            {
                return result;
            }

            ITaggedServiceWriter writer = CreateService(
              1,
              1);
            IDataNodeWriter dnw = writer.AddDataTag(
              1,
              ContentAlignment.Align40);
            // The three values go into tag 1 as 32-bit numbers in the order type, id, version,
            // which is also the order the reply's tag 1 is read back.
            dnw.Write(uiRequestedType);
            dnw.Write(uiRequestedId);
            dnw.Write(uiRequestedVersion);

            foreach (IServiceTagReader resTag in ExecuteService(
              writer))
            {
                switch (resTag.TagId)
                {
                    case 5:
                        // Tag 5 carries the 16-bit result code that CheckTargetIdent evaluates,
                        // e.g. 31, 32 or 33 for a version, type or id mismatch.
                        result.Result = resTag.ReadUShort();
                        break;
                    case 1:
                        result.TargetType = resTag.ReadUInt();
                        result.TargetId = resTag.ReadUInt();
                        result.TargetVersion = resTag.ReadUInt();

                        Debug.WriteLine(string.Format("TargetType={0}", result.TargetType));
                        Debug.WriteLine(string.Format("TargetId={0}", result.TargetId));
                        Debug.WriteLine(string.Format("TargetVersion={0}", result.TargetVersion));
                        break;
                    case 2:
                        // Targetname:
                        resTag.ReadUInt();               // Dummy-Read
                        // The name is read as UTF-16 (Encoding.Unicode) after a leading 32-bit
                        // value that is discarded; tags 3 and 4 use the same layout.
                        result.DeviceName = resTag.ReadString(Encoding.Unicode);

                        Debug.WriteLine("DeviceName=" + result.DeviceName);
                        break;
                    case 3:
                        // Targetvendor:
                        resTag.ReadUInt();               // Dummy-Read   
                        result.VendorName = resTag.ReadString(Encoding.Unicode);

                        Debug.WriteLine("VendorName=" + result.VendorName);
                        break;
                    case 4:
                        // NodeName
                        resTag.ReadUInt();               // Dummy-Read
                        result.NodeName = resTag.ReadString(Encoding.Unicode);

                        Debug.WriteLine("NodeName=" + result.NodeName);
                        break;
                    case 6:
                        // RuntimeVersion
                        result.RtsVersion = resTag.ReadUInt();

                        Debug.WriteLine(string.Format("RuntimeVersion={0}", result.RtsVersion));
                        break;
                    case 7:
                        // Flags
                        result.Flags = resTag.ReadUInt();
                        // Only bits 0x01 and 0x02 are decoded, and only for the debug output; the
                        // full value stays in Flags for callers.
                        Debug.WriteLine(string.Format(
                          "ReplyFlags => NSPF_ENCRYPTED_COMM_SUPPORTED={0}, NSPF_ENCRYPTED_COMM_REQUIRED={1}",
                          ((result.Flags & 0x01) != 0),
                          ((result.Flags & 0x02) != 0)));
                        break;
                    case 8:
                        // The channel count is a 16-bit value, unlike the 32-bit fields around it.
                        result.NumChannels = resTag.ReadUShort();

                        Debug.WriteLine(string.Format("ReplyNumChannels={0}", result.NumChannels));
                        break;
                    case 9:
                        // SerialNumber:
                        resTag.ReadUInt();               // Dummy-Read
                        // Same discard-then-read layout as the names, but the serial number is
                        // decoded as ASCII.
                        result.SerialNumber = resTag.ReadString(Encoding.ASCII);
                        Debug.WriteLine("ReplySerialNumber=" + result.SerialNumber);
                        break;
                    case 10:
                        // Tag 10 starts with a 16-bit count, followed by that many pairs of 32-bit
                        // values: address, then netmask.
                        ushort numAdapterIpAddrInfos = resTag.ReadUShort();
                        Debug.WriteLine(string.Format("ReplyIpAddrInfo={0}", numAdapterIpAddrInfos));
                        if (result.NetworkAdapters == null)
                        {
                            result.NetworkAdapters = new Dictionary<IPAddress, IPAddress>();
                        }
                        for (int ii = 0; ii < numAdapterIpAddrInfos; ii++)
                        {
                            // Be careful about big/little-endian conversion:
                            IPAddress ip = new IPAddress((long)(resTag.ReadUInt()));
                            byte[] bytes = ip.GetAddressBytes();
                            // IPAddress(long) takes the first octet from the low byte, so the
                            // bytes are reversed to treat the high byte as the first octet. For
                            // example, 0xC0A80001 gives bytes 01 00 A8 C0, which reversed read as
                            // 192.168.0.1.
                            IPAddress ipAddress = new IPAddress(new byte[] { bytes[3], bytes[2], bytes[1], bytes[0] });

                            ip = new IPAddress((long)(resTag.ReadUInt()));
                            bytes = ip.GetAddressBytes();
                            // The netmask is reversed the same way, e.g. 0xFFFFFF00 becomes
                            // 255.255.255.0.
                            IPAddress ipMask = new IPAddress(new byte[] { bytes[3], bytes[2], bytes[1], bytes[0] });

                            Debug.WriteLine(string.Format("ReplyIpAddrInfo[{0}] .IpAddr={1} .NetMask={2}", ii, ipAddress, ipMask));
                            // Dictionary.Add throws ArgumentException when the same address
                            // appears twice in one reply, and that ends the whole read.
                            result.NetworkAdapters.Add(ipAddress, ipMask);
                        }
                        break;
                    case 65407:
                        // Tag 65407 marks the query as unanswered; its content is not read, and
                        // Result 24 makes CheckTargetIdent raise ErrCheckIdNotSupported.
                        result.Result = 24;
                        break;
                    default:
                        // Unknown tags are only logged to the console, and their content is not
                        // read here.
                        Console.WriteLine(string.Format("CheckTargetIdent(): Unknown TagId '{0}'", resTag.TagId));
                        break;
                }
            }

            return result;
        }

        /// <include file='doc\IOnlineDevice.uex' path='docs/doc[@for="IOnlineDevice.CheckTargetIdent"]/*' />
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high",
          Justification = "Old code, will be improved by seperate issues")]
        public TargetInformation CheckTargetIdent()
        {
            // Type, id and version are derived the same way as in ReadInternalTargetInformation,
            // but the device object is also kept, so its DeviceInfo name can appear in mismatch
            // messages.
            IDeviceIdentification devIdent = null;
            IDeviceObject deviceObject = null;
            uint uiRequestedType = 0;
            uint uiRequestedVersion = 0;
            uint uiRequestedId = 0;
            if (_guidDeviceObject != Guid.Empty)
            {
                deviceObject = GetDeviceObjectFromGuid(_guidDeviceObject);
                devIdent = deviceObject.DeviceIdentification;
            }
            else
            {
                // Another shortcut: Use target extension which was already setup 
                if (_explicitDeviceId != null)
                {
                    devIdent = this._explicitDeviceId;
                }
            }
            // Unlike ReadInternalTargetInformation, a missing identification yields null rather
            // than a default TargetInformation, so callers must check for null.
            if (devIdent == null)
            {
                // nothing to check
                return null; // yes, this is different from the foregoing case
            }

            uiRequestedType = (uint)devIdent.Type;
            try
            {
                // An unparsable version becomes 0, which the version comparison below masks to 0
                // as well.
                uiRequestedVersion = ConvertHelper.ConvertVersionToNumber(devIdent.Version);
            }
            catch
            {
                uiRequestedVersion = 0;
            }

            try
            {
                // Same two-halves hexadecimal parse as above; any failure leaves the requested id
                // at 0.
                string[] idParts = devIdent.Id.Split(' ');
                ushort idFirstHalf = ushort.Parse(idParts[0], System.Globalization.NumberStyles.HexNumber);
                ushort idSecondHalf = ushort.Parse(idParts[1], System.Globalization.NumberStyles.HexNumber);
                uiRequestedId = ((uint)idFirstHalf << 16 | (uint)idSecondHalf);
            }
            catch
            {
                uiRequestedId = 0;
            }

            // ask the device
            var replyParams = ReadTargetInformationFromDevice(uiRequestedType, uiRequestedId, uiRequestedVersion);

            // evaluate the information

            var result = replyParams.Result;

            if (result == 24) // Gateway doesn't support Target Check
            {
                throw new OnlineManagerException(Strings.ErrCheckIdNotSupported);
            }
            else if (result != 16 && result != 0)
            { // Target Mismatch - an error occured
                // Any result other than 0, 16 and 24 counts as a mismatch. Codes 32, 33 and 31 map
                // to type, id and version reasons; any other code keeps reason 0 with the plain
                // TargetMismatch message.
                var message = Strings.TargetMismatch;
                TargetMismatchException.MismatchReason reason = 0;
                if (result == 32)
                {
                    reason = TargetMismatchException.MismatchReason.TypeMismatch;
                }
                else if (result == 33)
                {
                    reason = TargetMismatchException.MismatchReason.IdMismatch;
                }
                else if (result == 31)
                {
                    reason = TargetMismatchException.MismatchReason.VersionMismatch;
                }

                if (result == 33 || result == 32)
                {
                    // The detailed message naming both the expected and the actual device is used
                    // only for type or id mismatches, and only when both names are non-empty.
                    if (deviceObject != null && deviceObject.DeviceInfo != null && !string.IsNullOrEmpty(deviceObject.DeviceInfo.Name) && !string.IsNullOrEmpty(replyParams.DeviceName))
                    { // Type or Id mismatch and we know what we expected and what we got. 
                        message = string.Format(Strings.TargetMismatchWithDetails, deviceObject.DeviceInfo.Name, replyParams.DeviceName);
                    }
                }
                string sId = String.Format("{0:X4} {1:X4}", (replyParams.TargetId >> 16) & 0xFFFF, replyParams.TargetId & 0xFFFF);
                string sVersion = String.Format("{0}.{1}.{2}.{3}", (replyParams.TargetVersion >> 24) & 0xff, (replyParams.TargetVersion >> 16) & 0xff, (replyParams.TargetVersion >> 8) & 0xff, replyParams.TargetVersion & 0xff);
                // This identification of the actual device goes into TargetMismatchException2
                // together with the expected devIdent and the reported names, so a handler can
                // show both sides.
                IDeviceIdentification actualIdentification = APEnvironment.DeviceRepository.CreateDeviceIdentification((int)replyParams.TargetType, sId, sVersion);
                throw new TargetMismatchException2(message, devIdent, actualIdentification, replyParams.DeviceName, replyParams.VendorName, reason) { };
            }
            else if (result == 16)
            { // Device information may still be wrong - also an error
              // Following issue is taking place when Runtime System is newer than the one registered
              // in Device Repository. FENVAVEL-11477
              // We do check now even if uiRequestedXXX is zero because RTS is prepared to this now
                uint VERSION_VALID_MASK = 0xFF000000;
                // With result 16 the device has not decided itself. Each reported field is
                // compared only when it is non-zero, and versions only on their top byte. So
                // requested 0x03050A00 and reported 0x03051000 pass, while reported 0x04000000
                // fails.
                if (
                    (replyParams.TargetType != 0 && replyParams.TargetType != devIdent.Type) ||
                    (replyParams.TargetId != 0 && replyParams.TargetId != uiRequestedId) ||
                    (replyParams.TargetVersion != 0 && ((replyParams.TargetVersion & VERSION_VALID_MASK) != (uiRequestedVersion & VERSION_VALID_MASK)))
                   )
                {
                    // There IS a mismatch - explain what went wrong: 
                    TargetMismatchException.MismatchReason reason = 0;
                    // Reasons combine as flags, one per differing field. The non-zero guards are
                    // not applied here, so a field the device reported as 0 also adds its flag
                    // when it differs from the request.
                    if (replyParams.TargetType != devIdent.Type)
                        reason |= TargetMismatchException.MismatchReason.TypeMismatch;
                    if (replyParams.TargetId != uiRequestedId)
                        reason |= TargetMismatchException.MismatchReason.IdMismatch;
                    if ((replyParams.TargetVersion & VERSION_VALID_MASK) != (uiRequestedVersion & VERSION_VALID_MASK))
                        reason |= TargetMismatchException.MismatchReason.VersionMismatch;
                    string sId = String.Format("{0:X4} {1:X4}", (replyParams.TargetId >> 16) & 0xFFFF, replyParams.TargetId & 0xFFFF);
                    string sVersion = String.Format("{0}.{1}.{2}.{3}", (replyParams.TargetVersion >> 24) & 0xff, (replyParams.TargetVersion >> 16) & 0xff, (replyParams.TargetVersion >> 8) & 0xff, replyParams.TargetVersion & 0xff);
                    // The actual identification is built exactly as in the mismatch branch above,
                    // from the reported type, id and version.
                    IDeviceIdentification devIdentOfActualDevice = APEnvironment.DeviceRepository.CreateDeviceIdentification((int)replyParams.TargetType, sId, sVersion);
                    throw new TargetMismatchException2(Strings.TargetMismatch, devIdent, devIdentOfActualDevice, replyParams.DeviceName, replyParams.VendorName, reason) { };
                }
                // Fall through - everything is fine!
            }
            // Result 0 returns here without any field comparison, as does result 16 when every
            // compared field matched.
            return replyParams;
        }


        /// <summary>
        /// Relogin considering whether crypt algorithm is already known (CRYPTTYPE_ASYMMETRIC only)<br />
        /// </summary>
        private ERROR DeviceReLogin()
        {
            // _reLogin is set only for this call. DeviceLoginWithCreateSession reads it and, after
            // a relogin, leaves _duringLoginWithSession set.
            _reLogin = true;
            ERROR err = DeviceLogin();
            _reLogin = false;
            return err;
        }

        private ERROR DeviceLogin()
        {
            // Clearing _flags means a reply without tag 36 leaves no target properties from an
            // earlier login.
            _flags = 0;
            bool bNeedsAdditionalCreateSession = false;
            // A session id at or below MAGIC_SESSION_ID means there is no device session yet.
            // Runtimes older than RTS_VERSION_35160 run InteractiveLogin before the device login;
            // newer ones run it after the device login succeeds.
            if (_dwSessionId <= MAGIC_SESSION_ID)
            {
                if (RuntimeSystemVersion < Constants.RTS_VERSION_35160)
                    InteractiveLogin();
                else
                    bNeedsAdditionalCreateSession = true; // mark it to do after login
            }
            // The login uses the real session id when one exists, i.e. neither MAGIC_SESSION_ID
            // nor 0. Otherwise it uses MAGIC_SESSION_ID, which makes DeviceLoginWithCreateSession
            // create a session first.
            uint dwCurrentSessionId = MAGIC_SESSION_ID;
            if (_dwSessionId != MAGIC_SESSION_ID && _dwSessionId != 0)
                dwCurrentSessionId = _dwSessionId;
            // A temporary session id from an earlier CreateSession is kept only while a session
            // login is in progress or the gateway is still connected; otherwise it is discarded.
            if (!(_duringLoginWithSession || _gateway.IsConnected))
                _tempSessionIdDuringLogin = 0;
            // Reusing the temporary id means DeviceLoginWithCreateSession skips the CreateSession
            // request and goes straight to the crypt-specific login.
            if (dwCurrentSessionId == MAGIC_SESSION_ID && _tempSessionIdDuringLogin != 0)
                dwCurrentSessionId = _tempSessionIdDuringLogin;
            ERROR err = DeviceLoginWithCreateSession(dwCurrentSessionId);
            // For newer runtimes, InteractiveLogin runs only after a successful device login; on
            // failure the error is returned without it.
            if (err == ERROR.Ok && bNeedsAdditionalCreateSession)
                InteractiveLogin();
            return err;
        }

        /// <summary>
        /// send login request (CRYPTTYPE_XOR)
        /// </summary>
        private ERROR DeviceLoginXor(uint dwCurrentSessionId)
        {
            // Service group 1, service 2 carries the login; the writer gets the same header value
            // and session id arguments as the CreateSession request.
            ITaggedServiceWriter writer = new TaggedServiceWriter(_channel.CommunicationBufferSize,
                                                                  0xCD55,
                                                                  _channel.ByteOrder,
                                                                  1,
                                                                  2,
                                                                  dwCurrentSessionId);
            // Crypttype
            writer.AddDataTag(34,
                                     ContentAlignment.Align40).Write((uint)_cryptTypeToUse);
            // Challenge
            if (_dwChallenge != 0)
                writer.AddDataTag(35,
                                               ContentAlignment.Align40).Write(_dwChallenge);
            // Credentials go into complex tag 129: the user name in sub-tag 16, using the encoding
            // that CommonHelper.GetUserAndGroupEncoding picks for this device, padded with zero
            // bytes.
            IComplexNodeWriter cnw = writer.AddComplexTag(
              129
              );
            // Username
            IDataNodeWriter dnw = cnw.AddDataTag(
              16,
              ContentAlignment.Align42);
            dnw.Write(_stUsername, CommonHelper.GetUserAndGroupEncoding(this));
            dnw.AlignWithFillByte(0);
            // Password
            if (_dwChallenge != 0 && _cryptTypeToUse == CryptType.XOR)
            {
                // The password is sent only when a challenge is known and XOR is in use. Without a
                // challenge the request carries only the user name, and the reply can supply the
                // crypt type and challenge for a later attempt.
                var encryptionService = APEnvironment.SecurityEncryptionService;
                // EncryptPassword receives the plain password, an empty byte array, an empty
                // string and the challenge; the resulting bytes go into sub-tag 17.
                byte[] passwdCrypted = encryptionService.EncryptPassword(1u,
                    _stPassword,
                    new byte[] { },
                    string.Empty,
                    _dwChallenge,
                    null);
                cnw.AddDataTag(
                        17,
                        ContentAlignment.Align40
                        ).Write(passwdCrypted);
            }

            // The result stays Failed when no reply carries a result sub-tag 32.
            ERROR err = ERROR.Failed;
            // BeginExecuteService is followed at once by EndExecuteService, so this call waits for
            // the reply before reading tags.
            IAsyncResult ar = BeginExecuteService(writer, null, new DeviceLoginState());
            foreach (IServiceTagReader outTag in EndExecuteService(ar))
            {
                switch (outTag.TagId)
                {
                    // Tags 130 and 65410 are read the same way: sub-tag 32 is the result, 33 the
                    // session id, and 36 the target property flags.
                    case 130:
                        // Get Result
                        foreach (IServiceTagReader tag2 in outTag)
                        {
                            switch (tag2.TagId)
                            {
                                case 32:
                                    err = (ERROR)tag2.ReadUShort();
                                    if (err == 0)
                                    {
                                        // Only a zero result stores the current user name and
                                        // password as the last valid pair.
                                        _stUsernameLastValid = _stUsername;
                                        _stPasswordLastValid = _stPassword;
                                    }
                                    break;
                                case 33:
                                    // The session id is taken whenever this sub-tag is present,
                                    // independent of the result code.
                                    _dwSessionId = tag2.ReadUInt();
                                    break;
                                case 36:
                                    _flags = (TargetProperties)(int)tag2.ReadUInt();
                                    break;
                            }
                        }
                        break;
                    case 65410:
                        // Get Result
                        foreach (IServiceTagReader tag2 in outTag)
                        {
                            switch (tag2.TagId)
                            {
                                case 32:
                                    err = (ERROR)tag2.ReadUShort();
                                    if (err == 0)
                                    {
                                        _stUsernameLastValid = _stUsername;
                                        _stPasswordLastValid = _stPassword;
                                    }
                                    break;
                                case 33:
                                    _dwSessionId = tag2.ReadUInt();
                                    break;
                                case 36:
                                    _flags = (TargetProperties)(int)tag2.ReadUInt();
                                    break;
                            }
                        }
                        break;
                    case 34:
                        // The crypt type and challenge can arrive under 34/35 or under
                        // 65314/65315. Both forms update the same fields, which the next
                        // DeviceLoginXor call then sends.
                        _cryptTypeToUse = (CryptType)outTag.ReadUInt();
                        break;
                    case 35:
                        _dwChallenge = outTag.ReadUInt();
                        break;
                    case 65314:
                        _cryptTypeToUse = (CryptType)outTag.ReadUInt();
                        break;
                    case 65315:
                        _dwChallenge = outTag.ReadUInt();
                        break;
                }
            }

            return err;
        }

        /// <summary>
        /// Send CreateSession request for current gateway session id
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high",
          Justification = "Old code, will be improved by seperate issues")]
        private ERROR DeviceLoginWithCreateSession(uint dwCurrentSessionId)
        {
            // The flag is set for the whole login so that DeviceLogin keeps
            // _tempSessionIdDuringLogin on a retry. It is cleared at the end unless a relogin is
            // running.
            _duringLoginWithSession = true;
            // Only the placeholder MAGIC_SESSION_ID triggers CreateSession (service group 1,
            // service 10); a real session id goes straight to the crypt-specific login.
            if (dwCurrentSessionId == MAGIC_SESSION_ID)
            {
                // create session
                ITaggedServiceWriter writer = new TaggedServiceWriter(_channel.CommunicationBufferSize,
                                                                      0xCD55,
                                                                      _channel.ByteOrder,
                                                                      1,
                                                                      10,
                                                                      dwCurrentSessionId);

                IComplexNodeWriter cw = writer.AddComplexTag(131);
                // The client type defaults to SESS_INFO_CLIENT_TYPE_PROGRAMMING_SYSTEM unless the
                // gateway driver implements ICustomClientType.
                uint clientType = SESS_INFO_CLIENT_TYPE_PROGRAMMING_SYSTEM;
                ICustomClientType customClientType = _gateway.Driver as ICustomClientType;
                if (customClientType != null)
                    clientType = customClientType.CustomClientType;

                // Client information goes into complex tag 131 as sub-tags: 64 client type, 65
                // product name, 66 company, 68 profile name, 67 host name, 69 client version. Each
                // string is UTF-8 and zero-padded.
                cw.AddDataTag(64,
                              ContentAlignment.Align40)
                  .Write(clientType);
                IDataNodeWriter ddw = cw.AddDataTag(
                  65,
                  ContentAlignment.Align40);
                ddw.Write(APEnvironment.Engine.OEMCustomization.ProductName, Encoding.UTF8);
                ddw.AlignWithFillByte(0);

                // The company name comes from the OEM customization when present, otherwise from
                // the assembly's company attribute, otherwise stays empty.
                string companyName = "";
                if (APEnvironment.Engine.OEMCustomization.HasValue(null, "Company"))
                    companyName = APEnvironment.Engine.OEMCustomization.GetStringValue(null, "Company");
                else
                {
                    var companyAttributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                    if (companyAttributes.Length > 0)
                        companyName = (companyAttributes[0] as System.Reflection.AssemblyCompanyAttribute)?.Company;
                }

                ddw = cw.AddDataTag(
                  66,
                  ContentAlignment.Align40);
                ddw.Write(companyName, Encoding.UTF8);
                ddw.AlignWithFillByte(0);

                ddw = cw.AddDataTag(
                                  68,
                                  ContentAlignment.Align40);
                ddw.Write(APEnvironment.ProfileName, Encoding.UTF8);
                ddw.AlignWithFillByte(0);

                ddw = cw.AddDataTag(
                  67,
                  ContentAlignment.Align40);
                string dnsname = "";
                try
                {
                    // The host name is the machine name plus "." plus the domain, e.g. "PC01" and
                    // "corp" give "PC01.corp". An empty domain still leaves a trailing dot, and
                    // only an exception drops the suffix.
                    dnsname = "." + System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
                }
                catch { dnsname = ""; }
                string sAllNames = System.Environment.MachineName + dnsname;
                ddw.Write(sAllNames, Encoding.UTF8);
                ddw.AlignWithFillByte(0);

                ddw = cw.AddDataTag(
                  69,
                  ContentAlignment.Align40);
                string clientVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                ddw.Write(clientVersion, Encoding.UTF8);
                ddw.AlignWithFillByte(0);

                // Tag 70 sits at top level, outside tag 131, and offers the crypt types the client
                // supports; the reply's tag 70 carries the chosen one.
                writer.AddDataTag(70,
                                  ContentAlignment.Align40).Write((uint)_supportedCryptType);

                foreach (IServiceTagReader outTag in EndExecuteService(BeginExecuteService(writer, null, new DeviceLoginState())))
                {
                    switch (outTag.TagId)
                    {
                        case 33:
                            // Session Id
                            dwCurrentSessionId = outTag.ReadUInt();
                            // The new id is also kept as the temporary session id, so a repeated
                            // DeviceLogin reuses it while the gateway stays connected.
                            _tempSessionIdDuringLogin = dwCurrentSessionId;
                            break;
                        case 70:
                            _cryptTypeToUse = (CryptType)outTag.ReadUInt();
                            break;
                        case 65407:
                            // Error Tag
                            ERROR err = (ERROR)outTag.ReadUShort();
                            // An unknown-command error ends the login on runtimes at or above
                            // RTS_VERSION_35160. On older ones it switches to XOR and continues.
                            // Returning here skips the reset at the end, so
                            // _duringLoginWithSession remains set.
                            if (err == ERROR.L7UnknownCmd)
                            {
                                if (RuntimeSystemVersion >= Constants.RTS_VERSION_35160)
                                    return (ERROR.Failed); // pending error, service not even supported (Default: terminate gateway connection)
                                else
                                    _cryptTypeToUse = CryptType.XOR;
                            }
                            else if (err != 0)
                                return (err);
                            break;
                    }
                }
            }

            ERROR result;
            // A crypt type of 0, meaning none was negotiated, is handled like XOR.
            if (_cryptTypeToUse == CryptType.XOR || _cryptTypeToUse == 0)
            { // used if server does not support CreateSessionReq / no crypt and ASYMMETRIC failed with GATEWAY_IS_TERMINATED
                result = DeviceLoginXor(dwCurrentSessionId);
            }
            else if (_cryptTypeToUse == CryptType.ASYMMETRIC)
            {
                result = DeviceLoginAsymmetric(dwCurrentSessionId);
            }
            else
            {
                // Any other crypt type value fails without sending a login request.
                result = ERROR.Failed; // unsupported crypt type
            }
            // After a relogin the flag stays set, so DeviceLogin keeps the temporary session id on
            // the next attempt.
            if (!_reLogin)
                _duringLoginWithSession = false;
            return result;
        }

    }
}
