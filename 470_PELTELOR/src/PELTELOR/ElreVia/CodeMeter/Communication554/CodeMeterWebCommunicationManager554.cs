/*
 * Talks to a license gateway over HTTPS POST to read ticket details, fetch or return license
 * updates per firm code, and confirm installed updates. Initialize sets the shared base URL,
 * language and required version, and must run before any request. Each call builds a form query,
 * CreateAndParseRequest appends the common parameters and sends it through DoHttpRequest, which
 * classifies the reply. CheckGatewayResult then turns every non-accepted result into a
 * CodeMeterException. The dongle flows get a context per firm code from a local or remote
 * container, apply the first update that succeeds, and then confirm it with the gateway.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web.Script.Serialization;
using WibuLcGatewayApi;

namespace PELTELOR.ElreVia.CodeMeter.Communication554
{
    /// <summary>
    /// wrapper for various API calls of the license gateway.
    /// </summary>
    public static class CodeMeterWebCommunicationManager554
    {
        #region initialization

        /// <summary>
        /// Shared by every request and null until Initialize runs, so the base URL, language and
        /// version parameters are only valid afterwards.
        /// </summary>
        static string _urlServer;
        static string _lang ;
        static string _requiredVersion;
        public static void Initialize(string urlServer = "https://lc.codemeter.com/42503")
        {
            // EnsureHttps forces https and drops trailing slashes, so appending this segment
            // yields a base that ends in exactly one slash, ready for the gateway function names
            // to be concatenated onto.
            _urlServer = EnsureHttps(urlServer) + "/gateways_554/";
            _lang = "en";
            _requiredVersion = "2211";
            }

        private static string EnsureHttps(string urlServer)
        {
            return urlServer.Replace("http://", "https://").TrimEnd('/');
        }

        // api fcts
        public static ITicketInformation GetTicketInformation(string stTicketId)
        {
            JsonTicketInformation info;
            var result = GetTicketInformation(stTicketId, out info);
            // CheckGatewayResult either returns true or throws, so a failed lookup surfaces to the
            // caller as a CodeMeterException.
            if (!CheckGatewayResult(result, info == null ? null : info.returnmessage, 0))
                return null;
            return new TicketInformation(info);
        }

        /// <summary>
        /// Never returns false: Ok, and ClientError whose return code equals allowedReturnCode,
        /// yield true, and every other case throws a CodeMeterException with the gateway's error
        /// text or a localized message. ServerFormatError and any unlisted value reach the default
        /// and use the server-not-found text.
        /// </summary>
        private static  bool CheckGatewayResult(JsonReturnType gatewayResult, JsonMessage.JsonReturnMessage returnMessage, uint allowedReturnCode = 0)
        {
            switch (gatewayResult)
            {
                case JsonReturnType.ClientError:
                    if (returnMessage.returncode == allowedReturnCode)
                        return true;
                    // localization of CodeMeter error code
                    throw new CodeMeterException(returnMessage.errortext);
                case JsonReturnType.ServerError:
                    throw new CodeMeterException(Strings.Error_ServerError);
                case JsonReturnType.UnknownError:
                    throw new CodeMeterException(Strings.Error_UnknownError);
                case JsonReturnType.TemporarilyUnreachable:
                    throw new CodeMeterException(Strings.Error_TemporarilyUnreachable);
                case JsonReturnType.ServerNotFound:
                    throw new CodeMeterException(Strings.Error_ServerNotFound);
                default:
                    throw new CodeMeterException(Strings.Error_ServerNotFound);
                case JsonReturnType.Ok:
                    return true;
            }
        }

        private static JsonReturnType GetTicketInformation(string ticket, out JsonTicketInformation ticketInformation)
        {
            return GetTicketInformation(ticket, false, out ticketInformation);
        }

        private static JsonReturnType GetTicketInformation(string ticket, bool withComponents, out JsonTicketInformation ticketInformation)
        {
            // For ticket "T1" without components this gives "id=T1&listcomponents=false"; the
            // common parameters are added later.
            string query = string.Format("id={0}&listcomponents={1}", ticket, withComponents ? "true" : "false");
            return CreateAndParseRequest<JsonTicketInformation>(_urlGetTicketInformation, query, out ticketInformation);
        }

        private static  JsonReturnType CreateAndParseRequest<T>(string function, string query, out T jsonObject)
        {
            string url = _urlServer + function;
            // After Initialize the example above becomes
            // "id=T1&listcomponents=false&lang=en&modus=gateway&requiredversion=2211", posted to
            // the base URL plus the function name.
            query += "&lang=" + _lang + "&modus=gateway&requiredversion=" + _requiredVersion;
            jsonObject = default(T);
            string response, message;
            var result = DoHttpRequest(url, query, out response, out message);
            // These results come without a usable body, so jsonObject stays at its default (null
            // for the reply classes) and the caller's CheckGatewayResult receives a null message.
            if (result == JsonReturnType.ServerNotFound || result == JsonReturnType.TemporarilyUnreachable||result==JsonReturnType.ServerFormatError )
                return result;
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer serializer = new JavaScriptSerializer();
                // The body already read by DoHttpRequest is parsed a second time as the concrete
                // reply type, so ClientError and ServerError replies also carry their
                // returnmessage to CheckGatewayResult.
                jsonObject = serializer.Deserialize<T>(response);
            }
            catch (Exception)
            {
                // A body that cannot be parsed as T replaces whatever class DoHttpRequest
                // assigned.
                return JsonReturnType.UnknownError;
            }
            return result;
        }

        public static void ReturnLicense(CodeMeterDongleInfo dongleInfo, string ticketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds,IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes)
        {
            // Uses the local-dongle flow of activation, with DoDeactivation as the gateway call
            // and confirmation always requested.
            _DoActivationOnDongle(dongleInfo, ticketId, firmCodes, licenseIds, cmActIdToFirmCodes, true, DoDeactivation);
        }

        public static string ReturnLicense(string remoteContext, string ticketId, uint firmCode, IEnumerable<uint> licenseIds, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes)
        {
            var cmcmActId = GrabCmActId(cmActIdToFirmCodes, firmCode);
            JsonUpdate getLicense87;
            // The caller supplies the container context, so no dongle is opened here.
            var result = DoDeactivation(ticketId, firmCode, remoteContext, string.Join(_licenseIdSeperator, licenseIds), cmcmActId, out getLicense87);
            CheckGatewayResult(result, getLicense87 == null ? null : getLicense87.returnmessage);
            // Any gateway failure has already thrown above; otherwise the update content is
            // returned for the caller to apply, or null if the reply carried no result.
            return getLicense87?.result?.content;
        }

        /// <summary>
        /// Returns the key of the first entry whose firm code list contains firmCode, in dictionary
        /// enumeration order; with {"A":[10,20]}, firm code 20 gives "A" and 30 gives "". A null
        /// map also gives "".
        /// </summary>
        private static string GrabCmActId(IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes, uint firmCode)
        {
            if (cmActIdToFirmCodes != null)
                foreach (var pair in cmActIdToFirmCodes)
                    if (pair.Value.Contains(firmCode))
                        return pair.Key;
            return string.Empty;
        }

        /// <summary>
        /// Runs in two phases: it tries each firm code in turn until one gateway update is applied
        /// to the dongle, then optionally confirms with the gateway. Errors for single firm codes
        /// are kept rather than thrown, so later firm codes still get a chance; the last pending
        /// error is thrown at the end.
        /// </summary>
        static void _DoActivationOnDongle(CodeMeterDongleInfo dongleInfo, string ticketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes, bool confirm, Callback callback)
        {
            string serial = null;
            Exception ex = null;
            try
            {
                // A failure to open the container is caught by the outer handler, which skips
                // confirmation and rethrows afterwards.
                using (var dongle = CodeMeterDongle.CreateBySerialNumber(dongleInfo.SerialNumber, true))
                {
                    foreach (var firmCode in firmCodes)
                    {
                        try
                        {
                            // Each firm code gets its own context, so the gateway builds an update
                            // for that firm code only.
                            var context = dongle.GetContext(new uint[] { firmCode });
                            var cmActId = GrabCmActId(cmActIdToFirmCodes, firmCode);

                            JsonUpdate update;
                            var result = callback(ticketId, firmCode, context, String.Join(_licenseIdSeperator, licenseIds), cmActId, out update);
                            // Both operands are evaluated; a failed gateway result throws inside
                            // CheckGatewayResult, the inner catch records it, and the loop moves
                            // on to the next firm code.
                            if (CheckGatewayResult(result, update == null ? null : update.returnmessage) & update != null)
                            {
                                var updateContext = update.result.content;
                                if (dongle.ExecuteUpdate(updateContext, out serial))
                                {
                                    // The first applied update ends the loop and clears errors
                                    // recorded for earlier firm codes; the serial returned by
                                    // ExecuteUpdate is used for confirmation.
                                    ex = null; break;
                                }
                                else
                                    ex = new ApplicationException(string.Format(Strings.LicenseInstallationFailed, dongleInfo.DisplayName));
                            }
                        }
                        catch (Exception e)
                        {
                            ex = e;
                        }
                    }
                }
            }
            catch( Exception e)
            {
                ex = e;
            }
            // Confirmation runs only when no error is pending and confirm is set; with an empty
            // firmCodes list both loops do nothing and nothing is thrown.
            if (ex == null & confirm)
            try
            {

                // The container is reopened and a fresh context is read per firm code after the
                // update was applied.
                using (var dongle = CodeMeterDongle.CreateBySerialNumber(dongleInfo.SerialNumber, true))
                {
                    foreach (var firmCode in firmCodes)
                    {
                        var context = dongle.GetContext(new uint[] { firmCode });

                        JsonStatus confirmation;
                        // Uses the serial reported by ExecuteUpdate when there was one, else the
                        // known dongle serial; the confirmation result is discarded and any
                        // exception is swallowed by the empty catch.
                        ConfirmLicenseUpdate(context, ticketId, (serial ?? dongleInfo.SerialNumber), out confirmation);
                    }
                }
            }
            catch { }
            // The pending activation error is raised only after confirmation was attempted or
            // skipped.
            if (ex != null)
                throw ex;
        }

        public static void ActivateTicket(CodeMeterDongleInfo dongleInfo, string ticketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes, bool confirm)
        {
            _DoActivationOnDongle(dongleInfo, ticketId, firmCodes, licenseIds, cmActIdToFirmCodes, confirm, DoActivation);
        }

        public static  void ActivateTicketOnRemoteContainer(CodeMeterDongleInfo dongleInfo, IPAddress ipAddress, string ticketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes, bool confirm)
        {
            _DoActivationOnRemoteDongle(dongleInfo, ipAddress, ticketId, firmCodes, licenseIds, cmActIdToFirmCodes, confirm, DoActivation);
        }

        /// <summary>
        /// Same two-phase flow as _DoActivationOnDongle, but both phases reach the container
        /// through the given IP address.
        /// </summary>
        static void _DoActivationOnRemoteDongle(CodeMeterDongleInfo dongleInfo, IPAddress ipAddress, string ticketId, IEnumerable<uint> firmCodes, IEnumerable<uint> licenseIds, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes, bool confirm, Callback callback)
        {
            string serial = null;
            Exception ex = null;
            try
            {
                using (var dongle = CodeMeterDongle.CreateRemoteContainer(ipAddress, dongleInfo.SerialNumber,true))
                {
                    foreach (var firmCode in firmCodes)
                    {
                        try {
                          var context = dongle.GetContext(new uint[] { firmCode });
                          var cmActId = GrabCmActId(cmActIdToFirmCodes, firmCode);

                          JsonUpdate update;
                          var result = callback(ticketId, firmCode, context, String.Join(_licenseIdSeperator, licenseIds), cmActId, out update);
                          if (CheckGatewayResult(result, update == null ? null : update.returnmessage) & update != null)
                          {
                            var updateContext = update.result.content;
                        if (dongle.ExecuteUpdate(updateContext, out serial))
                            {
                                ex = null; break;
                            }
                            else
                                ex = new ApplicationException(string.Format(Strings.LicenseInstallationFailed, dongleInfo.DisplayName));
                        }
                      }
                      catch (Exception e)
                      {
                          ex = e;
                      }
                    }
                }
            }
            catch (Exception e)
            {
                ex = e;
            }
            if (ex == null & confirm)
                try
                {

                    using (var dongle = CodeMeterDongle.CreateRemoteContainer(ipAddress, dongleInfo.SerialNumber,true))
                    {
                        foreach (var firmCode in firmCodes)
                        {
                            var context = dongle.GetContext(new uint[] { firmCode });

                            JsonStatus confirmation;
                            ConfirmLicenseUpdate(context, ticketId, (serial ?? dongleInfo.SerialNumber), out confirmation);
                        }
                    }
                }
                catch { }
            if (ex != null)
                throw ex;
        }

        /// <summary>
        /// Activation for a container that is not opened here: returns true with the update content
        /// to apply, or false with the exception message. Gateway errors thrown by
        /// CheckGatewayResult also become false instead of propagating.
        /// </summary>
        public static  bool ActivateTicket(string context, string ticketId, IEnumerable<uint> licenseIds, uint firmCode, IDictionary<string, IEnumerable<uint>> cmActIdToFirmCodes, out string updateContext, out string errorText)
        {
            updateContext = errorText = null;
            var cmcmActId = GrabCmActId(cmActIdToFirmCodes, firmCode);
            try
            {
                JsonUpdate getLicense602;
                var result = DoActivation(ticketId, firmCode, context, string.Join(_licenseIdSeperator, licenseIds), cmcmActId, out getLicense602);
                CheckGatewayResult(result, getLicense602 == null ? null : getLicense602.returnmessage);
                // Reached only after CheckGatewayResult accepted the reply; a reply without a
                // result throws here and also ends in false.
                updateContext = getLicense602.result.content;
                return true;
            }
            catch (Exception ex)
            {
                errorText = ex.Message;
                return false;
            }
        }

        static JsonReturnType DoActivation(string ticket, uint firmCode, string context, string licensesIds, string cmActId, out JsonUpdate getLicenses)
        {
            return DoLicenseUpdate(ticket, firmCode, context, licensesIds, cmActId, "", "", "get", out getLicenses);
        }

        /// <summary>
        /// DoActivation and DoDeactivation both send the two serial fields empty and differ only in
        /// lcaction, "get" versus "deactivate".
        /// </summary>
        static JsonReturnType DoLicenseUpdate(string ticket, uint firmCode, string context, string licensesIds, string cmActId, string serial, string oldCmActSerial, string licenseUpdateType, out JsonUpdate update)
        {
            // Values are inserted as they are; only '+' is escaped later in DoHttpRequest.
            string query = string.Format("id={0}&firmcode={1}&context={2}&ticketlicenseids={3}&lcaction={4}&cmserial={5}&oldcmactserial={6}&cmactid={7}", ticket, firmCode, context, licensesIds, licenseUpdateType, serial, oldCmActSerial, cmActId);
            return CreateAndParseRequest<JsonUpdate>(_urlLicenseUpdate, query, out update);
        }

        static JsonReturnType DoDeactivation(string ticket, uint firmCode, string context, string licensesIds, string cmActId, out JsonUpdate getLicenses)
        {
            return DoLicenseUpdate(ticket, firmCode, context, licensesIds, cmActId, "", "", "deactivate", out getLicenses);
        }

        static JsonReturnType ConfirmLicenseUpdate(string context, string ticket, string serial, out JsonStatus confirmation)
        {
            // The gateway result is returned unchecked, and the dongle flows discard it.
            var query = "id=" + ticket + "&cmserial=" + serial + "&context=" + context;
            return CreateAndParseRequest<JsonStatus>(_urlConfirmLicenseUpdate, query, out confirmation);
        }

        /// <summary>
        /// Returns false only when an exception escapes the request; a gateway error reply still
        /// yields true.
        /// </summary>
        public static  bool ConfirmLicenseUpdate(string context, string ticket, string serial)
        {
            try
            {
                JsonStatus confirmation;
                ConfirmLicenseUpdate(context, ticket, serial, out confirmation);
                return true;
            }
            catch { return false; }
        }

        #endregion

        #region low level
        /// <summary>
        /// Posts the form query and classifies the outcome by transport errors and by the
        /// returncode in the body's returnmessage; response keeps the raw body for
        /// CreateAndParseRequest to parse again.
        /// </summary>
        static JsonReturnType DoHttpRequest(string url, string query, out string response,out string message)
        {
            response = "";
            message = "";
            // Form encoding decodes '+' as a space, so plus signs inside values such as contexts
            // are escaped before sending.
            query = query.Replace("+", "%2B");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.Method = "POST";
            request.ContentLength = query.Length;
            request.ContentType = "application/x-www-form-urlencoded";
            // Requests go through the system proxy settings.
            request.Proxy = WebRequest.GetSystemWebProxy();
            request.Timeout = 15 * 60 * 1000; // 15 minutes

            // Send the request:
            try
            {
                // Any failure while sending, including connection errors, is reported as
                // ServerNotFound with the exception text in message.
                using (var sw = new StreamWriter(request.GetRequestStream()))
                {
                    sw.Write(query);
                }
            }
            catch (Exception e) { message = e.Message; return JsonReturnType.ServerNotFound; }

            // Read the response:
            try
            {
                using (var sr = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                {
                    response = sr.ReadToEnd();
                }
                try
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    JsonMessage result = serializer.Deserialize<JsonMessage>(response);
                    // A body without returnmessage, or one that is not JSON, counts as
                    // ServerFormatError; return code 0 is Ok and any other code except the fatal
                    // one is ClientError.
                    if (result.returnmessage == null)
                        return JsonReturnType.ServerFormatError;
                    else if (result.returnmessage.returncode == 0)
                        return JsonReturnType.Ok;
                    else if (result.returnmessage.returncode == 0x18060001) // fatal internal gateway error
                        return JsonReturnType.ServerError;
                    else
                        return JsonReturnType.ClientError;
                }
                catch { return JsonReturnType.ServerFormatError; }

            }
            catch (WebException ex)
            {
                // Only HTTP 503 maps to TemporarilyUnreachable; any other error status, or no
                // response at all, is ServerNotFound, with the error body or a fixed text kept in
                // message.
                if (ex.Response != null)
                {
                    try
                    {
                        if (((HttpWebResponse) ex.Response).StatusCode == HttpStatusCode.ServiceUnavailable)
                        {
                            ex.Response.Close();
                            return JsonReturnType.TemporarilyUnreachable;
                        }
                    }
                    catch { }
                    var result = new StreamReader(ex.Response.GetResponseStream());
                    message = result.ReadToEnd();
                    result.Close();
                    ex.Response.Close();
                }
                else
                    message = "Error: Reading response from server failed!";
                return JsonReturnType.ServerNotFound;
            }
        }
        #endregion

        #region constants

        /// <summary>
        /// Shared signature of DoActivation and DoDeactivation, so the dongle flows can run either
        /// gateway call.
        /// </summary>
        private delegate JsonReturnType Callback(string ticket, uint firmCode, string context, string licensesIds, string cmActId, out JsonUpdate getLicenses);

        private static readonly string _urlConfirmLicenseUpdate = "doConfirmLicenseUpdate2.php"; //if passed, the installation is confirmed, otherwise the license update is reverted.
        private static readonly string _urlGetTicketInformation = "doGetTicketInformation2.php";
        private static readonly string _urlLicenseUpdate = "doLicenseUpdate2.php";
        /// <summary>
        /// License ids are joined with this separator, so ids 3 and 7 are sent as "3;7".
        /// </summary>
        private static readonly string _licenseIdSeperator = ";";

        #endregion
    }
}
