/*
 * Wraps license-server calls for ticket activation, license return and confirmation, and turns
 * server responses into temporary update files. The constructor builds four gateway URLs from one
 * base address and initializes CodeMeterWebCommunicationManager554 with the same address.
 * Overloads that take int license ids, or no ids, call CodeMeterWeb with the built URLs. The uint
 * overloads, GetTicketInformation and the serial-based Confirm go through
 * CodeMeterWebCommunicationManager554. Callers own the returned files and must delete them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.CodeMeter.Communication554;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class CmCommunicationManager
    {
        private string _stUrlActivation;
        private string _stUrlReturnLicense;
        private string _stUrlConfirmLicenseUpdate;
        private string _stUrlGetLicenses;

        internal CmCommunicationManager(string stUrl)
        {
            SetUrls(stUrl);
            CodeMeterWebCommunicationManager554.Initialize(stUrl);
        }

        /// <summary>
        /// Plain concatenation, so a base address ending in a slash gives a double slash before
        /// "gateways".
        /// </summary>
        internal void SetUrls(string stUrlServer)
        {
            _stUrlActivation = stUrlServer + "/gateways/getFirstLicense.php";
            _stUrlReturnLicense = stUrlServer + "/gateways/returnLicenses.php";
            _stUrlConfirmLicenseUpdate = stUrlServer + "/gateways/confirmLicenseUpdate.php";
            _stUrlGetLicenses = stUrlServer + "/gateways/getLicenses.php";
        }

        /// <summary>
        /// Sends one request per firm code to the get-licenses gateway. Each success writes the
        /// response as text to a temporary file named after the firm code and a counter that counts
        /// only successes. Example: firm codes 10 and 20 where only 20 succeeds give one file named
        /// "20_0".
        /// </summary>
        internal void CreateContextUpdateFile(string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<int> licenseIds, string remoteContext, out IList<string> filenames)
        {
            LList<string> updateContextFilenames = new LList<string>();
            int counter = 0;
            string stErrorMessage = null;
            string lastOne = null;

            // An empty firmCodes leaves lastOne null, so the method returns an empty list without
            // throwing.
            foreach (uint firmCode in firmCodes)
            {
                lastOne = string.Empty;
                // create context update record file
                if (CodeMeterWeb.PerformLicenseActivation(stTicketId, licenseIds, firmCode, remoteContext, _stUrlGetLicenses, out string stUpdateContext, out stErrorMessage))
                {
                    string stUpdateContextFilename = LicenseHelper.GetTemporaryAbsoluteFilename(firmCode.ToString() + "_" + counter.ToString() + ".WibuCmRaU");
                    AuthFile.WriteAllText(stUpdateContextFilename, stUpdateContext);
                    updateContextFilenames.Add(stUpdateContextFilename);
                    counter++;
                }
                else
                {
                    lastOne = stErrorMessage;
                }
            }

            // do not throw an exception for communication error if some contexts could be determined
            if ((!string.IsNullOrEmpty(lastOne)) && (!updateContextFilenames.Any()))
            {
                filenames = null;
                throw new Exception(stErrorMessage);
            }

            filenames = updateContextFilenames.AsReadOnly();
        }

        /// <summary>
        /// Same loop and error rule as the int overload, but it calls ActivateTicket with uint ids
        /// and the activation-id mapping, and writes the decoded response as bytes.
        /// </summary>
        internal void CreateContextUpdateFile(string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds, string remoteContext, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes, out IList<string> filenames)
        {
            LList<string> updateContextFilenames = new LList<string>();
            int counter = 0;
            string stErrorMessage = null;
            string lastOne = null;

            foreach (uint firmCode in firmCodes)
            {
                lastOne = string.Empty;
                // create context update record file
                if (CodeMeterWebCommunicationManager554.ActivateTicket(remoteContext, stTicketId, licenseIds, firmCode, cmActIdToFirmCodes, out string stUpdateContext, out stErrorMessage))
                {
                    string stUpdateContextFilename = LicenseHelper.GetTemporaryAbsoluteFilename(firmCode.ToString() + "_" + counter.ToString() + ".WibuCmRaU");

                    // stUpdateContext is base64 encoded at this point, decode and write them binary into the file
                    var bytes = Convert.FromBase64String(stUpdateContext);
                    AuthFile.WriteAllBytes(stUpdateContextFilename, bytes);

                    updateContextFilenames.Add(stUpdateContextFilename);
                    counter++;
                }
                else
                {
                    lastOne = stErrorMessage;
                }
            }

            // do not throw an exception for communication error if some contexts could be determined
            if ((!string.IsNullOrEmpty(lastOne)) && (!updateContextFilenames.Any()))
            {
                filenames = null;
                throw new Exception(stErrorMessage);
            }

            filenames = updateContextFilenames.AsReadOnly();
        }

        /// <summary>
        /// Tries firm codes in set order and stops at the first success, so at most one file is
        /// returned. exc is reset on each try, so after a success it is null.
        /// </summary>
        internal void CreateContextUpdateFile(string stTicketId, HashSet<uint> firmCodes, string remoteContext, out IList<string> filenames)
        {
            LList<string> updateContextFilenames = new LList<string>();
            Exception exc = null;
            int counter = 0;

            foreach (uint firmCode in firmCodes)
            {
                exc = null;
                try
                {
                    // create context update record file
                    string stUpdateContext = CodeMeterWeb.PerformUpdate(stTicketId, firmCode, remoteContext, _stUrlActivation, true);
                    string stUpdateContextFilename = LicenseHelper.GetTemporaryAbsoluteFilename(firmCode.ToString() + "_" + counter.ToString() + ".WibuCmRaU");
                    AuthFile.WriteAllText(stUpdateContextFilename, stUpdateContext);
                    exc = null;
                    updateContextFilenames.Add(stUpdateContextFilename);
                    counter++;

                    break;
                }
                catch (Exception e)
                {
                    exc = e;
                }
            }

            // When every try failed and the last error is a WebException with a response, the
            // response body becomes the ApplicationException message.
            if (exc != null)
            {
                filenames = null;
                WebException ex = exc as WebException;
                if (ex != null && ex.Response != null)
                {
                    using (StreamReader errorReader = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        throw new ApplicationException(errorReader.ReadToEnd());
                    }
                }
            }

            filenames = updateContextFilenames.AsReadOnly();
        }

        internal void ReturnLicense(string stTicketId, uint nFirmCode, IList<int> licenseIds, string remoteContext, out string stUpdateContextFilename)
        {
            // counter is never incremented, so the file name always ends in "_0".
            int counter = 0;
            stUpdateContextFilename = null;
            if (CodeMeterWeb.ReturnLicense(stTicketId, licenseIds, nFirmCode, remoteContext, _stUrlReturnLicense, out string stUpdateContext, out string stErrorMessage))
            {
                // create context update record file
                string stFilename = LicenseHelper.GetTemporaryAbsoluteFilename(nFirmCode.ToString() + "_" + counter.ToString() + ".WibuCmRaU");
                AuthFile.WriteAllText(stFilename, stUpdateContext);
                stUpdateContextFilename = stFilename;
            }
            else
                throw new Exception(stErrorMessage);
        }

        internal void ReturnLicense(string stTicketId, uint nFirmCode, IList<uint> licenseIds, string remoteContext, out string stUpdateContextFilename)
        {
            stUpdateContextFilename = null;
            string stUpdateContext = CodeMeterWebCommunicationManager554.ReturnLicense(remoteContext, stTicketId, nFirmCode, licenseIds, null);
            // An empty server response returns with a null file name instead of throwing, so
            // callers must check it.
            if (!string.IsNullOrEmpty(stUpdateContext))
            {
                // create context update record file
                string stFilename = LicenseHelper.GetTemporaryAbsoluteFilename(nFirmCode.ToString() + "_0.WibuCmRaU");
                AuthFile.WriteAllText(stFilename, stUpdateContext);
                stUpdateContextFilename = stFilename;
            }
        }

        internal ITicketInformation GetTicketInformation(string stTicketId)
        {
            return CodeMeterWebCommunicationManager554.GetTicketInformation(stTicketId);
        }

        internal bool Confirm(string stTicketId, uint nFirmCode, IList<int> licenseIds, string remoteContext)
        {
            bool result = true;
            // result is never changed: failure throws rather than returning false.
            if (!CodeMeterWeb.ConfirmLicenseUpdate(stTicketId, licenseIds, nFirmCode, remoteContext, _stUrlConfirmLicenseUpdate, out string stErrorMessage))
            {
                throw new Exception(stErrorMessage);
            }
            return result;
        }

        internal bool Confirm(string stTicketId, string serial, string remoteContext)
        {
            return CodeMeterWebCommunicationManager554.ConfirmLicenseUpdate(remoteContext, stTicketId, serial);
        }
    }
}
