/*
 * Talks to the license server over HTTP. PerformUpdate posts a form and returns the raw response,
 * while the other methods wrap gateway JSON calls for activation, confirmation, return, ticket
 * lookup and automatic updates. Except PerformUpdate and GetContextUpdateFileAgain, each method
 * turns a non-Ok gateway result into a false or null return plus an out message. The message comes
 * from the server's return message when a JSON body came back, and otherwise from the name of the
 * result type. The methods keep no state; callers supply every URL.
 */
using CodeMeter;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace PELTELOR.ElreVia.CodeMeter
{
    public static class CodeMeterWeb
    {
        public static string PerformUpdate(string stTicketId, uint firmCode, string stRemoteContext, string stUrl, bool bExpect100Continue = true)
        {
            //Specify the URL to receive the request.
            string strSendData = string.Format("ticketidentification={0}&firmcode={1}&context={2}", stTicketId, firmCode, stRemoteContext);
            // Only ; / ? : @ and + are percent-encoded in the assembled body, e.g. a context
            // containing a+b/c is sent as a%2Bb%2Fc.
            strSendData = ReplaceHTTPChars(strSendData);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(stUrl);

            // Set the Method property of the request to POST.
            request.Method = "POST";

            // Set the Length property
            request.ContentLength = strSendData.Length;

            // Set the ContentType property of the WebRequest.
            request.ContentType = "application/x-www-form-urlencoded";

            // Expect100Continue follows the argument; the 417 handler below resends the request
            // with it turned off.
            request.ServicePoint.Expect100Continue = bExpect100Continue;

            // Get the request stream.
            string strResult;
            using (Stream streamRequest = request.GetRequestStream())
            {
                // Write the data to the request stream.
                streamRequest.Write(Encoding.ASCII.GetBytes(strSendData), 0, strSendData.Length);
            }

            strResult = String.Empty;
            // A WebException carrying a 417 Expectation Failed response closes that response and
            // resends the whole request with Expect100Continue off. Every other WebException, or
            // one without a response, is rethrown.
            try
            {
                // Get the response.
                using (StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    strResult = sr.ReadToEnd(); // get the response
                }
            }
            catch (System.Net.WebException ex)
            {
                if (ex.Response != null)
                {
                    if (((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.ExpectationFailed)
                    {
                        ex.Response.Close();
                        return CodeMeterWeb.PerformUpdate(stTicketId, firmCode, stRemoteContext, stUrl, false);
                    }
                }   
                // Any other WebException is passed on to the caller.
                throw;
            }
            // On success the whole response body is returned as text.
            return strResult;
        }
        private static string ReplaceHTTPChars(string query)
        {
            // Each replacement runs over the whole query, field separators included, while & and =
            // are left as they are.
            query = query.Replace(";", "%3B");
            query = query.Replace("/", "%2F");
            query = query.Replace("?", "%3F");
            query = query.Replace(":", "%3A");
            query = query.Replace("@", "%40");
            query = query.Replace("+", "%2B");
            return query.Clone() as string;
        }


        public static bool PerformLicenseActivation(string stTicketId, 
            System.Collections.Generic.IEnumerable<int> licenseIds, uint nFirmCode, string stContext, 
            string stUrl, out string stUpdateContext, out string stReturnMessage)
        {
            stReturnMessage = string.Empty;
            stUpdateContext = string.Empty;
            // License ids are joined with semicolons, e.g. 12, 7 and 30 give 12;7;30; no ids give
            // an empty string.
            var ids = string.Empty;
            foreach (int licenseId in licenseIds)
            {
                if (!string.IsNullOrEmpty(ids))
                {
                    ids += ";";
                }
                ids += licenseId.ToString();
            }
            WibuLcGatewayApi.JsonGetLicenses json;
            var retValue = WibuLcGatewayApi.JsonCall.GetLicenses(stTicketId, nFirmCode, stContext, ids, stUrl, out json);
            // On failure stUpdateContext stays empty, and a parsed JSON body, when there is one,
            // supplies the return code and error text for the message.
            if(retValue != WibuLcGatewayApi.JsonReturnType.Ok)
            {
                if(json != null)
                {
                    stReturnMessage = string.Format("ReturnCode: {0}, {1}", json.ReturnMessage.ReturnCode.ToString(), json.ReturnMessage.ErrorText);
                }
                else
                {
                    stReturnMessage = retValue.ToString();
                }
                return false;
            }
            // On success the update context is taken from the JSON result.
            stUpdateContext = json.Result.updateContext;
            return true;
        }

        public static bool ConfirmLicenseUpdate(string stTicketId, System.Collections.Generic.IList<int> licenseIds,
            uint nFirmcode, string stContext, 
            string stUrl, out string stReturnMessage)
        {
            stReturnMessage = string.Empty;
            // Builds the same semicolon-joined id list as the activation call; only success or
            // failure and a message come back.
            var ids = string.Empty;
            foreach (int licenseId in licenseIds)
            {
                if (!string.IsNullOrEmpty(ids))
                {
                    ids += ";";
                }
                ids += licenseId.ToString();
            }
            WibuLcGatewayApi.JsonConfirmLicenseUpdate json;
            var retValue = WibuLcGatewayApi.JsonCall.ConfirmLicenseUpdate(stTicketId, nFirmcode, stContext, ids, stUrl, out json);
            if (retValue != WibuLcGatewayApi.JsonReturnType.Ok)
            {
                if (json != null)
                {
                    stReturnMessage = string.Format("ReturnCode: {0}, {1}", json.ReturnMessage.ReturnCode.ToString(), json.ReturnMessage.ErrorText);
                }
                else
                {
                    stReturnMessage = retValue.ToString();
                }
                return false;
            }
            return true;
        }

        public static bool ReturnLicense(string stTicketId, System.Collections.Generic.IList<int> licenseIds,
            uint nFirmcode, string stContext,
            string stUrl, out string stUpdateContext, out string stReturnMessage)
        {
            stReturnMessage = string.Empty;
            stUpdateContext = string.Empty;
            // Same flow as activation, but against the return gateway; the update context it
            // yields is what the manager's ReturnLicense writes to a file.
            var ids = string.Empty;
            foreach (int licenseId in licenseIds)
            {
                if (!string.IsNullOrEmpty(ids))
                {
                    ids += ";";
                }
                ids += licenseId.ToString();
            }
            WibuLcGatewayApi.JsonReturnLicenses json;
            var retValue = WibuLcGatewayApi.JsonCall.ReturnLicenses(stTicketId, nFirmcode, stContext, ids, stUrl, out json);
            if (retValue != WibuLcGatewayApi.JsonReturnType.Ok)
            {
                if (json != null)
                {
                    stReturnMessage = string.Format("ReturnCode: {0}, {1}", json.ReturnMessage.ReturnCode.ToString(), json.ReturnMessage.ErrorText);
                }
                else
                {
                    stReturnMessage = retValue.ToString();
                }
                return false;
            }
            stUpdateContext = json.Result.updateContext;
            return true;
        }

        public static ITicketInformation GetTicketInformation(string stTicketId, string stUrl, out string stReturnMessage)
        {
            // On success stReturnMessage stays null, unlike the empty string that the other calls
            // leave.
            stReturnMessage = null;
            WibuLcGatewayApi.JsonGetTicketInformation json = new WibuLcGatewayApi.JsonGetTicketInformation();
            // The instance created above is replaced by the out argument of the call.
            var retValue = WibuLcGatewayApi.JsonCall.GetTicketInformation(stTicketId, stUrl, out json);
            if (retValue != WibuLcGatewayApi.JsonReturnType.Ok)
            {
                if (json != null)
                {
                    stReturnMessage = string.Format("ReturnCode: {0}, {1}", json.ReturnMessage.ReturnCode.ToString(), json.ReturnMessage.ErrorText);
                }
                else
                {
                    stReturnMessage = retValue.ToString();
                }
                return null;
            }
            // The parsed JSON is wrapped in TicketInformation for callers.
            return new TicketInformation(json);
        }

        public static WibuLcGatewayApi.JsonGetLicenseUpdateAgain GetContextUpdateFileAgain(string stTicketId, string containerSerial, string serverUrl)
        {
            WibuLcGatewayApi.JsonGetLicenseUpdateAgain result;
            // The gateway status is not examined here; the caller decides from the returned object
            // and its ReturnMessage.
            var retValue = WibuLcGatewayApi.JsonCall.GetLicenseUpdateAgain(stTicketId, containerSerial, serverUrl, out result);
            return result;
        }

        public static JsonGetAutoUpdateInformation GetAutoUpdateInformation(string containerSerial, string serverUrl, out string resultMessage, out int resultCode)
        {
            // Output starts as RESULT_OK and 0. On failure it takes the server's error text and
            // code, or, when no body was parsed, the return type's name and numeric value.
            resultMessage = AutoUpdateHelper.RESULT_OK;
            resultCode = 0;
            JsonGetAutoUpdateInformation result;
            var retValue = WibuLcGatewayApi.JsonCall.GetAutoUpdateInformation(containerSerial, serverUrl, out result);
            if (retValue != WibuLcGatewayApi.JsonReturnType.Ok)
            {
                if (result != null)
                {
                    resultMessage = result.ReturnMessage.ErrorText;
                    resultCode = result.ReturnMessage.ReturnCode;
                }
                else
                {
                    resultMessage = retValue.ToString();
                    resultCode = (int)retValue;
                }
                return null;
            }
            return result;
        }

        public static JsonUpdate DoLicenseUpdate(AutoUpdateState state, string remoteContext, string serverUrl, out string resultMessage, out int resultCode)
        {
            resultMessage = AutoUpdateHelper.RESULT_OK;
            resultCode = 0;
            JsonUpdate result;
            // Serial, firm code and ActId are read from the state.
            var retValue = WibuLcGatewayApi.JsonCall.DoLicenseUpdate(state.Serial, state.Firmcode, state.ActId, remoteContext, serverUrl, out result);
            // The return type's name is recorded in the state for every outcome, success included.
            state.ResultMessage = retValue.ToString();
            if (retValue != WibuLcGatewayApi.JsonReturnType.Ok)
            {
                if (result != null)
                {
                    resultMessage = result.ReturnMessage.ErrorText;
                    resultCode = result.ReturnMessage.ReturnCode;
                }
                else
                {
                    resultMessage = retValue.ToString();
                    resultCode = (int)retValue;
                }
                return null;
            }
            return result;
        }

        public static JsonStatus ConfirmLicenseUpdate2(string remoteContext, string serial, string serverUrl, out string resultMessage, out int resultCode)
        {
            resultMessage = AutoUpdateHelper.RESULT_OK;
            resultCode = 0;
            JsonStatus result;
            // Sends the given context together with the serial; failures are reported as in the
            // other auto-update calls.
            var retValue = WibuLcGatewayApi.JsonCall.ConfirmLicenseUpdate2(remoteContext, serial, serverUrl, out result);
            if (retValue != WibuLcGatewayApi.JsonReturnType.Ok)
            {
                if (result != null)
                {
                    resultMessage = result.ReturnMessage.ErrorText;
                    resultCode = result.ReturnMessage.ReturnCode;
                }
                else
                {
                    resultMessage = retValue.ToString();
                    resultCode = (int)retValue;
                }
                return null;
            }
            return result;
        }
    }
}
