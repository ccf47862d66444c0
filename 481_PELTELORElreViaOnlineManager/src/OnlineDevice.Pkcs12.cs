/*
 * Runs the two-round PKCS#12 import and export exchanges with the connected device, maps device
 * security setting values to communication and code protection policies, and defines helper types
 * for credential queries and pending service calls. Import and export follow the same pattern:
 * step 1 sends a tagged service with operation mode 1 and reads back a public key, a nonce and a
 * status. Step 2 is sent only when that status is Pending. It carries the password encrypted with
 * that key and nonce, plus either the container bytes (import) or a thumbprint (export), and its
 * status is turned into exceptions by one shared error handler.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;

using PELTELOR.ElreVia.Communication;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Communication.Gateway;
using PELTELOR.ElreVia.Gateway;
using PELTELOR.ElreVia.Online.COM;
using PELTELOR.ElreVia.OnlineObjects;
using PELTELOR.ElreVia.TargetSettings.Communication;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Security;

using ElreVia.Online.CDSascii;
using ELREVIA.Online.Services;

using Res = PELTELOR.ElreVia.OnlineManager.Strings;


namespace PELTELOR.ElreVia.OnlineManager
{
    public partial class OnlineDevice : IOnlineDevice25, IOnlineDevice24, IOnlineDevice23, IOnlineDevice22, IOnlineDevice21, IOnlineDevice20, IOnlineDevice19, IOnlineDevice18, IOnlineDevice17, IOnlineDevice16, IOnlineDevice15, IOnlineDevice14, IOnlineDevice13, IOnlineDevice12, IOnlineDevice11, IOnlineDevice10, IOnlineDevice9, IOnlineDevice8, IOnlineDevice7, IOnlineDevice6, IOnlineDevice5, IOnlineDevice4, IOnlineDevice3, IOnlineDevice2, IOnlineDevice, IDisposable, IGenericInterfaceExtensionProvider, IOnlineX509CertificateAgent2, IOnlineX509CertificateAgent, IOnlineDeviceSecurity3, IOnlineDeviceSecurity2, IOnlineDeviceSecurity, ICanHandleAddressChangeWarningForNameTracking, ISupportsOnlineUserManagementItemsRefresh, IOnlineDeviceWithAdvancedServices, IOnlineDeviceWithVolatilePasswordPolicy
    {
        #region IOnlineDevice15 members regarding communication and code security policies

        /// <summary>
        /// Any SelectableItemValue that matches none of the three policy constants falls back to
        /// OptionalEncryption rather than failing.
        /// </summary>
        private CommunicationPolicy ReadRuntimeSecurityPolicies_HandleCommunication(ISecuritySetting setting)
        {
            switch (setting.SelectableItemValue)
            {
                case COMMUNICATION_POLICY_NO_ENCRYPTION:
                    return CommunicationPolicy.NoEncryptionAllowed;
                case COMMUNICATION_POLICY_OPTIONAL_ENCRYPTION:
                    return CommunicationPolicy.OptionalEncryption;
                case COMMUNICATION_POLICY_ENFORCED_ENCRYPTION:
                    return CommunicationPolicy.EncryptionEnforced;
                default:
                    return CommunicationPolicy.OptionalEncryption;
            }
        }

        private CodeProtectionPolicy ReadRuntimeSecurityPolicies_HandleCodeSecurity(ISecuritySetting setting)
        {
            // The comparison is exact and case-sensitive, so "yes" or "Yes" yields Disabled; only
            // the literal "YES" enforces code encryption.
            if(setting.SelectableItemValue == "YES")
            {
                return CodeProtectionPolicy.EncryptionEnforced;
            }
            
            return CodeProtectionPolicy.Disabled;
        }
        #endregion

        #region IX509CertificateAgent2 members
        public void ImportPkcs12Container(string filePath, string password, bool exportable, object backend = null)
        {
            // Step 1 overwrites this only when the reply contains a status tag; if it does not,
            // Failed reaches the Pending check in step 2 and is thrown there.
            ERROR result = ERROR.Failed;

            // Step 1. Check if tool supports encryption and collect information that is needed for the second step. Calculate result.
            //--------------------------------------------------------------------------------------------------------------
            uint cryptTypeToUse = 2u; // the type to use in this step 2
            string cryptPubKey;
            byte[] byCryptNonce;
            // The key and nonce from this reply feed the password encryption in step 2, so step 2
            // cannot run on its own.
            result = ImportPkcs12Container_Step1(result, out cryptPubKey, out byCryptNonce);

            // Step 2 if tool supports encryption and settings from step 1 allow encryption.
            //--------------------------------------------------------------------------------------------------------------
            ImportPkcs12Container_Step2(ref result, filePath, password, exportable, cryptTypeToUse, cryptPubKey, byCryptNonce);

            // Check result and throw exceptions.
            //--------------------------------------------------------------------------------------------------------------
            if(result != ERROR.Ok)
            {
                // Step 2 has already thrown for every status its error handler recognises, so this
                // catches any remaining non-Ok result, including the initial Failed when no status
                // tag arrived.
                OnlineUtility.ThrowResultException(result);
            }
        }

        /// <summary>
        /// Command 10 of service group 34 with operation mode 1; the export path uses the same
        /// layout with command 11.
        /// </summary>
        private ERROR ImportPkcs12Container_Step1(ERROR result, out string cryptPubKey, out byte[] byCryptNonce)
        {
            ITaggedServiceWriter service1writer = CreateService(34L, 10);
            IDataNodeWriter dataNodeWriterOperationMode = service1writer.AddDataTag(37, ContentAlignment.Align40);
            dataNodeWriterOperationMode.Write(0x000001U);    // step 1 
            IServiceReader readerStep1 = ExecuteService(service1writer);
            // Returns the incoming result unchanged when the reply has no status tag.
            GetStep1ReaderResults(ref result, readerStep1, out cryptPubKey, out byCryptNonce);
            
            return result;
        }

        private void ImportPkcs12Container_Step2(ref ERROR result, string filePath, string password, bool exportable, uint cryptTypeToUse, string cryptPubKey, byte[] byCryptNonce)
        {
            // Pending is the only step 1 status that lets the second round proceed.
            if(result != ERROR.Pending)
            {
                OnlineUtility.ThrowResultException(result);
            }

            ITaggedServiceWriter service2writer = CreateService(34L, 10);
            IDataNodeWriter dataNodeWriterOperationMode = service2writer.AddDataTag(37, ContentAlignment.Align40);
            dataNodeWriterOperationMode.Write(0x000002U);    // step 2

            // The whole container file is read into memory and sent as a single tag, so its size
            // is limited only by what the service writer and device accept.
            byte[] byP12 = AuthFile.ReadAllBytes(filePath);
            IDataNodeWriter dataNodeWriterExport = service2writer.AddDataTag(30, ContentAlignment.Align40);
            // The exportable flag goes to the device as one byte, 1 or 0, in tag 30.
            if (exportable)
            {
                dataNodeWriterExport.Write(((byte)(0x01)));
            }
            else
            {
                dataNodeWriterExport.Write(((byte)(0x0)));
            }
            // Pads the one-byte flag with zero bytes so that the following tag starts on the
            // writer's alignment.
            dataNodeWriterExport.AlignWithFillByte(0x0);
            IDataNodeWriter dataNodeWriterP12data = service2writer.AddDataTag(29, ContentAlignment.Align40);
            dataNodeWriterP12data.Write(byP12);
            dataNodeWriterP12data.AlignWithFillByte(0x0);

            EncryptionContext ec = new EncryptionContext
            {
                OnlineDevice = this
            };
            // Uses crypt type 2, the nonce and the public key returned by step 1. If step 1 sent
            // neither, the empty defaults set in GetStep1ReaderResults are passed instead.
            byte[] byCryptedPW = APEnvironment.SecurityEncryptionService.EncryptPassword(cryptTypeToUse, password, byCryptNonce, cryptPubKey, 0, ec);
            // The encrypted password is nested as data tag 17 inside complex tag 129, the same
            // layout the export step 2 uses.
            IDataNodeWriter dataNodeWriterCryptedPW = service2writer.AddComplexTag(129).AddDataTag(17, ContentAlignment.Align40);
            dataNodeWriterCryptedPW.Write(byCryptedPW);
            dataNodeWriterCryptedPW.AlignWithFillByte(0x0);
            IServiceReader readerStep2 = ExecuteService(service2writer);

            // Only status tag 65407 is examined. Each status found goes through the shared
            // handler, which throws for the listed P12, denial and unknown-group codes before the
            // value can reach the caller.
            foreach (IServiceTagReader subCommand in readerStep2)
            {
                switch (subCommand.TagId)
                {
                    case 65407:
                        {
                            result = (ERROR)subCommand.ReadUShort();
                            ImportExportPkcs12HandleStep2ResultErrors(result, true);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Shared by import and export step 1. The out values start empty so they are always
        /// assigned, tag order does not matter, and a repeated tag overwrites the earlier value.
        /// </summary>
        private static void GetStep1ReaderResults(ref ERROR result, IServiceReader readerStep1, out string cryptPubKey, out byte[] byCryptNonce)
        {
            cryptPubKey = string.Empty;
            byCryptNonce = Array.Empty<byte>();

            foreach (IServiceTagReader subCommand in readerStep1)
            {
                switch (subCommand.TagId)
                {
                    case 39:
                        {
                            cryptPubKey = subCommand.ReadString(Encoding.UTF8);
                        }
                        break;
                    case 38:
                        {
                            byCryptNonce = subCommand.ReadBytes();
                        }
                        break;

                    case 65407:
                        {
                            result = (ERROR)subCommand.ReadUShort();
                            // An unknown command group means the device does not offer this
                            // service at all, so it gets its own not-supported message instead of
                            // the generic result exception.
                            if(result == ERROR.L7UnknownCmdGrp)
                            {
                                throw new OnlineManagerException(Res.ErrNotSupported);
                            }

                            // Throwing here stops the loop, so any key or nonce tags that come
                            // after an error status are never read.
                            if(result != ERROR.Pending)
                            {
                                OnlineUtility.ThrowResultException(result);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Unlike import, no file is read here. The device produces the container, and it is
        /// written to filePath only at the end.
        /// </summary>
        public void ExportPkcs12Container(string filePath, string password, byte[] byPlcThumbprint, object backend = null)
        {
            ERROR result = ERROR.Failed;

            // Step 1. Check if tool supports encryption and collect information that is needed for the second step. Calculate result.
            //--------------------------------------------------------------------------------------------------------------
            uint cryptTypeToUse = 2u; // the type to use in this step 2
            string pubKeyHex;
            byte[] byCryptNonce;
            // The name differs in spelling from the import step 1 method; calls must use it as
            // written.
            result = ExportPkcs12Contrainer_Step1(result, out pubKeyHex, out byCryptNonce);

            // Step 2 if tool supports encryption and settings from step 1 allow encryption.
            //--------------------------------------------------------------------------------------------------------------
            byte[] byP12 = ExportPkcs12Container_Step2(ref result, password, byPlcThumbprint, cryptTypeToUse, byCryptNonce,
                pubKeyHex);

            // Check result and throw exceptions.
            //--------------------------------------------------------------------------------------------------------------
            if(result == ERROR.Ok)
            {
                // If result OK but no P12 data was read --> error.
                if(byP12 == null)
                {
                    throw new OnlineManagerException(Res.X509_P12Error_Export0);
                }
                // Reached only with an Ok status and non-null data, so a failed exchange never
                // writes filePath.
                AuthFile.WriteAllBytes(filePath, byP12);
            }
            else
            {
                OnlineUtility.ThrowResultException(result);
            }
        }

        /// <summary>
        /// Same exchange as ImportPkcs12Container_Step1 except for command 11, and it reuses the
        /// same reply parser.
        /// </summary>
        private ERROR ExportPkcs12Contrainer_Step1(ERROR result, out string cryptPubKey, out byte[] byCryptNonce)
        {
            ITaggedServiceWriter service1writer = CreateService(34L, 11);
            IDataNodeWriter dataNodeWriterOperationMode = service1writer.AddDataTag(37, ContentAlignment.Align40);
            dataNodeWriterOperationMode.Write(0x000001U);    // step 1

            IServiceReader readerStep1 = ExecuteService(service1writer);
            GetStep1ReaderResults(ref result, readerStep1, out cryptPubKey, out byCryptNonce);

            return result;
        }

        private byte[] ExportPkcs12Container_Step2(ref ERROR result, string password, byte[] byPlcThumbprint, uint cryptTypeToUse, byte[] byCryptNonce, string cryptPubKey)
        {
            // Same gate as the import step 2: any status other than Pending from step 1 is thrown
            // before the second request is built.
            if(result != ERROR.Pending)
            {
                OnlineUtility.ThrowResultException(result);
            }
            byte[] byP12 = null;

            ITaggedServiceWriter service2writer = CreateService(34L, 11);

            // Tag 4 carries the caller's thumbprint bytes as given; this method does no length or
            // null check on them.
            IDataNodeWriter dataNodeWriterPlcTp = service2writer.AddDataTag(4, ContentAlignment.Align40);
            dataNodeWriterPlcTp.Write(byPlcThumbprint);
            dataNodeWriterPlcTp.AlignWithFillByte(0x0);

            IDataNodeWriter dataNodeWriterOperationMode = service2writer.AddDataTag(37, ContentAlignment.Align40);
            dataNodeWriterOperationMode.Write(0x000002U);    // step 2

            EncryptionContext ec = new EncryptionContext
            {
                OnlineDevice = this
            };
            // Same encryption call as the import path, so both directions depend on the key and
            // nonce delivered in their own step 1.
            byte[] byCryptedPW = APEnvironment.SecurityEncryptionService.EncryptPassword(cryptTypeToUse, password, byCryptNonce, cryptPubKey, 0, ec);
            IDataNodeWriter dataNodeWriterCryptedPW = service2writer.AddComplexTag(129).AddDataTag(17, ContentAlignment.Align40);
            dataNodeWriterCryptedPW.Write(byCryptedPW);
            dataNodeWriterCryptedPW.AlignWithFillByte(0x0);
            IServiceReader readerStep2 = ExecuteService(service2writer);

            foreach(IServiceTagReader subCommand in readerStep2)
            {
                switch(subCommand.TagId)
                {
                    case 29:
                    {
                        // Stays null if the reply lacks tag 29; the caller turns that case into an
                        // export error.
                        byP12 = subCommand.ReadBytes();
                        break;
                    }
                    case 65407:
                    {
                        result = (ERROR)subCommand.ReadUShort();
                        // Passing false selects the export wording for the P12 error messages.
                        ImportExportPkcs12HandleStep2ResultErrors(result, false);
                        break;
                    }
                }
            }
            return byP12;
        }


        /// <summary>
        /// The import flag only chooses the message template. Unknown command group and operation
        /// denied are checked first and use fixed messages that are the same for both directions.
        /// </summary>
        private void ImportExportPkcs12HandleStep2ResultErrors(ERROR result, bool import)
        {
            string strMsgFormatString;
            if(import)
            {
                strMsgFormatString = Res.X509_P12Error_Import0;
            }
            else
            {
                strMsgFormatString = Res.X509_P12Error_Export0;
            }

            // Unlike step 1, which reports ErrNotSupported for this code, step 2 reports it with
            // the L7UnknownCmdException message.
            if(result == ERROR.L7UnknownCmdGrp)
            {
                throw new OnlineManagerException(Res.L7UnknownCmdException);
            }

            if(result == ERROR.OperationDenied)
            {
                throw new OnlineManagerException(Res.Err_OperationDenied);
            }

            switch(result)
            {
                // Codes about the container's contents, a key that does not match or a missing
                // certificate or key, share the content detail text.
                case ERROR.ERR_P12_KEY_NOMATCH:
                case ERROR.ERR_P12_NO_CERT:
                case ERROR.ERR_P12_NO_KEY:
                {
                    throw new OnlineManagerException(string.Format(
                        strMsgFormatString,
                        Res.X509_P12Error_Details_Content));
                }
                // Parsing, MAC, unsupported algorithm or option, and unknown P12 errors share the
                // general detail text.
                case ERROR.ERR_P12_PARSE_ERROR:
                case ERROR.ERR_P12_MAC_INVALID:
                case ERROR.ERR_P12_UNSUPPORTED_DIGEST:
                case ERROR.ERR_P12_UNSUPPORTED_CIPHER:
                case ERROR.ERR_P12_UNSUPPORTED_OPTION:
                case ERROR.ERR_P12_UNKNOWN_ERROR:
                {
                    throw new OnlineManagerException(string.Format(
                        strMsgFormatString,
                        Res.X509_P12Error_Details_General));
                }
                default:
                {
                    // Every status not listed above, whatever it is, is handed to
                    // OnlineUtility.ThrowResultException unchanged.
                    OnlineUtility.ThrowResultException(result);
                }
                break;
            }
        }
        #endregion

        #region Member
        /// <summary>
        /// Carries the device identity to a credential provider and collects its answer. The answer
        /// is either Credentials or a cancellation, recorded as a stored exception.
        /// </summary>
        public class ProvideDeviceCredentialsArgs : IProvideDeviceCredentialsArgs2, IProvideDeviceCredentialsArgs, IProvideCredentialsArgs, IOnlineManagerProvideCredentialsArgs, IProvideCredentialsArgs2, IProvideCredentialsReusableArgs
        {
            #region Member

            private readonly IDeviceAddress _address;
            private System.Guid _objectGuid;
            private readonly int _projectHandle;

            private Credentials _credentials;

            private Exception _ex;

            #endregion

            public ProvideDeviceCredentialsArgs(IDeviceAddress address, Guid deviceObjectGuid, int deviceObjectProjectHandle)
            {
                this._address = address;
                this._objectGuid = deviceObjectGuid;
                this._projectHandle = deviceObjectProjectHandle;
            }

            public IDeviceAddress Address
            {
                get { return this._address; }
            }

            public Guid DeviceObjectGuid
            {
                get { return this._objectGuid; }
            }

            public int DeviceObjectProjectHandle
            {
                get { return this._projectHandle; }
            }

            public void Cancel(Exception ex)
            {
                // Rejects null because a null exception would make Cancelled read as false.
                this._ex = ex ?? throw new ArgumentNullException("ex");
            }

            public Credentials Credentials
            {
                get { return this._credentials; }
                set { this._credentials = value; }
            }

            /// <summary>
            /// Starting value for PermittedSourceKinds; it is built by casting a number rather than
            /// naming a member.
            /// </summary>
            internal const CredentialSourceKind DEFAULT_SOURCE_KIND = (CredentialSourceKind) (-5);

            private CredentialSourceKind _permittedSourceKinds = DEFAULT_SOURCE_KIND;

            internal Exception Exception
            {
                get { return this._ex; }
                // This setter skips the null check in Cancel, so assigning null here is the one
                // way to clear a cancellation.
                set { this._ex = value; }
            }

            private string _stObjectName;
            public string ObjectName { get => this._stObjectName; set => this._stObjectName = value; }


            private uint _uiObjectRights;
            public uint ObjectRights { get => this._uiObjectRights; set => this._uiObjectRights = value; }



            public CredentialsType SupportedCredentialTypes => CredentialsType.Authentication;

            public uint NumberOfReuses { get; set; }

            public CredentialSourceKind PermittedSourceKinds
            {
                get { return this._permittedSourceKinds; }
                set { this._permittedSourceKinds = value; }
            }

            public bool ContextQueried { get; set; }

            #region the older members of the arguments, kept on the credentials

            public string UserName
            {
                // Returns null when no credentials are set or when they are of another Credentials
                // type.
                get { return (this._credentials as UserPasswordCredentials)?.Username; }
                // Setting a user name replaces any non-password credentials with a new
                // UserPasswordCredentials, discarding the old ones.
                set { UserPasswordCredentialsToSet().Username = value; }
            }

            public string Password
            {
                get { return (this._credentials as UserPasswordCredentials)?.Password; }
                set { UserPasswordCredentialsToSet().Password = value; }
            }

            private UserPasswordCredentials UserPasswordCredentialsToSet()
            {
                // For example, with _credentials null, setting Password creates a
                // UserPasswordCredentials, stores it and returns it; a later UserName set then
                // fills that same object.
                if (!(this._credentials is UserPasswordCredentials credentials))
                    this._credentials = credentials = new UserPasswordCredentials();
                return credentials;
            }

            /// <summary>
            /// Starts true, so a fresh argument object reports that credentials are required until
            /// a handler says otherwise.
            /// </summary>
            public bool IsNeeded { get; set; } = true;

            public bool UsedToLogin { get; set; }

            public bool Cancelled
            {
                // Cancellation state exists only as the stored exception; there is no separate
                // flag.
                get { return this._ex != null; }
                set
                {
                    // Assigning false never clears an earlier cancellation, and assigning true
                    // keeps any exception that is already stored.
                    if (value && this._ex == null)
                        Cancel();
                }
            }

            public InteractiveLoginMode InteractiveLoginMode => InteractiveLoginMode.None;

            /// <summary>The user cancelled the query for credentials.</summary>
            public void Cancel()
            {
                // Stores an InteractiveLoginFailedException built from the user-cancel message,
                // which makes Cancelled true.
                Cancel(new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true));
            }

            public CredentialOriginKind OriginKind { get; set; }

            #endregion
        }
        #endregion

        #region service event object

        /// <summary>
        /// Pairs a service request with the event used to signal it and the slots where a reply
        /// reader or an exception is stored. The id and writer are fixed at construction, while the
        /// reader, signal and exception can be assigned later.
        /// </summary>
        private sealed class ServiceObject
        {
            #region Fields

            /// <summary>
            /// Overwritten by the constructor, so Guid.Empty stays only if Guid.Empty is passed.
            /// </summary>
            private Guid _id = Guid.Empty;

            private IServiceReader _reader;

            private ManualResetEvent _signal;

            private readonly IServiceWriter _writer;

            private Exception _ex;

            #endregion

            #region - Construction

            /// <summary> Constructor </summary>
            /// <param name="id">[in] GUID of the object</param>
            /// <param name="manualResetEvent">[in] Event to set the state</param>
            /// <param name="serviceWriter">[in] Object containing the data to send</param>
            public ServiceObject(Guid id, ManualResetEvent manualResetEvent, IServiceWriter serviceWriter)
            {
                this._id = id;
                this._signal = manualResetEvent;
                this._writer = serviceWriter;
            }

            #endregion

            #region - Properties

            internal IServiceReader Reader
            {
                get { return this._reader; }
                set { this._reader = value; }
            }

            internal ManualResetEvent Signal
            {
                get { return this._signal; }
                set { this._signal = value; }
            }

            internal IServiceWriter Writer => this._writer;

            internal Guid ID
            {
                get { return this._id; }
            }

            /// <summary>
            /// Holds a failure in place of a reader; it is set through this property, not the
            /// constructor.
            /// </summary>
            internal Exception ServiceException
            {
                get { return this._ex; }
                set { this._ex = value; }
            }

            #endregion
        }
        #endregion

        #region Login state

        /// <summary> Device login state</summary>
        private class DeviceLoginState
        {
            #region Construction

            /// <summary> Initializes a new instance of the <see cref="DeviceLoginState" /> class. </summary>
            public DeviceLoginState()
            {
            }

            #endregion
        }

        /// <summary>
        /// Compares the Guid from the handler's TypeGuid attribute with
        /// DEFAULT_INTERACTIVE_LOGIN_HANDLER; any other Guid counts as non-default.
        /// </summary>
        private bool IsNonDefaultInteractiveLoginHandler(IInteractiveLoginHandler h)
        {
            return TypeGuidAttribute.FromObject(h).Guid != DEFAULT_INTERACTIVE_LOGIN_HANDLER;
        }

        private static readonly Guid GUID_ADDONLINEUSERCOMMAND = new Guid("{0DE2BE1F-B649-4B00-A3E9-AA1AC6209806}");

        /// <summary>
        /// The TimeSpan arguments are days, hours, minutes, seconds and milliseconds, so this is 60
        /// seconds, or one minute. The field is static but not readonly, so it can be reassigned at
        /// run time.
        /// </summary>
        private static TimeSpan MAX_SYNC_SERVICE_TIMEOUT = new TimeSpan(0, 0, 0, 60, 0);

        /// <summary>
        /// With the same argument order this is 5 seconds. Like the maximum, it is not readonly.
        /// </summary>
        private static TimeSpan MIN_SYNC_SERVICE_TIMEOUT = new TimeSpan(0, 0, 0, 5, 0);

        #endregion
    }
}
