/*
 * Checks device state before a switch to operational mode, reads the target identification, times
 * echo round trips, stores logged-on credentials, and manages X.509 certificates and certificate
 * scenarios on the device. Each device call builds a request with CreateService, adds aligned data
 * tags, runs it through ExecuteService, and walks the response tags. A result tag is mapped to an
 * ERROR value, which OnlineUtility.ThrowResultException turns into an exception. The two listing
 * methods page through results by calling themselves again. They pass back the last thumbprint or
 * scenario ID for as long as the device answers EntriesRemaining. GetTargetIdent and
 * SendEchoService swallow exceptions and report failure through a null or false return instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DebugUI;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.GatewayService;
using PELTELOR.ElreVia.LanguageModelUtilityObject;
using PELTELOR.ElreVia.LogicalObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    public partial class OnlineDevice : IOnlineDevice25, IOnlineDevice24, IOnlineDevice23, IOnlineDevice22, IOnlineDevice21, IOnlineDevice20, IOnlineDevice19, IOnlineDevice18, IOnlineDevice17, IOnlineDevice16, IOnlineDevice15, IOnlineDevice14, IOnlineDevice13, IOnlineDevice12, IOnlineDevice11, IOnlineDevice10, IOnlineDevice9, IOnlineDevice8, IOnlineDevice7, IOnlineDevice6, IOnlineDevice5, IOnlineDevice4, IOnlineDevice3, IOnlineDevice2, IOnlineDevice, IDisposable, IGenericInterfaceExtensionProvider, IOnlineX509CertificateAgent2, IOnlineX509CertificateAgent, IOnlineDeviceSecurity3, IOnlineDeviceSecurity2, IOnlineDeviceSecurity, ICanHandleAddressChangeWarningForNameTracking, ISupportsOnlineUserManagementItemsRefresh, IOnlineDeviceWithAdvancedServices, IOnlineDeviceWithVolatilePasswordPolicy
    {
        #region Methods

        /// <summary>
        /// Veryfies if it is possible to switch to operational mode on a device that is currently
        /// in service mode. In case of errors, an OnlineManagerException with a detailed error
        /// message is thrown.
        /// </summary>
        private void PrecheckRequirementsForSwitchingToOperationalMode()
        {
            // None of the checks below throws. Each one appends a line to stError and sets bError,
            // so the single OnlineManagerException at the end lists every problem found. stError
            // starts with the formatted failure headline followed by a blank line.
            bool bError = false;
            string stError = string.Format(Strings.FailedSettingNewOperatingMode,
                Strings.OperatingModeOperational.ToUpperInvariant()) + Environment.NewLine + Environment.NewLine;
            // problemApps counts applications on the device that are logged in or not stopped.
            // foundApps counts project applications that belong to this device. The two counts are
            // compared at the end.
            int problemApps = 0;
            int foundApps = 0;
            ApplicationState[] appStates;
            string[] loggedInNames;
            // The first read supplies the application states and the second supplies names and
            // login details. The loop below pairs the two lists by index.
            ReadApplicationList(out var appNames, out appStates);
            ReadApplicationList2(out loggedInNames, out var loggedInApps);
            // The device-side pass runs only when both lists came back with equal lengths.
            // Otherwise it is skipped and problemApps stays 0.
            if (loggedInNames != null && appStates != null && loggedInNames.Length == appStates.Length && loggedInApps.Length == appStates.Length)
            {
                for (int i = 0; i < loggedInNames.Length; i++)
                {
                    // An application counts as a problem when it has a project name or a profile,
                    // or is not in STOP. Only those not in RUN add an error line. For example, an
                    // application in RUN with a project name raises problemApps by one but adds no
                    // message.
                    if (loggedInApps[i].ProjectName != null || loggedInApps[i].Profile != null ||
                        appStates[i] != ApplicationState.STOP)
                    {
                        problemApps++;
                        if (appStates[i] != ApplicationState.RUN)
                        {
                            stError += string.Format(Strings.ErrAppNotInRun, loggedInNames[i]) + Environment.NewLine;
                            bError = true;
                        }
                    }
                }
            }
            // In the second pass, every object of the primary project whose type is an application
            // is walked upward through its parents until the first device object is reached.
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] allkeys = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid g in allkeys)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);
                if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                {
                    string appName = stub.Name;
                    while (stub.ParentObjectGuid != Guid.Empty)
                    {
                        stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
                        if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                        {
                            // An application whose nearest device object is a different device is
                            // not counted or checked; the break ends the parent walk for it.
                            if (stub.ObjectGuid != _guidDeviceObject)
                            {
                                break;
                            }
                            foundApps++;
                            // The forced-variable query needs IOnlineApplication18. An older
                            // implementation adds an error line, and the break ends all further
                            // checks for that application.
                            IOnlineApplication18 onlApp = APEnvironment.OnlineMgr.GetApplication(g) as IOnlineApplication18;
                            if (onlApp == null)
                            {
                                stError += string.Format(Strings.ErrAppImplementationTooOld, appName,
                                    nameof(IOnlineApplication18)) + Environment.NewLine;
                                bError = true;
                                break;
                            }
                            if (onlApp.GetForcedVarRefs().Length != 0)
                            {
                                stError += string.Format(Strings.ErrAppHasActiveForces, appName) + Environment.NewLine;
                                bError = true;
                            }
                            // OperatingState is a set of flags, so each test masks one bit.
                            // FLOW_ENABLE adds one line, and any bit from the long group below
                            // adds one more line.
                            if ((onlApp.OperatingState & OperatingState.FLOW_ENABLE) > 0)
                            {
                                stError += string.Format(Strings.ErrAppIsFlowEnabled, appName) + Environment.NewLine;
                                bError = true;
                            }
                            if ((onlApp.OperatingState & OperatingState.EXCEPTION) > 0 ||
                                (onlApp.OperatingState & OperatingState.EXIT) > 0 ||
                                (onlApp.OperatingState & OperatingState.DELETE) > 0 ||
                                (onlApp.OperatingState & OperatingState.DOWNLOAD) > 0 ||
                                (onlApp.OperatingState & OperatingState.LOAD_BOOTPROJECT) > 0 ||
                                (onlApp.OperatingState & OperatingState.NONE) > 0 ||
                                (onlApp.OperatingState & OperatingState.RETAIN_MISMATCH) > 0 ||
                                (onlApp.OperatingState & OperatingState.ONLINE_CHANGE) > 0 ||
                                (onlApp.OperatingState & OperatingState.RESET) > 0 ||
                                (onlApp.OperatingState & OperatingState.RUN_AFTER_DOWNLOAD) > 0 ||
                                (onlApp.OperatingState & OperatingState.STORE_BOOTPROJECT) > 0 ||
                                (onlApp.OperatingState & OperatingState.RESET_ALL) > 0)
                            {
                                stError += string.Format(Strings.ErrAppIsInWrongOperatingState, appName) + Environment.NewLine;
                                bError = true;
                            }
                            // Only enabled breakpoints matter. The inner break stops at the first
                            // one, so the message appears at most once per application.
                            IBP[] breakpoints = APEnvironment.BPMgr.GetBreakpoints(onlApp.ApplicationGuid);
                            if (breakpoints != null && breakpoints.Length > 0)
                            {
                                foreach (var breakpoint in breakpoints)
                                {
                                    if (breakpoint.IsEnabled)
                                    {
                                        stError += string.Format(Strings.ErrAppHasActiveBreakpoint, appName) + Environment.NewLine;
                                        bError = true;
                                        break;
                                    }
                                }
                            }
                            // The boot project consistency check needs IOnlineApplication8.
                            // Without it, this check is left out for the application.
                            var consistTest = onlApp as IOnlineApplication8;
                            if (consistTest != null)
                            {
                                bool bPlcConsistent = false;
                                bool bSimulated = false;
                                bool bSilentLogin = false;
                                bool bLoggedOut = false;
                                // When the application is not logged in, a login is tried just for
                                // this check. bSilentLogin becomes true when Login returns false
                                // or throws. bLoggedOut records that this method did the login and
                                // must log out again.
                                if (!onlApp.IsLoggedIn)
                                {
                                    try
                                    {
                                        bSilentLogin = !onlApp.Login(false);
                                        if (!bSilentLogin)
                                        {
                                            bLoggedOut = true;
                                        }
                                    }
                                    catch
                                    {
                                        bSilentLogin = true;
                                    }
                                }
                                if (!bSilentLogin)
                                {
                                    // Logout happens only when this method did the login, so a
                                    // session that was already open stays open.
                                    consistTest.CheckFileConsistency(out bPlcConsistent, out bSimulated);
                                    if (bLoggedOut)
                                    {
                                        onlApp.Logout();
                                    }
                                }
                                // A failed login is handled like an inconsistent boot project,
                                // because consistency could not be checked. The break ends the
                                // parent walk for this application.
                                if (!bPlcConsistent || bSilentLogin) //not consisten or cannot login check -> program issue
                                {
                                    stError += string.Format(Strings.ErrBootProjectDoesNotMatch, appName) + Environment.NewLine;
                                    bError = true;
                                    break;
                                }
                            }
                            // Once the first device ancestor has been handled, the parent walk
                            // ends and the next project object is examined.
                            break;
                        }
                    }
                }
            }
            // Example: if the device has 3 applications that are logged in or not stopped and the
            // project has 2 under this device, the message reports (3) and (2).
            if (problemApps != foundApps)
            {
                stError += Environment.NewLine + $"Number of applications on the device ({problemApps.ToString()}) and in the project ({foundApps.ToString()}) is different." + Environment.NewLine;
                bError = true;
            }
            if (bError)
                throw new OnlineManagerException(stError);
        }


        /// <summary>
        /// Tries to read the target identification.
        /// <para/>
        /// If the service is not supported or fails, null is returned.
        /// On success the function returns the DeviceIdentification. All other out-values are filled.
        /// </summary>
        /// <param name="stDeviceName">name of the device</param>
        /// <param name="stVendorName">vendor of the device</param>
        /// <param name="stNodeName">name of the node (firmware name)</param>
        /// <param name="runtimeVersion">version of the runtime</param>
        /// <returns>a device identification object, or null</returns>
        public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName,
            out Version runtimeVersion)
        {
            runtimeVersion = new Version("0.0.0.0");
            ITaggedServiceWriter srv;
            IDeviceIdentification ret = null;
            stDeviceName = string.Empty;
            stVendorName = string.Empty;
            stNodeName = string.Empty;
            // The three values are sent as zeros in tag 1 of the request and replaced from tag 1
            // of the response.
            uint ul1 = 0, ul2 = 0, ul3 = 0;
            try
            {
                srv = CreateService(1L, 1);
                IDataNodeWriter data = srv.AddDataTag(1,
                    ContentAlignment.Align40);
                data.Write(ul1);
                data.Write(ul2);
                data.Write(ul3);
                // error starts as NoObject and changes only through tag 5 or tag 65407. Only
                // NotSupported leads to a null return. Any other value, NoObject included, still
                // builds an identification from whatever was read.
                ERROR error = ERROR.NoObject;

                foreach (IServiceTagReader reader in ExecuteService(srv))
                {
                    switch (reader.TagId)
                    {
                        case 5:
                            error = (ERROR)reader.ReadUShort();
                            break;
                        case 1:
                            ul1 = reader.ReadUInt();
                            ul2 = reader.ReadUInt();
                            ul3 = reader.ReadUInt();
                            break;
                        case 2:
                            // Each string tag starts with a 32-bit value, which is read and
                            // discarded before the Unicode string.
                            reader.ReadUInt();
                            stDeviceName = reader.ReadString(Encoding.Unicode);
                            break;
                        case 3:
                            reader.ReadUInt();
                            stVendorName = reader.ReadString(Encoding.Unicode);
                            break;
                        case 4:
                            reader.ReadUInt();
                            stNodeName = reader.ReadString(Encoding.Unicode);
                            break;
                        case 6:
                        {
                            uint rtVer = reader.ReadUInt();
                            if (rtVer > 0)
                            {
                                string s = $"{(rtVer >> 24 & 0xFF)}.{(rtVer >> 16 & 0xFF)}.{(rtVer >> 8 & 0xFF)}.{(rtVer & 0xFF)}";
                                runtimeVersion = new Version(s);
                            }
                        }
                            break;
                        // Tag 65407 marks the whole service as not supported, whatever its
                        // content.
                        case 65407:
                            error = ERROR.NotSupported;
                            break;
                    }
                }
                if (error == ERROR.NotSupported) return null;

                string ident = $"{(ul2 >> 16 & 0xFFFF):X4} {(ul2 & 0xFFFF):X4}";
                string desc = $"{(ul3 >> 24 & 0xff)}.{(ul3 >> 16 & 0xff)}.{(ul3 >> 8 & 0xff)}.{(ul3 & 0xff)}";
                ret = APEnvironment.DeviceRepository.CreateDeviceIdentification((int)ul1, ident, desc);
            }
            catch
            {
            }

            // ret is assigned only after all parsing has finished. Any exception along the way,
            // including a failed service call, leaves it null.
            return ret;
        }

        public void ResetLoggedOnUser()
        {
            // Clears the user name, raising the update event through
            // SetUserNameAndTriggerUpdateEvent. Also empties the current password and both
            // last-valid copies.
            SetUserNameAndTriggerUpdateEvent(string.Empty);
            _stPassword = "";
            _stUsernameLastValid = "";
            _stPasswordLastValid = "";
        }
        public void SetLoggedOnUser(string stUser, string stPassword)
        {
            // The key-flag assertion runs before any field is changed. The credentials are then
            // stored both as current and as last valid, and volatile credentials are switched on.
            CodeAccessSecurity.AssertCallerHasKeyFlag("LoggedOnPassword");
            SetUserNameAndTriggerUpdateEvent(stUser);
            _stPassword = stPassword;
            _stUsernameLastValid = stUser;
            _stPasswordLastValid = stPassword;
            _bUseVolatileCredentials = true;
        }


        /// <summary>
        /// Occurs before writting a variable.
        /// </summary>
        public event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;

        #region Echo Service

        /// <summary>
        /// Returns false without sending anything when the device is not connected, the object is
        /// disposed, or a disconnect is in progress.
        /// </summary>
        public bool SendEchoService(bool bSendPayload, out TimeSpan duration, out int nPayloadSize)
        {
            bool bResult = false;
            duration = new TimeSpan(0, 0, 0);
            nPayloadSize = 0;
            if (!IsConnected || _bDisposed || _bInDisconnect)
            { return false; }
            try
            {
                ITaggedServiceWriter srvWriter = CreateService(1L, 5);
                if (bSendPayload == true)
                {
                    nPayloadSize = srvWriter.AvailableBytes;
                    // The payload fills the rest of the service. Available bytes are rounded down
                    // to a multiple of 4, then 20 bytes are taken off. For example, 1003 available
                    // gives 1000, then 980 payload bytes.
                    nPayloadSize = nPayloadSize - (nPayloadSize % 4) - 20; // header of whole service and first tag must be subtracted
                    IDataNodeWriter dwPayloadLength = srvWriter.AddDataTag(81, ContentAlignment.Align40);
                    dwPayloadLength.Write(nPayloadSize); // write payload length for request payload part
                    IDataNodeWriter dwPayload = srvWriter.AddDataTag(83, ContentAlignment.Align40);
                    // The payload is all zero bytes; only its size affects the timing.
                    dwPayload.Write(new byte[nPayloadSize]); // write payload for request
                    // The same length goes out twice, in tag 81 before the payload and in tag 82
                    // after it.
                    IDataNodeWriter dwPayloadLengthVerify = srvWriter.AddDataTag(82, ContentAlignment.Align40);
                    dwPayloadLengthVerify.Write(nPayloadSize); // write payload length for request payload part, for verification of firmware before crc
                }
                // Only the ExecuteService call is timed, using UtcNow ticks. The response content
                // is not inspected.
                DateTime startTime = DateTime.UtcNow;
                ExecuteService(srvWriter);
                duration = new TimeSpan(DateTime.UtcNow.Ticks - startTime.Ticks);
                System.Diagnostics.Trace.WriteLine(bSendPayload == true ? "[Echo service] Duration (with " + nPayloadSize + "bytes payload): " + duration.TotalMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + "ms":
                    "[Echo service] Duration: " + duration.TotalMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + "ms");
                bResult = true;
            }
            catch
            { }
            // An exception leaves bResult false. duration then stays zero, while nPayloadSize may
            // already hold the computed size.
            return bResult;
        }
        #endregion Echo Service

        #region IOnlineX509CertificateAgent Members

        public void DownloadCert(X509Certificate2 cert, OnlineX509TrustLevel trustLevel, object backend = null)
        {
            // error starts as NotSupported, so the method throws unless the response carries a
            // result tag with Ok.
            ERROR error = ERROR.NotSupported;
            // A null certificate is rejected before any service is created.
            if (cert == null)
            { throw new ArgumentOutOfRangeException(nameof(cert)); }
            ITaggedServiceWriter srv = CreateService(34L, 1);
            srv.AddDataTag(1, ContentAlignment.Align40)
                .Write((uint)trustLevel); // uiLevel
            IDataNodeWriter data = ((IComplexNodeWriter)srv)
                .AddDataTag(5, ContentAlignment.Align40);
            // Exporting as X509ContentType.Cert yields the DER-encoded public certificate only,
            // without a private key.
            data.Write(cert.Export(X509ContentType.Cert));
            // Pads the tag content with zero bytes up to the tag alignment.
            data.AlignWithFillByte(0);

            IServiceReader response = ExecuteService(srv);
            // Result tags are read only when the response header's command group is 162. Any other
            // group leaves error at NotSupported, so the call throws below.
            if (response.Header.CommandGroup == 162)
            {
                foreach (IServiceTagReader reader in (IEnumerable<IServiceTagReader>)response)
                {
                    switch (reader.TagId)
                    {
                        case 65407:
                            error = (ERROR)reader.ReadUShort();
                            break;
                    }
                }
            }
            if (error != ERROR.Ok)
                OnlineUtility.ThrowResultException(error);
        }

        public X509Certificate2 UploadCert(byte[] byPlcThumbprint, OnlineX509TrustLevel trustLevel, object backend = null)
        {
            X509CustomCertificate2 cert = null;
            ERROR error = ERROR.NotSupported;
            // A null thumbprint or one shorter than 20 bytes is rejected; longer arrays are sent
            // unchanged.
            if (byPlcThumbprint == null || byPlcThumbprint.Length < 20)
            { throw new ArgumentOutOfRangeException(nameof(byPlcThumbprint)); }
            ITaggedServiceWriter srv = CreateService(34L, 2);
            srv.AddDataTag(1, ContentAlignment.Align40)
                .Write((uint)trustLevel); // uiLevel
            IDataNodeWriter data = ((IComplexNodeWriter)srv)
                .AddDataTag(4, ContentAlignment.Align40);
            data.Write(byPlcThumbprint); // byPlcThumbprint
            data.AlignWithFillByte(0);

            IServiceReader response = ExecuteService(srv);
            if (response.Header.CommandGroup == 162)
            {
                foreach (IServiceTagReader reader in (IEnumerable<IServiceTagReader>)response)
                {
                    switch (reader.TagId)
                    {
                        case 5:
                            byte[] rawdata = reader.ReadBytes();
                            cert = new X509CustomCertificate2();
                            // The raw bytes are loaded into X509CustomCertificate2, and the
                            // requested thumbprint is stored on it. The returned certificate
                            // therefore carries the device-side thumbprint next to its own.
                            cert.Import(rawdata);
                            cert.UpdatePlcThumbprint(byPlcThumbprint);
                            break;
                        case 65407:
                            error = (ERROR)reader.ReadUShort();
                            break;
                    }
                }
            }
            // If the result is Ok but no certificate tag arrived, null is returned.
            if (error != ERROR.Ok)
                OnlineUtility.ThrowResultException(error);
            return cert;
        }

        public void DeleteCert(byte[] byPlcThumbprint, OnlineX509TrustLevel trustLevel, bool bDeletePrivateKey, object backend = null)
        {
            ERROR error = ERROR.NotSupported;
            if (byPlcThumbprint == null || byPlcThumbprint.Length < 20)
            { throw new ArgumentOutOfRangeException(nameof(byPlcThumbprint)); }
            ITaggedServiceWriter srv = CreateService(34L, 3);
            srv.AddDataTag(1, ContentAlignment.Align40)
                .Write((uint)trustLevel); // uiLevel
            IDataNodeWriter data = ((IComplexNodeWriter)srv)
                .AddDataTag(4, ContentAlignment.Align40);
            data.Write(byPlcThumbprint); // byPlcThumbprint
            data.AlignWithFillByte(0);
            // Tag 23 is added only when the private key is to be deleted too. Otherwise the
            // request has no such tag.
            if (bDeletePrivateKey)
            {
                srv.AddDataTag(23, ContentAlignment.Align40)
                    .Write((uint)1); // bDeletePrivateKey
            }
            IServiceReader response = ExecuteService(srv);
            if (response.Header.CommandGroup == 162)
            {
                foreach (IServiceTagReader reader in (IEnumerable<IServiceTagReader>)response)
                {
                    switch (reader.TagId)
                    {
                        case 65407:
                            error = (ERROR)reader.ReadUShort();
                            break;
                    }
                }
            }
            if (error != ERROR.Ok)
                OnlineUtility.ThrowResultException(error);
        }

        public void MoveCert(byte[] byPlcThumbprint, OnlineX509TrustLevel trustLevel, OnlineX509TrustLevel trustLevelDestination, object backend = null, object backendDestination = null)
        {
            ERROR error = ERROR.NotSupported;
            if (byPlcThumbprint == null || byPlcThumbprint.Length < 20)
            { throw new ArgumentOutOfRangeException(nameof(byPlcThumbprint)); }
            // The source level goes in tag 1, the thumbprint in tag 4 and the destination level in
            // tag 7.
            ITaggedServiceWriter srv = CreateService(34L, 4);
            srv.AddDataTag(1, ContentAlignment.Align40)
                .Write((uint)trustLevel); // uiLevelSource
            IDataNodeWriter data = ((IComplexNodeWriter)srv)
                .AddDataTag(4, ContentAlignment.Align40);
            data.Write(byPlcThumbprint); // byPlcThumbprint
            data.AlignWithFillByte(0);
            srv.AddDataTag(7, ContentAlignment.Align40)
                .Write((uint)trustLevelDestination); // uiLevelDestination

            IServiceReader response = ExecuteService(srv);
            if (response.Header.CommandGroup == 162)
            {
                foreach (IServiceTagReader reader in (IEnumerable<IServiceTagReader>)response)
                {
                    switch (reader.TagId)
                    {
                        case 65407:
                            error = (ERROR)reader.ReadUShort();
                            break;
                    }
                }
            }
            if (error != ERROR.Ok)
                OnlineUtility.ThrowResultException(error);
        }

        public X509Certificate2Collection ListCerts(OnlineX509TrustLevel trustLevel, object backend = null)
        {
            X509Certificate2Collection collection = new X509Certificate2Collection();
            // Certificates from every page land in one collection. ListCertsRecursively throws on
            // a failed result, so the key-length step below runs only after a successful listing.
            _ = ListCertsRecursively(trustLevel, collection, null);

            try
            {
                const string securityScreenFullName = "PELTELOR.ElreVia.SecurityManager.UI.ISecurityScreen";
                // The key-length step runs only when the active view's type implements an
                // interface with this full name. The interface is matched by its name string.
                Type activeViewType = APEnvironment.Engine.Frame?.ActiveView?.GetType();
                if (activeViewType != null &&
                    Array.Exists(activeViewType.GetInterfaces(), x => x.FullName.Equals(securityScreenFullName)))
                {
                    // The supported key lengths are cast to uint and stored under this key in the
                    // file option root. Any failure here is ignored, and the listing is still
                    // returned.
                    object[] info = GetAdditionalCertificateInformation(AdditionalCertificateInformationUsage.SelectableKeyLengthList, null);
                    uint[] keyLengths = info.Select(x => (uint)x).ToArray();
                    APEnvironment.OptionStorage.GetRootKey(OptionRoot.File).CreateSubKey("{7C6058B9-091D-4C1C-A699-132D288AA777}")["SelectableKeyLengthValues"] = keyLengths;
                }
            }
            catch //getting supported key sizes could not work
            { }
            return collection;
        }

        private ERROR ListCertsRecursively(OnlineX509TrustLevel trustLevel, X509Certificate2Collection certs, byte[] byLastReceivedThumbprint)
        {
            ERROR error = ERROR.NotSupported;

            ITaggedServiceWriter srv = CreateService(34L, 5);
            srv.AddDataTag(1, ContentAlignment.Align40)
                .Write((uint)trustLevel); // uiLevel
            // The first call passes null and sends no continuation tag. Later calls send the last
            // thumbprint from the previous page.
            if (byLastReceivedThumbprint != null)
            {
                IDataNodeWriter data = ((IComplexNodeWriter)srv)
                    .AddDataTag(4, ContentAlignment.Align40);
                data.Write(byLastReceivedThumbprint);
                data.AlignWithFillByte(0);
            }
            IServiceReader response = ExecuteService(srv);

            // Cleared so that only the last tag-4 thumbprint of this response becomes the next
            // continuation point.
            byLastReceivedThumbprint = null;
            IList<byte[]> rawDataArr = new LList<byte[]>();
            IList<byte[]> thumbprintArr = new LList<byte[]>();
            foreach (IServiceTagReader reader in (IEnumerable<IServiceTagReader>)response)
            {
                switch (reader.TagId)
                {
                    case 5:
                        rawDataArr.Add(reader.ReadBytes());
                        break;
                    case 4:
                        byLastReceivedThumbprint = reader.ReadBytes();
                        thumbprintArr.Add(byLastReceivedThumbprint);
                        break;
                    case 65407:
                        error = (ERROR)reader.ReadUShort();
                        break;
                }
            }

            // Certificate data and thumbprints are paired by index. If their counts differ, none
            // of this page's certificates are added, but paging still goes on.
            if (rawDataArr.Count == thumbprintArr.Count)
            {
                for (int i = 0; i < thumbprintArr.Count; i++)
                {
                    X509CustomCertificate2 cert = new X509CustomCertificate2();
                    cert.Import(rawDataArr[i]);
                    cert.UpdatePlcThumbprint(thumbprintArr[i]);
                    certs.Add(cert);
                }
            }

            // EntriesRemaining triggers one more request, and its result replaces error, so the
            // last page decides the outcome. Each page adds one nesting level, and a failing
            // nested call throws from inside.
            if (error == ERROR.EntriesRemaining)
                error = ListCertsRecursively(trustLevel, certs, byLastReceivedThumbprint);
            if (error != ERROR.Ok)
                OnlineUtility.ThrowResultException(error);
            return error;
        }

        #endregion IOnlineX509CertificateAgent Members

        #region IOnlineX509CertificateAgent2 Members

        public IList<IOnlineX509Scenario> ListScenarios()
        {
            IList<IOnlineX509Scenario> scenarios = new LList<IOnlineX509Scenario>();
            // uint.MaxValue means no last ID yet, so the first request carries no tag 3.
            _ = ListScenariosRecursively(scenarios, uint.MaxValue);
            return scenarios;
        }

        private ERROR ListScenariosRecursively(IList<IOnlineX509Scenario> scenarios, uint uiLastReceivedID)
        {
            ERROR error = ERROR.NotSupported;
            // All scenario strings are decoded as ASCII.
            Encoding strEncoding = Encoding.ASCII;

            ITaggedServiceWriter srv = CreateService(34L, 6);
            if (uiLastReceivedID < uint.MaxValue)
            {
                srv.AddDataTag(3, ContentAlignment.Align40)
                .Write(uiLastReceivedID); // uiLast
            }
            IServiceReader response = ExecuteService(srv);

            foreach (IServiceTagReader reader in response)
            {
                switch (reader.TagId)
                {
                    // Tag 129 is a nested tag whose child tags describe one scenario. Each
                    // scenario starts at the DeviceTrustAnchor trust level.
                    case 129:
                    {
                        OnlineX509Scenario tmpScenario = new OnlineX509Scenario
                        {
                            TrustLevel = OnlineX509TrustLevel.DeviceTrustAnchor
                        };
                        IServiceTagEnumerator tagEnumerator = reader.GetEnumerator();
                        IList<string> keyUsages = new LList<string>();

                        while (tagEnumerator.MoveNext())
                        {
                            switch (tagEnumerator.Current.TagId)
                            {
                                case 15:
                                    tmpScenario.DnsName = tagEnumerator.Current.ReadString(strEncoding);
                                    break;
                                case 14:
                                    tmpScenario.Email = tagEnumerator.Current.ReadString(strEncoding);
                                    break;
                                case 18:
                                    tmpScenario.IpAddress = tagEnumerator.Current.ReadString(strEncoding);
                                    break;
                                case 19:
                                    tmpScenario.RegisteredOidName = tagEnumerator.Current.ReadString(strEncoding);
                                    break;
                                case 16:
                                    tmpScenario.Uri = tagEnumerator.Current.ReadString(strEncoding);
                                    break;
                                // Tags 25 and 26 are not read. Their presence alone adds Missing
                                // or Expired to the state flags.
                                case 26:
                                    tmpScenario.State |= OnlineX509CertStates.Expired;
                                    break;
                                case 25:
                                    tmpScenario.State |= OnlineX509CertStates.Missing;
                                    break;
                                // Tag 21 may repeat, with one key-usage string each, collected for
                                // later. Tag 20 sets the key-usage flags directly.
                                case 21:
                                    keyUsages.Add(tagEnumerator.Current.ReadString(strEncoding));
                                    break;
                                case 20:
                                    tmpScenario.KeyUsages = (X509KeyUsageFlags)tagEnumerator.Current.ReadUInt();
                                    break;
                                case 12:
                                    tmpScenario.Subject = new Oid(tagEnumerator.Current.ReadString(strEncoding));
                                    break;
                                case 13:
                                    tmpScenario.SubjectReadableName = tagEnumerator.Current.ReadString(strEncoding);
                                    break;
                                case 4:
                                {
                                    // A non-empty thumbprint is stored as bytes and also appended
                                    // to PlcThumbprint as uppercase hex; for example {0xAB, 0x01}
                                    // appends "AB01". It also marks the scenario as New.
                                    byte[] thumbprint = tagEnumerator.Current.ReadBytes();
                                    if (thumbprint != null && thumbprint.Length > 0)
                                    {
                                        tmpScenario.UpdatePlcThumbprint(thumbprint);
                                        for (int j = 0; j < thumbprint.Length; j++)
                                            tmpScenario.PlcThumbprint += thumbprint[j].ToString("X2");
                                        tmpScenario.State |= OnlineX509CertStates.New;
                                    }
                                }
                                    break;
                                case 3:
                                    // The ID of the last scenario in the page becomes the
                                    // continuation point for the next request.
                                    tmpScenario.ID = tagEnumerator.Current.ReadUInt();
                                    uiLastReceivedID = tmpScenario.ID;
                                    break;
                                case 22:
                                    tmpScenario.Component = tagEnumerator.Current.ReadString(strEncoding);
                                    break;
                                case 11:
                                    tmpScenario.Description = tagEnumerator.Current.ReadString(strEncoding);
                                    break;
                                case 10:
                                    tmpScenario.Name = tagEnumerator.Current.ReadString(strEncoding);
                                    break;
                            }
                        }
                        // Scenarios without a Component are dropped, although their ID has already
                        // advanced uiLastReceivedID. Collected key-usage strings are applied only
                        // when at least one arrived.
                        if (!string.IsNullOrEmpty(tmpScenario.Component))
                        {
                            if (keyUsages.Count > 0)
                            {
                                tmpScenario.UpdateKeyUsageExtensions(keyUsages);
                            }
                            scenarios.Add(tmpScenario);
                        }
                    }
                        break;
                    case 65407:
                        error = (ERROR)reader.ReadUShort();
                        break;
                }
            }

            // Paging works as in ListCertsRecursively: EntriesRemaining asks again from the last
            // ID, and any final result other than Ok throws.
            if (error == ERROR.EntriesRemaining)
                error = ListScenariosRecursively(scenarios, uiLastReceivedID);
            if (error != ERROR.Ok)
                OnlineUtility.ThrowResultException(error);
            return error;
        }

        public ushort CreateSelfSignedCert(uint uiScenarioID, uint uiKeyLength, uint uiValidDays, object backend = null)
        {
            ERROR error = ERROR.NotSupported;
            // 0xFFFF marks that no ID arrived. Without tag 27, OperationDenied is thrown even when
            // the result was Ok.
            ushort ucID = 0xFFFF;
            // Key lengths below 2048 are rejected locally; for example 1024 throws, while 2048 and
            // 4096 are sent. The validity in days is not range-checked.
            if (uiKeyLength < 2048u)
            { throw new ArgumentOutOfRangeException(nameof(uiKeyLength), uiKeyLength, "Key length must be at least 2048bit."); }
            ITaggedServiceWriter srv = CreateService(34L, 7);
            srv.AddDataTag(3, ContentAlignment.Align40)
                .Write(uiScenarioID);
            srv.AddDataTag(9, ContentAlignment.Align40)
                .Write(uiKeyLength);
            srv.AddDataTag(24, ContentAlignment.Align40)
                .Write(uiValidDays);

            IServiceReader response = ExecuteService(srv);
            foreach (IServiceTagReader reader in (IEnumerable<IServiceTagReader>)response)
            {
                switch (reader.TagId)
                {
                    case 27:
                        ucID = reader.ReadUShort();
                        break;
                    case 65407:
                        error = (ERROR)reader.ReadUShort();
                        break;
                }
            }
            // Pending is accepted just like Ok. Every other result throws.
            switch (error)
            {
                case ERROR.Ok:
                case ERROR.Pending:
                    break;
                default:
                    OnlineUtility.ThrowResultException(error);
                    break;
            }
            if (ucID == 0xFFFF)
            {
                OnlineUtility.ThrowResultException(ERROR.OperationDenied);
            }
            return ucID;
        }

        /// <summary>
        /// Has the device create a key pair for the scenario and returns its certificate signing request, in the
        /// way CreateSelfSignedCert has it create a self-signed certificate.
        /// </summary>
        public byte[] CreateCertSigningRequest(uint uiScenarioID, uint uiKeyLength, object backend = null)
        {
            ERROR error = ERROR.NotSupported;
            byte[] csr = null;
            // Same local key-length limit as CreateSelfSignedCert; this request has no validity
            // tag.
            if (uiKeyLength < 2048u)
            { throw new ArgumentOutOfRangeException(nameof(uiKeyLength), uiKeyLength, "Key length must be at least 2048bit."); }
            ITaggedServiceWriter srv = CreateService(34L, (int)X509CertCommands.SRV_X509_CREATE_REQUEST);
            srv.AddDataTag((int)X509CertTags.TAG_X509_USECASE, ContentAlignment.Align40)
                .Write(uiScenarioID);
            srv.AddDataTag((int)X509CertTags.TAG_X509_KEY_LENGTH, ContentAlignment.Align40)
                .Write(uiKeyLength);

            IServiceReader response = ExecuteService(srv);
            foreach (IServiceTagReader reader in (IEnumerable<IServiceTagReader>)response)
            {
                switch (reader.TagId)
                {
                    case (int)X509CertTags.TAG_X509_CSR:
                        // Reads the rest of the tag as the request bytes and sets error to Ok. A
                        // result tag read later still overrides it.
                        csr = reader.ReadBytes((int)reader.UnreadContentSize);
                        error = ERROR.Ok;
                        break;
                    case (int)X509CertTags.TAG_X509_RESULT:
                        error = (ERROR)reader.ReadUShort();
                        break;
                }
            }
            // With an Ok result but no request data, OperationDenied is thrown; otherwise the
            // reported error is thrown.
            if (error != ERROR.Ok || csr == null)
                OnlineUtility.ThrowResultException(error == ERROR.Ok ? ERROR.OperationDenied : error);
            return csr;
        }

        #endregion IOnlineX509CertificateAgent2 Members
        #endregion Methods
    }
}
