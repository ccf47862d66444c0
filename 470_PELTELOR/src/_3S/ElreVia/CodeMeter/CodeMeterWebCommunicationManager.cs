/*
 * Runs the license workflows that combine server calls with local containers and files. These
 * cover activating a ticket directly on a dongle, writing update-context files, returning
 * licenses, confirming updates and the subscription auto-update. Initialize must run first: it
 * builds the gateway URLs from one server address and stores the callback that turns a generated
 * file name into the path written to. Both live in static fields shared by every method. The
 * auto-update methods instead append fixed paths to the server URL held in AutoUpdateState.
 * Failures reach the caller as exceptions, except in the string-returning CreateContextUpdateFile
 * and in GetContextUpdateFileAgain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using PELTELOR.ElreVia.Utilities;
using CodeMeter;
using WibuLcGatewayApi;

namespace PELTELOR.ElreVia.CodeMeter
{
    public static class CodeMeterWebCommunicationManager
    {
        #region private members
        private static string _stUrlActivation;
        private static string _stUrlReturnLicense;
        private static string _stUrlTicketInformation;
        private static string _stUrlConfirmLicenseUpdate;
        private static string _stUrlGetLicenses;
        private static string _stUrlGetLicenseUpdateAgain;
        private static TempFilenameCallback _tempFilenameCallback;
        #endregion

        public static void Initialize(string stUrlServer, TempFilenameCallback callback)
        {
            // Plain concatenation, so a trailing slash on stUrlServer yields a doubled slash in
            // every URL.
            _stUrlActivation = stUrlServer + "/gateways/getFirstLicense.php";
            _stUrlReturnLicense = stUrlServer + "/gateways/returnLicenses.php";
            _stUrlTicketInformation = stUrlServer + "/gateways/getTicketInformation.php";
            _stUrlConfirmLicenseUpdate = stUrlServer + "/gateways/confirmLicenseUpdate.php";
            _stUrlGetLicenses = stUrlServer + "/gateways/getLicenses.php";
            _stUrlGetLicenseUpdateAgain = stUrlServer + "/gateways/getLicenseUpdateAgain.php";

            // The URLs are already stored when a null callback throws.
            if (callback == null)
                throw new ArgumentNullException("callback");
            _tempFilenameCallback = callback;
        }

        public static void ActivateRegularTicketOnLocalDongle(string stTicketId, 
            System.Collections.Generic.HashSet<UInt32> firmCodes, 
            System.Collections.Generic.IEnumerable<int> licenseIds, 
            CodeMeterDongleInfo dongleInfo)
        {
            // Holds the last failure and is cleared on a successful installation; null after the
            // loop, including when firmCodes is empty, means success.
            Exception webEx = null;
            
            // get context for firm codes and perform activation
            try
            {
                using (CodeMeterDongle cmDongle = CodeMeterDongle.CreateBySerialNumber(dongleInfo.SerialNumber, true))
                {
                    // Firm codes are tried in turn until one installs. For each, the dongle's
                    // context for that code is sent and the returned update applied, and the first
                    // successful apply stops the loop. Any failure, thrown or returned, is
                    // recorded before the next firm code is tried, so only the last failure is
                    // reported.
                    foreach (UInt32 firmCode in firmCodes)
                    {
                        try
                        {
                            string remoteContext = cmDongle.GetContext(new UInt32[] { firmCode });
                            string updateContext;
                            string returnMessage;
                            // perform webrequest
                            if (CodeMeterWeb.PerformLicenseActivation(stTicketId, licenseIds, firmCode, remoteContext, _stUrlGetLicenses, out updateContext, out returnMessage))
                            {
                                string err;
                                bool retVal = CodeMeterDongle.ExecuteRemoteUpdate(dongleInfo.SerialNumber, updateContext, out err);
                                if (retVal)
                                {
                                    // activation successful
                                    webEx = null;
                                    break;
                                }
                                // The server answered but the container rejected the update; the
                                // message names the dongle.
                                webEx = new ApplicationException(String.Format(Properties.Resources.LicenseInstallationFailed, dongleInfo.DisplayName));
                            }
                            else
                            {
                                webEx = new ApplicationException(returnMessage);
                            }
                        }
                        catch (Exception ex)
                        {
                            webEx = ex;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers failures opening the dongle, which skip every firm code.
                webEx = ex;
            }

            //do confirmation
            if (webEx == null)
            {
                // Confirmation reopens the dongle and sends a freshly read context for every firm
                // code, not only the one that installed. Its results and exceptions are ignored,
                // so activation counts as done even if confirming fails.
                try
                {
                    using (CodeMeterDongle cmDongle = CodeMeterDongle.CreateBySerialNumber(dongleInfo.SerialNumber, true))
                    {
                        foreach (UInt32 firmCode in firmCodes)
                        {
                            string remoteContext = cmDongle.GetContext(new UInt32[] { firmCode });

                            // perform confirmation
                            string returnMessage;
                            CodeMeterWeb.ConfirmLicenseUpdate(stTicketId, licenseIds.ToList(), firmCode, remoteContext, _stUrlConfirmLicenseUpdate, out returnMessage);
                        }
                    }
                }
                catch { }
            }

            if (webEx != null)
            {
                String stMessage = webEx.Message;
                // For a WebException with a response, a non-empty response body replaces the
                // exception message.
                if( (webEx is System.Net.WebException) && (((System.Net.WebException)webEx).Response != null) )
                {
                    string stResult = String.Empty;
                    using (StreamReader sr = new StreamReader(((System.Net.WebException)webEx).Response.GetResponseStream()))
                    {
                        stResult = sr.ReadToEnd(); // get the response
                    }
                    if (!String.IsNullOrEmpty(stResult))
                    {
                        stMessage = stResult;
                    }
                }
                // The original exception is not kept; only its message or the server's body
                // reaches the caller.
                throw new System.ApplicationException(stMessage);
            }
        }

        public static void CreateContextUpdateFile(string stTicketId, 
            System.Collections.Generic.HashSet<UInt32> firmCodes, 
            System.Collections.Generic.IEnumerable<int> licenseIds,
            string remoteContext, 
            out System.Collections.Generic.IList<string> filenames)
        {
            LList<string> listFilenames = new LList<string>();
            // Counts written files and numbers their names, e.g. firm code 5000 as the first file
            // gives 5000_0 plus the fixed extension, which the callback turns into a full path.
            int nContextCnt = 0;
            string stReturnMessage = null;
            string updateContext = null;
            
            string w3Error = null;

            foreach (UInt32 firmCode in firmCodes)
            {
                // Reset for each firm code, so after the loop it holds only the last firm code's
                // failure.
                w3Error = string.Empty;
                if (CodeMeterWeb.PerformLicenseActivation(stTicketId, licenseIds, firmCode, remoteContext, _stUrlGetLicenses, out updateContext, out stReturnMessage))
                {
                    try
                    {
                        //we need to pass the Filename of the Firm Code in update context response
                        string stTempFilename = _tempFilenameCallback(firmCode.ToString() + "_" + nContextCnt.ToString() + ".WibuCmRaU");
                        // An empty path from the callback is treated as a write failure for this
                        // firm code.
                        if (String.IsNullOrEmpty(stTempFilename))
                        {
                            throw new NullReferenceException("stTempFilename");
                        }
                        AuthFile.WriteAllText(stTempFilename, updateContext);
                        listFilenames.Add(stTempFilename);
                        nContextCnt++;
                    }
                    catch(Exception eWrite)
                    {
                        w3Error = eWrite.Message; //so throw an exception when no context files were created
                    }
                }
                else
                {
                    //so throw an exception when no context files were created
                    w3Error = stReturnMessage;
                }
            }
            // Throws only when no file was written and the last firm code failed with a message;
            // partial success returns the written files and drops earlier errors.
            if (!String.IsNullOrEmpty(w3Error) && (!listFilenames.Any()))
            {
                filenames = null;
                throw new Exception(w3Error);
            }
            // Read-only view; an empty firmCodes set gives an empty list.
            filenames = listFilenames.AsReadOnly();
        }

        public static string CreateContextUpdateFile(string stTicketId, 
            System.Collections.Generic.HashSet<UInt32> firmCodes, string remoteContext, 
            out System.Collections.Generic.IList<string> filenames)
        {
            LList<string> listFilenames = new LList<string>();
            Exception wibuException = null;

            int nContextCnt = 0;

            // Posts to the activation URL with PerformUpdate and stops at the first firm code
            // whose response is written to a file, so at most one file results.
            foreach (UInt32 firmCode in firmCodes)
            {
                // Cleared for each attempt, so a later success discards earlier errors.
                wibuException = null;
                try
                {
                    //Specify the URL to receive the request.
                    string stRet = CodeMeterWeb.PerformUpdate(stTicketId, firmCode, remoteContext, _stUrlActivation);
                    //we need to pass the Filename of the Firm Code in update context response
                    string stTempFilename = _tempFilenameCallback(firmCode.ToString() + "_" + nContextCnt.ToString() + ".WibuCmRaU");
                    if (String.IsNullOrEmpty(stTempFilename))
                    {
                        throw new NullReferenceException("stTempFilename");
                    }
                    AuthFile.WriteAllText(stTempFilename, stRet);
                    listFilenames.Add(stTempFilename);
                    nContextCnt++;
                    break;
                }
                catch (Exception ex)
                {
                    wibuException = ex;
                }
            }

            // All attempts failed: filenames becomes null and the last error message is returned,
            // replaced by the server's response body when a WebException carries one.
            if (wibuException != null)
            {
                filenames = null;
                String stMessage = wibuException.Message;
                if ((wibuException is System.Net.WebException) && (((System.Net.WebException)wibuException).Response != null))
                {
                    using (StreamReader sr = new StreamReader(((System.Net.WebException)wibuException).Response.GetResponseStream()))
                    {
                        stMessage = sr.ReadToEnd(); // get the response
                    }
                }
                return stMessage;
            }

            filenames = listFilenames.AsReadOnly();
            // An empty string signals success, including when firmCodes is empty and nothing was
            // written.
            return String.Empty;
        }

        public static void ReturnLicense(string stTicketId, UInt32 nFirmCode, System.Collections.Generic.IList<int> licenseIds,
            string remoteContext, out string stUpdateContextFilename)
        {
            LList<string> listFilenames = new LList<string>();

            int nContextCnt = 0;
            string stReturnMessage = null;
            string updateContext = null;
            stUpdateContextFilename = null;

            // Only one firm code is handled. Its update context goes to a file with index 0, e.g.
            // 5000_0 plus the extension, and a failed return throws with the server message.
            if (CodeMeterWeb.ReturnLicense(stTicketId, licenseIds, nFirmCode, remoteContext, _stUrlReturnLicense, out updateContext, out stReturnMessage))
            {
                //we need to pass the Filename of the Firm Code in update context response
                string stTempFilename = _tempFilenameCallback(nFirmCode.ToString() + "_" + nContextCnt.ToString() + ".WibuCmRaU");
                if (String.IsNullOrEmpty(stTempFilename))
                {
                    throw new NullReferenceException("stTempFilename");
                }
                AuthFile.WriteAllText(stTempFilename, updateContext);
                stUpdateContextFilename = stTempFilename;
            }
            else
            {
                throw new Exception(stReturnMessage);
            }
        }

        public static PELTELOR.ElreVia.CodeMeter.ITicketInformation GetTicketInformation(string stTicketId)
        {
            string stReturnMessage;
            PELTELOR.ElreVia.CodeMeter.ITicketInformation ret = CodeMeterWeb.GetTicketInformation(stTicketId, _stUrlTicketInformation, out stReturnMessage);
            // CodeMeterWeb returns null on any failure, which becomes an exception carrying its
            // message.
            if (ret == null)
            {
                throw new Exception(stReturnMessage);
            }
            return ret;
        }

        public static bool Confirm(string stTicketId, UInt32 nFirmCode, System.Collections.Generic.IList<int> licenseIds, string remoteContext)
        {
            bool bRet = true;
            string stReturnMessage;
            // Either returns true or throws; false is never returned.
            if (!CodeMeterWeb.ConfirmLicenseUpdate(stTicketId, licenseIds, nFirmCode, remoteContext, _stUrlConfirmLicenseUpdate, out stReturnMessage))
            {
                throw new Exception(stReturnMessage);
            }
            return bRet;
        }

        public static void GetContextUpdateFileAgain(string stTicketId, string containerID, string serverUrl, out string result)
        {
            result = null;
            WibuLcGatewayApi.JsonGetLicenseUpdateAgain data = CodeMeterWeb.GetContextUpdateFileAgain(stTicketId, containerID, serverUrl);
            // No data, or a non-empty error text, leaves result null; otherwise it is the update
            // context from the reply.
            if (data == null || !String.IsNullOrEmpty(data.ReturnMessage.ErrorText))
            {
                return;
            }
            result = data?.Result?.updateContext;
        }

        /// <summary>
        /// Relative paths appended to AutoUpdateState.ServerUrl rather than to the address given to
        /// Initialize.
        /// </summary>
        public static readonly string URL_GET_AUTO_UPDATE_INFORMATION = @"/gateways_263/doGetAutoUpdateInformation2.php";
        public static readonly string URL_DO_LICENSE_UPDATE2 = @"/gateways_263/doLicenseUpdate2.php";
        public static readonly string URL_DO_CONFIRM_LICENSE_UPDATE = @"/gateways_263/doConfirmLicenseUpdate2.php";

        public static JsonGetAutoUpdateInformation GetAutoUpdateInformation(AutoUpdateState updateState)
        {
            string serverUrl = updateState.ServerUrl + URL_GET_AUTO_UPDATE_INFORMATION;
            string resultMessage;
            int resultCode;
            JsonGetAutoUpdateInformation result;
            result = CodeMeterWeb.GetAutoUpdateInformation(updateState.Serial, serverUrl, out resultMessage, out resultCode);
            // A null reply becomes a CodeMeterException with the server's error text and code, or
            // with the return type's name and value.
            if (result == null)
            {
                throw new CodeMeterException(resultMessage, resultCode);
            }
            return result;
        }

        public static void DoAutoUpdate(AutoUpdateState updateState, string remoteContext)
        {
            string serverUrl = updateState.ServerUrl + URL_DO_LICENSE_UPDATE2;
            JsonUpdate result;
            string resultMessage;
            int resultCode;
            result = CodeMeterWeb.DoLicenseUpdate(updateState, remoteContext, serverUrl, out resultMessage, out resultCode);
            // A reply without content throws, since there is nothing to apply to the container.
            if ((result == null) || (result.Result == null) || (result.Result.Content == null))
            {
                throw new CodeMeterException(resultMessage, resultCode);
            }

            string err;
            // Applies the content to the container with the state's serial. The out value err is
            // then used twice below: as input for the new remote context, and as the serial sent
            // with the confirmation.
            bool bRet = CodeMeterDongle.ExecuteRemoteUpdate(updateState.Serial, result.Result.Content, out err);
            if (!bRet)
            {
                throw new CodeMeterException("Updating a subscription failed because the remote content was not accepted by the local container.");
            }
            //Get Remotue buffer to confirm the license update
            if (!WibuLcGatewayApi.CodeMeter.GetRemoteContextBuffer(err, updateState.Firmcode, out remoteContext))
            {
                throw new CodeMeterException("Updating a subscription failed because the remote content was not accepted by the local container.");
            }

            // Confirmation follows the apply: remoteContext now holds the context read after the
            // update for this firm code, and a null confirmation throws with the server's text and
            // code.
            serverUrl = updateState.ServerUrl + URL_DO_CONFIRM_LICENSE_UPDATE;
            if (CodeMeterWeb.ConfirmLicenseUpdate2(remoteContext, err, serverUrl, out resultMessage, out resultCode) == null)
            {
                throw new CodeMeterException(resultMessage, resultCode);
            }
        }
    }
}
