using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyOnline;
using PELTELOR.ElreVia.SafetyOnline.OnlineApplication;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineCommands
{
    /// <summary>
    /// This class implements the interface IMultipleDownloadApplicationHandler for safety SPS
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{06bd202e-01db-4535-aa0e-84c05bec25e6}")]
    public sealed class SafetyMultipleDownloadApplicationHandler : PELTELOR.ElreVia.OnlineCommands.IMultipleDownloadApplicationHandler
    {
        /// <summary>
        /// Keeps the information which is nessesary for the multiple download and some downlaod state variables
        /// </summary>
        private readonly Dictionary<Guid, MultiDLAppInfos> _safetyApps = new Dictionary<Guid, MultiDLAppInfos>();

        /// <summary>
        /// Constructor
        /// </summary>
        public SafetyMultipleDownloadApplicationHandler()
        {
        }

        /// <summary>
        /// Initializes the download handler
        /// </summary>
        /// <param name="args">Arguments of the start command</param>
        /// <param name="applications">All application guids, which are member of the multiple download action as: ["Device App]"" (above device is a generic or a concrete device)</param>
        public void Initialize(string[] args, Guid[] applications)
        {
            // Initialize may be called again for a new multiple download, so entries from an
            // earlier run are dropped before the new set is built.
            _safetyApps.Clear();
            // The restart flag is global for the run: one "start-all-apps" anywhere in the
            // arguments turns it on for every safety application, and its position in the list
            // does not matter.
            bool bRestartBADepedingOnArgs = false;
            foreach (string arg in args)
            {
                bool bRestartBA = arg == "start-all-apps";
                if (bRestartBA == true)
                {
                    bRestartBADepedingOnArgs = true;
                }
            }
            // Applications that are not safety application objects are skipped, so every later
            // method returns false for their guids and leaves them to other handlers.
            foreach (Guid guidApp in applications)
            {
                PELTELOR.ElreVia.Core.Objects.IMetaObjectStub os = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApp);
                bool bSafety = typeof(ISafetyApplicationObject).IsAssignableFrom(os.ObjectType);
                if (bSafety == true)
                {
                    // The online application and device are looked up once here and kept for all
                    // later steps; the cast and the lookup by DeviceGuid assume a safety
                    // application always has a SafetyOnlineApplication on a SafetyOnlineDevice.
                    SafetyOnlineApplication app = CommHelper.GetSafetyOnlineApp(guidApp) as SafetyOnlineApplication;
                    SafetyOnlineDevice onlineDevice = (SafetyOnlineDevice)APEnvironment.OnlineMgr.GetOnlineDevice(app.DeviceGuid);
                    MultiDLAppInfos multiAppInfos = new MultiDLAppInfos(os.Name, app, onlineDevice, bRestartBADepedingOnArgs);
                    // Add throws on a duplicate guid, so the same application must not appear
                    // twice in the list passed in.
                    _safetyApps.Add(guidApp, multiAppInfos);
                }
            }
        }

        /// <summary>
        /// Prepares the download on the specified application.
        /// </summary>
        /// <param name="callback">Used for feedback, may be null.</param>
        /// <param name="guidApplication">Unique id of the application</param>
        /// <param name="bAborted">out true if the whole download has been aborted by the user.
        /// Will be checked in DoDownload, PostProcessing and will first be set by CheckSequential and CheckParallel</param>
        /// <param name="state">In-/out</param>
        /// <param name="errorMessage">in/out</param>
        /// <returns>true on success, false on error. If false, the method call has no effect.</returns>
        public bool PrepareAndCheck(IProgressCallback callback, Guid guidApplication, out bool bAborted, out MultipleDownloadResultState state, out string errorMessage)
        {
            bAborted = false;
            state = MultipleDownloadResultState.NotChanged;
            errorMessage = null;
            // False means the guid is not a safety application known to this handler, and the out
            // values stay at their neutral defaults.
            if (_safetyApps.ContainsKey(guidApplication) == false)
            {
                return false;
            }
            MultiDLAppInfos multiDLAppInfos;
            _safetyApps.TryGetValue(guidApplication, out multiDLAppInfos);

            try
            {
                // This step only checks that the build gives download code; a null code dictionary
                // or any exception counts as a failed build.
                IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication);
                ISafetyApplicationObject safetyApp = (ISafetyApplicationObject)metaObj.Object;
                Dictionary<int, byte[]> dictCode = safetyApp.GetDownloadInfo();
                if (dictCode == null)
                {
                    multiDLAppInfos.ErrorMessage = Strings.ErrorBuildFailed;
                }
            }
            catch (Exception exc)
            {
                multiDLAppInfos.ErrorMessage = Strings.ErrorBuildFailed;
                // The exception text is appended only when it differs from the standard message,
                // so the same text is not shown twice.
                if (exc.Message != multiDLAppInfos.ErrorMessage)
                {
                    multiDLAppInfos.ErrorMessage += " (" + exc.Message + ")";
                }
            }
            finally
            {
                // Any error recorded here marks the application as aborted, so TestConnection and
                // DoDownload later just report the stored state.
                if (multiDLAppInfos.ErrorMessage != null)
                {
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    multiDLAppInfos.Aborted = true;
                }
                // The out values are always taken from the stored per-application state, so
                // callers see the same result in every phase.
                bAborted = multiDLAppInfos.Aborted;
                state = multiDLAppInfos.State;
                errorMessage = multiDLAppInfos.ErrorMessage;
            }
            // True only means the guid belongs to this handler; failure is reported through state,
            // bAborted and errorMessage.
            return true;
        }

        /// <summary>
        /// Test the connection: connection confirmation, login, SL2 authorization and create of bootapplication
        /// </summary>
        /// <param name="callback">Used for feedback, may be null.</param>
        /// <param name="guidApplication">Unique id of the application</param>
        /// <param name="bAborted">out true if the whole download has been aborted by the user.
        /// Will be checked in DoDownload, PostProcessing and will first be set by CheckSequential and CheckParallel</param>
        /// <param name="state">In-/out</param>
        /// <param name="errorMessage">in/out</param>
        /// <returns>true on success, false on error. If false, the method call has no effect.</returns>
        public bool TestConnection(IProgressCallback callback, System.Guid guidApplication, out bool bAborted, out MultipleDownloadResultState state, out string errorMessage)
        {
            bAborted = false;
            state = MultipleDownloadResultState.NotChanged;
            errorMessage = null;

            // Only the apps registered in Initialize are handled; for others the call has no
            // effect.
            if (_safetyApps.ContainsKey(guidApplication) == false)
            {
                return false;
            }

            MultiDLAppInfos multiDLAppInfos;
            _safetyApps.TryGetValue(guidApplication, out multiDLAppInfos);
            try
            {
                // Without an online application or device none of the steps below can run, so the
                // application is marked as failed instead of hitting a null reference.
                if (multiDLAppInfos.OnlineApp == null || multiDLAppInfos.OnlineDevice == null)
                {
                    multiDLAppInfos.ErrorMessage = Strings.ErrorMultiDLNoValidSafetyApplicationObject;
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    multiDLAppInfos.Aborted = true;
                    return true;
                }

                // 1. Connection confirmation
                if (ConnectionConfirmation(multiDLAppInfos) == false || AppLoginEnterDebugConfirmation(multiDLAppInfos) == false
                    || AuthorizationConfirmation(multiDLAppInfos) == false || CreateBAConfirmation(multiDLAppInfos) == false)
                {
                    // The four checks run in order and stop at the first failure through
                    // short-circuit evaluation; each helper sets Aborted itself before returning
                    // false.
                    Debug.Assert(multiDLAppInfos.Aborted == true);
                    return true;
                }
            }
            catch (Exception e)
            {
                multiDLAppInfos.Aborted = true;
                multiDLAppInfos.State = MultipleDownloadResultState.Error;
                // An error message already set by one of the steps is kept, and the exception text
                // is added after it.
                if (multiDLAppInfos.ErrorMessage == null)
                {
                    multiDLAppInfos.ErrorMessage = "Exception within test connection: ";
                }
                if (e.Message != null)
                    multiDLAppInfos.ErrorMessage += " (" + e.Message + ")";
                return true;
            }
            finally
            {
                // On any abort the login and connection taken in this phase are released here, so
                // no application stays logged in or connected until PostProcessing.
                if (multiDLAppInfos.Aborted == true)
                {
                    // The boot application step is the last one and sets its flag only on success,
                    // so an aborted application can never have it set.
                    Debug.Assert(multiDLAppInfos.CreateBootAppConfirmation == false);
                    if (multiDLAppInfos.LoginConfirmation == true)
                    {
                        // Errors while ending the login are ignored so the disconnect below still
                        // runs; the flag is cleared so PostProcessing does not end the login a
                        // second time.
                        try
                        {
                            SosApplicationLogin.EndApplicationLogin(multiDLAppInfos.OnlineDevice.DeviceObjectGuid);
                        }
                        catch
                        {
                        }
                        multiDLAppInfos.LoginConfirmation = false;
                    }
                    if (multiDLAppInfos.OnlineDevice.IsConnected == true)
                    {
                        multiDLAppInfos.OnlineDevice.SharedDisconnect(multiDLAppInfos.SharedConnectOwner);
                    }
                }
                bAborted = multiDLAppInfos.Aborted;
                errorMessage = multiDLAppInfos.ErrorMessage;
                state = multiDLAppInfos.State;
            }
            return true;
        }

        /// <summary>
        /// Do the connection confirmation.
        /// </summary>
        /// <param name="multiDLAppInfos">Holds all data for download for an application</param>
        /// <returns>True: ok, false: error or cancelld by user</returns>
        private bool ConnectionConfirmation(MultiDLAppInfos multiDLAppInfos)
        {
            // 1. Connection confirmation
            try
            {
                // Establishes a connection to a PLC. After the connection is set up, if the
                // communication path has changed, the link between project devices and PLC is
                // established in this method.
                multiDLAppInfos.OnlineDevice.ResetTeleAccessSession();
                // SharedConnectOwner marks this application's share of the connection, and the
                // same object must be passed to SharedDisconnect later.
                multiDLAppInfos.OnlineDevice.SharedConnect(multiDLAppInfos.SharedConnectOwner);
                // If the connection is not established after SharedConnect, this is reported as a
                // cancelled or invalid confirmation.
                if (multiDLAppInfos.OnlineDevice.IsConnected == false)
                {
                    multiDLAppInfos.ErrorMessage = Strings.ErrorConnectionConfirmationCancelledByUserOrInvalid;
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    multiDLAppInfos.Aborted = true;
                    return false;
                }
                // Test the connection, after connection confirmation the SosConnectState is set to Unconfirmed if no login exists.
                // After the login the connection confirmation is confirmed for a limited time for SIL2 equiped devices
                multiDLAppInfos.OnlineDevice.RefreshState();
                // A connection can exist without being confirmed; without the confirmed state the
                // later login would not be allowed, so the download is stopped here.
                if (multiDLAppInfos.OnlineDevice.State.ConfirmedConnection == false)
                {
                    multiDLAppInfos.ErrorMessage = Strings.ErrorConnectionConfirmationCancelledByUserOrInvalid;
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    multiDLAppInfos.Aborted = true;
                    return false;
                }
            }
            catch (CancelledByUserException)
            {
                multiDLAppInfos.State = MultipleDownloadResultState.CancelledByUser;
                multiDLAppInfos.Aborted = true;
                return false;
            }
            catch (Exception exc)
            {
                // The connection-path message is set only when no connection exists; otherwise the
                // exception text is appended to whatever message was already stored.
                if (multiDLAppInfos.OnlineDevice == null || multiDLAppInfos.OnlineDevice.IsConnected == false)
                {
                    multiDLAppInfos.ErrorMessage = Strings.ErrorConnectionPathOrConnectionConfirmationFailed;
                }
                if (exc.Message != multiDLAppInfos.ErrorMessage)
                {
                    multiDLAppInfos.ErrorMessage += " (" + exc.Message + ")";
                }
                multiDLAppInfos.State = MultipleDownloadResultState.Error;
                multiDLAppInfos.Aborted = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Do the login in enter debug mode confirmation.
        /// </summary>
        /// <param name="multiDLAppInfos">Holds all data for download for an application</param>
        /// <returns>True: ok, false: error or cancelld by user</returns>
        private bool AppLoginEnterDebugConfirmation(MultiDLAppInfos multiDLAppInfos)
        {
            // login confirmation
            string stringError = null;
            Dictionary<Int32, byte[]> dictAppCode = new Dictionary<Int32, byte[]>();
            try
            {
                // BeforeLogin supplies the application code that the login confirmation and the
                // download use later.
                if (multiDLAppInfos.OnlineApp.BeforeLogin(multiDLAppInfos.SharedConnectOwner, out dictAppCode, out stringError) == false)
                {
                    multiDLAppInfos.ErrorMessage = stringError;
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    multiDLAppInfos.Aborted = true;
                    return false;
                }
            }
            catch (Exception exc)
            {
                if (multiDLAppInfos.OnlineDevice == null || multiDLAppInfos.OnlineDevice.IsConnected == false)
                {
                    multiDLAppInfos.ErrorMessage = Strings.ErrorConnectionPathOrConnectionConfirmationFailed;
                }
                if (exc.Message != multiDLAppInfos.ErrorMessage)
                {
                    multiDLAppInfos.ErrorMessage += " (" + exc.Message + ")";
                }
                multiDLAppInfos.State = MultipleDownloadResultState.Error;
                multiDLAppInfos.Aborted = true;
                return false;
            }
            Debug.Assert(dictAppCode != null);
            Debug.Assert(multiDLAppInfos.OnlineDevice.IsConnected == true);
            // The error string is reset so a text left from BeforeLogin cannot show up as the
            // login error.
            stringError = null;

            // do the login
            try
            {
                bool bCancell;
                bool bOnlineInEditMode;
                bool bLoadAppTemp;
                // The download needs both online edit mode and temporary loading of the
                // application; refusing either one ends the login and aborts this application.
                if (multiDLAppInfos.OnlineApp.UserConfirmationLogin(multiDLAppInfos.SharedConnectOwner, ref dictAppCode, out bCancell, out bOnlineInEditMode, out bLoadAppTemp, out stringError) == false)
                {
                    // A user cancel is reported as Abgebrochen without a message; any other
                    // failure carries the error text.
                    if (bCancell == true)
                    {
                        multiDLAppInfos.State = MultipleDownloadResultState.CancelledByUser;
                    }
                    else // error
                    {
                        multiDLAppInfos.ErrorMessage = stringError;
                        multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    }
                    multiDLAppInfos.Aborted = true;
                    return false;
                }
                else if (bOnlineInEditMode == false)
                {
                    // Declining edit mode is not an error: the state stays Nichts, so
                    // PostProcessing later skips the restart for this application.
                    SosApplicationLogin.EndApplicationLogin(multiDLAppInfos.OnlineDevice.DeviceObjectGuid);
                    multiDLAppInfos.State = MultipleDownloadResultState.NotChanged;
                    multiDLAppInfos.Aborted = true;
                    return false;
                }
                else if (bLoadAppTemp == false)
                {
                    SosApplicationLogin.EndApplicationLogin(multiDLAppInfos.OnlineDevice.DeviceObjectGuid);
                    multiDLAppInfos.ErrorMessage = Strings.ErrorMultiDLAppLoginConfirmationTempLoad;
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    multiDLAppInfos.Aborted = true;
                    return false;
                }
            }
            catch (Exception exc)
            {
                // Once UserConfirmationLogin may have begun the application login, every failure
                // path ends it here, because LoginConfirmation is still false and the cleanup
                // elsewhere would skip it.
                SosApplicationLogin.EndApplicationLogin(multiDLAppInfos.OnlineDevice.DeviceObjectGuid);
                multiDLAppInfos.ErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
                if (exc.Message != null)
                {
                    multiDLAppInfos.ErrorMessage += " (" + exc.Message + ")";
                }
                multiDLAppInfos.State = MultipleDownloadResultState.Error;
                multiDLAppInfos.Aborted = true;
                return false;
            }
            // The code is kept for CreateBAConfirmation and the download; LoginConfirmation is set
            // only now, so cleanup ends the login only after a full confirmation.
            multiDLAppInfos.DictAppCode = dictAppCode;
            multiDLAppInfos.LoginConfirmation = true;
            return true;
        }

        /// <summary>
        /// Do the authorization count check.
        /// </summary>
        /// <param name="multiDLAppInfos">Holds all data and state information for download for an application</param>
        /// <returns>True: ok, false: error or cancelld by user</returns>
        private bool AuthorizationConfirmation(MultiDLAppInfos multiDLAppInfos)
        {
            // authorization count check
            DeviceService deviceService;
            SosActiveService sosActiveService;
            SosSrtsReply sosSrtsReply;
            SrtsFrameError srtsFrameError;
            UInt32 authorizationCount;
            byte[] content;
            try
            {
                // The connection is checked again because the login steps may have lost it.
                if (multiDLAppInfos.OnlineDevice == null || !multiDLAppInfos.OnlineDevice.IsConnected)
                {
                    multiDLAppInfos.ErrorMessage = Strings.ErrorConnectionPathOrConnectionConfirmationFailed;
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    multiDLAppInfos.Aborted = true;
                    return false;
                }
                if (multiDLAppInfos.OnlineDevice != null)
                {
                    multiDLAppInfos.OnlineDevice.GetUserAuthentication();
                }
                deviceService = new DeviceService(multiDLAppInfos.OnlineDevice);
                // This reads 0x10 bytes at offset 0 of the "BASrc" file; the read works as the
                // authorization check, and the count and content that come back are not used any
                // further.
                sosActiveService = deviceService.CreateFileReadService(multiDLAppInfos.OnlineDevice.GetAuthentication(),
                                                                       Helper.GetElreviaUserName(),
                                                                       "BASrc",
                                                                       0, 0x10);
                deviceService.SyncExecute(out sosSrtsReply, out srtsFrameError);
                deviceService.ParseFileServiceRead(sosSrtsReply, srtsFrameError, out authorizationCount, out content);
            }
            catch (CancelledByUserException)
            {
                multiDLAppInfos.State = MultipleDownloadResultState.CancelledByUser;
                multiDLAppInfos.Aborted = true;
                return false;
            }
            catch (Exception exc)
            {
                multiDLAppInfos.ErrorMessage = Strings.ErrorAuthorizationFailed;
                if (exc.Message != multiDLAppInfos.ErrorMessage)
                {
                    multiDLAppInfos.ErrorMessage += " (" + exc.Message + ")";
                }
                // After an authentication failure the stored authentication is reset, so the next
                // attempt asks for it again.
                if (exc is SrtsAuthenticationFailedException)
                    multiDLAppInfos.OnlineDevice.ResetAuthentication();
                multiDLAppInfos.State = MultipleDownloadResultState.Error;
                multiDLAppInfos.Aborted = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create the boot application.
        /// </summary>
        /// <param name="multiDLAppInfos">Holds all data and state information for download for an application</param>
        /// <returns>True: ok, false: error or cancelld by user</returns>
        private bool CreateBAConfirmation(MultiDLAppInfos multiDLAppInfos)
        {
            bool bCreateDownload = false;
            // These asserts show the required order: connection, login and application code must
            // all be in place before the boot application is started.
            Debug.Assert(multiDLAppInfos.DictAppCode != null);
            Debug.Assert(multiDLAppInfos.OnlineDevice.IsConnected == true);
            Debug.Assert(multiDLAppInfos.LoginConfirmation == true);
            try
            {
                multiDLAppInfos.CreateBA = new CreateBootapplication(multiDLAppInfos.OnlineDevice, multiDLAppInfos.OnlineApp.ApplicationGuid, multiDLAppInfos.DictAppCode, true);
                // The flag starts as true before the call; after a failure it decides between a
                // user cancel (Abgebrochen) and an error (Fehler).
                bCreateDownload = true;
                bool b = multiDLAppInfos.CreateBA.BeginCreateBootapplication(out bCreateDownload);
                if (b == false)
                {
                    // A failed begin drops the object, so PostProcessing never calls
                    // EndCreateBootapplication on it.
                    multiDLAppInfos.CreateBA = null;
                    if (bCreateDownload == true)
                    {
                        multiDLAppInfos.State = MultipleDownloadResultState.CancelledByUser;
                    }
                    else
                    {
                        multiDLAppInfos.ErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
                        multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    }
                    multiDLAppInfos.Aborted = true;
                    return false;
                }
            }
            catch (Exception exc)
            {
                multiDLAppInfos.ErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
                if (exc.Message != null)
                {
                    multiDLAppInfos.ErrorMessage += " (" + exc.Message + ")";
                }
                multiDLAppInfos.State = MultipleDownloadResultState.Error;
                multiDLAppInfos.Aborted = true;
                return false;
            }
            // Only from here on does PostProcessing have to call EndCreateBootapplication for this
            // application.
            multiDLAppInfos.CreateBootAppConfirmation = true;
            return true;
        }

        /// <summary>
        /// Executes the download.
        /// </summary>
        /// <param name="callback">Used for feedback, may be null.</param>
        /// <param name="guidApplication">Unique id of the application</param>
        /// <param name="bAborted">out true if the whole download has been aborted by the user.
        /// Will be checked in DoDownload, PostProcessing and will first be set by CheckSequential and CheckParallel</param>
        /// <param name="state">out: download state</param>
        /// <param name="errorMessage">out: error message</param>
        /// <returns>true on success, false on error. If false, the method call has no effect.</returns>
        public bool DoDownload(IProgressCallback callback, Guid guidApplication, out bool bAborted, out MultipleDownloadResultState state, out string errorMessage)
        {
            bAborted = false;
            state = MultipleDownloadResultState.NotChanged;
            errorMessage = null;

            if (_safetyApps.ContainsKey(guidApplication) == false)
            {
                return false;
            }
            MultiDLAppInfos multiDLAppInfos;
            _safetyApps.TryGetValue(guidApplication, out multiDLAppInfos);
            // all ready Aborted (error happend)
            if (multiDLAppInfos.Aborted == true)
            {
                bAborted = multiDLAppInfos.Aborted;
                errorMessage = multiDLAppInfos.ErrorMessage;
                state = multiDLAppInfos.State;
                return true;
            }
            try
            {
                if (multiDLAppInfos.OnlineDevice.IsConnected == false)
                {
                    multiDLAppInfos.ErrorMessage = Strings.ErrorConnectionPathOrConnectionConfirmationFailed;
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    multiDLAppInfos.Aborted = true;
                    return true;
                }
                if (multiDLAppInfos.OnlineApp == null)
                {
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    multiDLAppInfos.ErrorMessage = "Unexpected error, online application not defind";
                    multiDLAppInfos.Aborted = true;
                    return true;
                }
                // StartDownload tells PostProcessing that the device may have been changed, so
                // even a failed download gets the restart and cleanup steps.
                multiDLAppInfos.StartDownload = true;

                if (ExecuteLoginDownloadCreateBA(multiDLAppInfos) == true)
                {
                    multiDLAppInfos.State = MultipleDownloadResultState.Downloaded;
                }
            }
            catch (Exception exc)
            {
                multiDLAppInfos.State = MultipleDownloadResultState.Error;
                multiDLAppInfos.ErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
                if (exc.Message != null && exc.Message != multiDLAppInfos.ErrorMessage)
                {
                    multiDLAppInfos.ErrorMessage += " (" + exc.Message + ")";
                }
                multiDLAppInfos.Aborted = true;
                return true;
            }
            finally
            {
                // Logout and disconnect run after every download attempt, also after errors; if
                // they fail, the fallback ErrorLogoutAndDisconnect releases the connection.
                try
                {
                    multiDLAppInfos.OnlineApp.Logout(true, true);
                    multiDLAppInfos.OnlineDevice.SharedDisconnect(multiDLAppInfos.SharedConnectOwner);
                }
                catch (Exception exc)
                {
                    multiDLAppInfos.OnlineApp.ErrorLogoutAndDisconnect(multiDLAppInfos.SharedConnectOwner);

                    // An error that is already stored is kept; a logout failure only replaces a
                    // result that was not yet an error.
                    if (multiDLAppInfos.State != MultipleDownloadResultState.Error)
                    {
                        multiDLAppInfos.State = MultipleDownloadResultState.Error;
                        multiDLAppInfos.ErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
                        if (exc.Message != null && exc.Message != multiDLAppInfos.ErrorMessage)
                        {
                            multiDLAppInfos.ErrorMessage += " (" + exc.Message + ")";
                        }
                        multiDLAppInfos.Aborted = true;
                    }
                }
                bAborted = multiDLAppInfos.Aborted;
                state = multiDLAppInfos.State;
                errorMessage = multiDLAppInfos.ErrorMessage;
            }
            return true;
        }

        /// <summary>
        /// Do the safety login, download and create bootapplication.
        /// </summary>
        /// <param name="multiDLAppInfos">Holds all data and state information for download for an application</param>
        /// <returns>True: ok, false: error</returns>
        private bool ExecuteLoginDownloadCreateBA(MultiDLAppInfos multiDLAppInfos)
        {
            string strResult = null;
            try
            {
                // Exceptions from the SRTS login are passed on to DoDownload, which reports them
                // as an aborted online operation.
                if (multiDLAppInfos.OnlineApp.ExecuteLoginOnSrts(multiDLAppInfos.SharedConnectOwner, true, out strResult) == false)
                {
                    multiDLAppInfos.ErrorMessage = strResult;
                    multiDLAppInfos.Aborted = true;
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    return false;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            // Everything was realy succesful (= login), if we not in cancel or error
            multiDLAppInfos.OnlineApp.SetAppLogin();
            Debug.Assert(multiDLAppInfos.OnlineApp.IsLoggedIn == true);
            try
            {
                if (multiDLAppInfos.OnlineApp.SafetyAppDownload(multiDLAppInfos.DictAppCode) == false)
                {
                    multiDLAppInfos.ErrorMessage = ResourcesSK1.DialogFeedbackLoadAppError;
                    multiDLAppInfos.Aborted = true;
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    return false;
                }
                // The boot application is created only after the download has succeeded and the
                // application status has been updated.
                multiDLAppInfos.OnlineApp.UpdateAppStatus(true);
                multiDLAppInfos.CreateBA.DoCreateBootapplication();
                // DoCreateBootapplication reports failure through ErrorCreateBA rather than
                // through an exception, so the flag has to be checked.
                bool bError = multiDLAppInfos.CreateBA.ErrorCreateBA;
                if (bError == true)
                {
                    multiDLAppInfos.State = MultipleDownloadResultState.Error;
                    multiDLAppInfos.ErrorMessage = ResourcesSK1.DialogFeedbackLoadBootAppError;
                    multiDLAppInfos.Aborted = true;
                    return false;
                }
            }
            catch (Exception exc)
            {
                multiDLAppInfos.State = MultipleDownloadResultState.Error;
                multiDLAppInfos.ErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
                if (exc.Message != null && exc.Message != multiDLAppInfos.ErrorMessage)
                {
                    multiDLAppInfos.ErrorMessage += " (" + exc.Message + ")";
                }
                multiDLAppInfos.Aborted = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The post-processing function is the last one that is called. Ends the creation of the
        /// bootapplication and the login, and restarts the application on the device where needed.
        /// </summary>
        public void PostProcessing()
        {
            // Every application is cleaned up separately; an error in one does not stop the
            // others.
            foreach (MultiDLAppInfos multiAppInfos in _safetyApps.Values)
            {
                // 4. EndCreateBootapplication
                try
                {
                    // The boot application has to be ended before the login, and both before the
                    // restart, as step 6 below requires.
                    if (multiAppInfos.CreateBootAppConfirmation == true)
                    {
                        multiAppInfos.CreateBA.EndCreateBootapplication();
                    }
                }
                catch { }
                finally
                {
                    multiAppInfos.CreateBootAppConfirmation = false;
                }

                // 5. End login
                try
                {
                    if (multiAppInfos.LoginConfirmation == true)
                    {
                        SosApplicationLogin.EndApplicationLogin(multiAppInfos.OnlineDevice.DeviceObjectGuid);
                    }
                }
                catch { }
                finally
                {
                    multiAppInfos.LoginConfirmation = false;
                }

                // 6. restart bootapp (must be after EndCreateBootapplication and SosApplicationLogin.EndApplicationLogin)
                if (multiAppInfos.State == MultipleDownloadResultState.CancelledByUser || multiAppInfos.State == MultipleDownloadResultState.NotChanged)
                {
                    // nothing to do: between Login and Sos_EndApplication (calls of StopApplication & StartApplication)
                    // device state changes to maintainence
                    continue;
                }
                // A failure before the download started left the device unchanged, so no restart
                // is needed.
                if ((multiAppInfos.State == MultipleDownloadResultState.Error) && multiAppInfos.StartDownload == false)
                {
                    continue;
                }
                // start first application in edit mode & free resources->
                try
                {
                    // The connection was released after the download, so it is taken again for the
                    // exit and restart and released in finally.
                    multiAppInfos.OnlineDevice.SharedConnect(multiAppInfos.SharedConnectOwner);
                    multiAppInfos.OnlineDevice.EnsureExitedApplication(true);
                    // The boot application is restarted only after a successful download and only
                    // when "start-all-apps" was passed to Initialize.
                    if (multiAppInfos.State == MultipleDownloadResultState.Downloaded && multiAppInfos.RestartBADepedingOnArgs == true)
                    {
                        multiAppInfos.OnlineDevice.RestartBootApp(false);
                    }
                }
                catch (Exception exc)
                {
                    // A restart failure turns the result into an error for this application, but
                    // only when the exception has a message.
                    if (exc.Message != null)
                    {
                        multiAppInfos.ErrorMessage = exc.Message;
                        multiAppInfos.Aborted = true;
                        multiAppInfos.State = MultipleDownloadResultState.Error;
                    }
                }
                finally
                {
                    if (multiAppInfos.OnlineDevice.IsConnected)
                    {
                        multiAppInfos.OnlineDevice.SharedDisconnect(multiAppInfos.SharedConnectOwner);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds informations needed for download by downloadhandler for one application.
    /// Also some value are used as state variables
    /// </summary>
    internal class MultiDLAppInfos
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal MultiDLAppInfos(string appName, SafetyOnlineApplication onlineApp, SafetyOnlineDevice onlineDevice, bool bRestartBADependingOnArgs)
        {
            this.AppName = appName;
            this.OnlineApp = onlineApp;
            this.OnlineDevice = onlineDevice;
            this.RestartBADepedingOnArgs = bRestartBADependingOnArgs;
            // A separate owner object per application, so each application's shared connect and
            // disconnect are matched to each other.
            this.SharedConnectOwner = new object();

            this.ErrorMessage = null;
            this.Aborted = false;
            this.State = MultipleDownloadResultState.NotChanged;
            this.LoginConfirmation = false;
            this.CreateBootAppConfirmation = false;
            this.StartDownload = false;
            this.CreateBA = null;
            this.DictAppCode = null;
        }

        /// <summary> Online application info </summary>
        internal SafetyOnlineApplication OnlineApp { get; private set; }

        /// <summary> Connected online safety device </summary>
        internal SafetyOnlineDevice OnlineDevice { get; private set; }

        /// <summary> Name of the online application</summary>
        internal string AppName { get; private set; }

        /// <summary> flag: if false, ba will not be started after load</summary>
        internal bool RestartBADepedingOnArgs { get; private set; }

        /// <summary> Owner object to handle shared use of the connection by multiple objects </summary>
        internal object SharedConnectOwner { get; private set; }

        /// <summary>
        /// flag: Login done to safety system
        /// </summary>
        internal bool LoginConfirmation { get; set; }

        /// <summary>
        /// flag: Create bootapplication done (but it may not finished)
        /// </summary>
        internal bool CreateBootAppConfirmation { get; set; }

        /// <summary>
        /// flag: Startung the download of the appication
        /// </summary>
        internal bool StartDownload { get; set; }

        /// <summary>
        /// Creates the bootapplication
        /// </summary>
        internal CreateBootapplication CreateBA { get; set; }

        /// <summary>
        /// Dictionary witch maps codeparts ids (keys) of the compiled application to the code (values)
        /// </summary>
        internal Dictionary<int, byte[]> DictAppCode { get; set; }

        /// <summary>In-/out: Current/actual download state</summary>
        internal MultipleDownloadResultState State { get; set; }

        /// <summary> In-/out: All steps were aborted </summary>
        internal bool Aborted { get; set; }

        /// <summary> In-/out: the last error message or: +" (" + exc.Message + ")" </summary>
        internal string ErrorMessage { get; set; }

    }
}
