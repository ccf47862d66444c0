/*
 * Client calls to the license server. Each method formats a form query, posts it through
 * Communication.doWebRequest and deserializes the JSON reply into a typed result. The first group
 * returns early on transport and format errors. Otherwise it parses the body and returns
 * doWebRequest's classification, so Ok, ServerError and ClientError all come with the reply object
 * filled in. The auto-update group deserializes into types from another namespace and classifies
 * by that reply's own ReturnMessage. Query values are inserted as given, apart from the '+'
 * handling in doWebRequest.
 */
using System.Web.Script.Serialization;

namespace WibuLcGatewayApi
{
    public static class JsonCall
    {
        #region Gateway-Variant (does not matter from webserver config)

        /// <summary>
        /// These page names are appended directly to urlServer, so for these two calls urlServer
        /// must end with a separator. The other calls post to urlServer unchanged.
        /// </summary>
        private static string UrlGetLicenseInformationFile = "getLicenseInformationFile.php";

        private static string UrlGetLicenseUpdateAgain = "doGetLicenseUpdateAgain.php";

        #endregion

        /// <summary>
        /// Query all data from License Authority server 
        /// </summary>
        /// <param name="ticket">Ticket to query</param>
        /// <param name="urlServer">Server URL</param>
        /// <param name="ticketInformation">Return class to deserialize from JSON</param>
        /// <returns>REST call return value</returns>
        public static JsonReturnType GetTicketInformation(string ticket, string urlServer, out JsonGetTicketInformation ticketInformation)
        {
            string URL = urlServer;
            string query = string.Format("id={0}&lang=en", ticket);

            ticketInformation = null;

            string result, message;
            JsonReturnType errRC = Communication.doWebRequest(URL, query, out result, out message);
            // ServerNotFound, TemporarilyUnreachable and ServerFormatError leave the out value
            // null. Ok, ServerError and ClientError replies are still parsed because they carry
            // the server's ReturnMessage.
            if (errRC == JsonReturnType.ServerNotFound || errRC == JsonReturnType.TemporarilyUnreachable || errRC == JsonReturnType.ServerFormatError)
            {
                return errRC;
            }

            try
            {
                JavaScriptSerializer JSONSerializer = new JavaScriptSerializer();
                ticketInformation = JSONSerializer.Deserialize<JsonGetTicketInformation>(result);
            }
            catch
            {
                // UnknownError covers a body that parsed as a plain JsonMessage in doWebRequest
                // but not as this specific reply type.
                return JsonReturnType.UnknownError;
            }
            return errRC;
        }

        /// <summary>
        /// Requests licenses for the listed ticket licenses against a box context; the query sends
        /// id, firmcode, context and ticketlicenseids.
        /// </summary>
        public static JsonReturnType GetLicenses(string ticket, uint firmCode, string context, string ticketLicenseIds, string urlServer, out JsonGetLicenses getLicenses)
        {
            string URL = urlServer;
            string query = string.Format("id={0}&firmcode={1}&context={2}&ticketlicenseids={3}&lang=en", ticket, firmCode, context, ticketLicenseIds);

            getLicenses = null;

            string result, message;
            JsonReturnType errRC = Communication.doWebRequest(URL, query, out result, out message);
            if (errRC == JsonReturnType.ServerNotFound || errRC == JsonReturnType.TemporarilyUnreachable || errRC == JsonReturnType.ServerFormatError)
            {
                return errRC;
            }

            try
            {
                JavaScriptSerializer JSONSerializer = new JavaScriptSerializer();
                getLicenses = JSONSerializer.Deserialize<JsonGetLicenses>(result);
            }
            catch
            {
                return JsonReturnType.UnknownError;
            }
            return errRC;
        }

        /// <summary>
        /// Same query fields as GetLicenses, posted to the given URL; the reply is read as
        /// JsonReturnLicenses.
        /// </summary>
        public static JsonReturnType ReturnLicenses(string ticket, uint firmCode, string context, string ticketLicenseIds, string urlServer, out JsonReturnLicenses returnLicenses)
        {
            string URL = urlServer;
            string query = string.Format("id={0}&firmcode={1}&context={2}&ticketlicenseids={3}&lang=en", ticket, firmCode, context, ticketLicenseIds);

            returnLicenses = null;

            string result, message;
            JsonReturnType errRC = Communication.doWebRequest(URL, query, out result, out message);
            if (errRC == JsonReturnType.ServerNotFound || errRC == JsonReturnType.TemporarilyUnreachable || errRC == JsonReturnType.ServerFormatError)
            {
                return errRC;
            }

            try
            {
                JavaScriptSerializer JSONSerializer = new JavaScriptSerializer();
                returnLicenses = JSONSerializer.Deserialize<JsonReturnLicenses>(result);
            }
            catch
            {
                return JsonReturnType.UnknownError;
            }
            return errRC;
        }

        /// <summary>
        /// Same query fields again; the reply carries only a Status flag.
        /// </summary>
        public static JsonReturnType ConfirmLicenseUpdate(string ticket, uint firmCode, string context, string ticketLicenseIds, string urlServer, out JsonConfirmLicenseUpdate confirmLicenseUpdate)
        {
            string URL = urlServer;
            string query = string.Format("id={0}&firmcode={1}&context={2}&ticketlicenseids={3}&lang=en", ticket, firmCode, context, ticketLicenseIds);

            confirmLicenseUpdate = null;

            string result, message;
            JsonReturnType errRC = Communication.doWebRequest(URL, query, out result, out message);
            if (errRC == JsonReturnType.ServerNotFound || errRC == JsonReturnType.TemporarilyUnreachable || errRC == JsonReturnType.ServerFormatError)
            {
                return errRC;
            }

            try
            {
                JavaScriptSerializer JSONSerializer = new JavaScriptSerializer();
                confirmLicenseUpdate = JSONSerializer.Deserialize<JsonConfirmLicenseUpdate>(result);
            }
            catch
            {
                return JsonReturnType.UnknownError;
            }
            return errRC;
        }

        /// <summary>
        /// Posts to urlServer plus the information file page. Unlike GetLicenses, it sends no
        /// context field.
        /// </summary>
        public static JsonReturnType GetLicenseInformationFile(string ticket, uint firmCode, string ticketLicenseIds, string urlServer, out JsonGetLicenseInformationFile getLicenseInformationFile)
        {
            string URL = urlServer + UrlGetLicenseInformationFile;
            string query = string.Format("id={0}&firmcode={1}&ticketlicenseids={2}&lang=en", ticket, firmCode, ticketLicenseIds);

            getLicenseInformationFile = null;

            string result, message;
            JsonReturnType errRC = Communication.doWebRequest(URL, query, out result, out message);
            if (errRC == JsonReturnType.ServerNotFound || errRC == JsonReturnType.TemporarilyUnreachable || errRC == JsonReturnType.ServerFormatError)
            {
                return errRC;
            }

            try
            {
                JavaScriptSerializer JSONSerializer = new JavaScriptSerializer();
                getLicenseInformationFile = JSONSerializer.Deserialize<JsonGetLicenseInformationFile>(result);
            }
            catch
            {
                return JsonReturnType.UnknownError;
            }
            return errRC;
        }

        /// <summary>
        /// Identifies the box by serial instead of by context, and posts to urlServer plus the
        /// update-again page.
        /// </summary>
        public static JsonReturnType GetLicenseUpdateAgain(string ticket, string serial, string urlServer, out JsonGetLicenseUpdateAgain getLicenseUpdateAgain)
        {
            string URL = urlServer + UrlGetLicenseUpdateAgain;
            string query = string.Format("id={0}&serial={1}&lang=en", ticket, serial);

            getLicenseUpdateAgain = null;

            string result, message;
            JsonReturnType errRC = Communication.doWebRequest(URL, query, out result, out message);
            if (errRC == JsonReturnType.ServerNotFound || errRC == JsonReturnType.TemporarilyUnreachable || errRC == JsonReturnType.ServerFormatError)
            {
                return errRC;
            }

            try
            {
                JavaScriptSerializer JSONSerializer = new JavaScriptSerializer();
                getLicenseUpdateAgain = JSONSerializer.Deserialize<JsonGetLicenseUpdateAgain>(result);
            }
            catch
            {
                return JsonReturnType.UnknownError;
            }
            return errRC;
        }

        /// <summary>
        /// Classifies by the deserialized reply's own ReturnMessage. Any exception there, including
        /// a null reply or a null ReturnMessage, yields ServerFormatError, and the out value may
        /// stay set.
        /// </summary>
        public static JsonReturnType GetAutoUpdateInformation(string serial, string urlServer, out global::PELTELOR.ElreVia.CodeMeter.JsonGetAutoUpdateInformation getAutoUpdateInformation)
        {
            string URL = urlServer;
            // The fixed fields modus=gateway and requiredversion=2002 are sent by all three calls
            // in this group.
            string query = string.Format("cmserial={0}&lang=en&modus=gateway&requiredversion=2002", serial);

            getAutoUpdateInformation = null;

            string result, message;
            JsonReturnType errRC = Communication.doWebRequest(URL, query, out result, out message);
            if (errRC == JsonReturnType.ServerNotFound || errRC == JsonReturnType.TemporarilyUnreachable || errRC == JsonReturnType.ServerFormatError)
            {
                return errRC;
            }

            try
            {
                JavaScriptSerializer JSONSerializer = new JavaScriptSerializer();
                getAutoUpdateInformation = JSONSerializer.Deserialize<global::PELTELOR.ElreVia.CodeMeter.JsonGetAutoUpdateInformation>(result);

                if (getAutoUpdateInformation.ReturnMessage.ReturnCode == 0)
                {
                    return JsonReturnType.Ok;
                }

                if (getAutoUpdateInformation.ReturnMessage.ReturnCode == 403046401)
                {
                    return JsonReturnType.ServerError;
                }

                return JsonReturnType.ClientError;
            }
            catch
            {
                return JsonReturnType.ServerFormatError;
            }
        }

        /// <summary>
        /// Sends an auto update request with empty id and ticketlicenseids, along with the firm
        /// code, activation id, remote context and box serial. Classification works as in
        /// GetAutoUpdateInformation.
        /// </summary>
        public static JsonReturnType DoLicenseUpdate(string serial, uint firmCode, string cmActId, string remoteContext, string urlServer, out global::PELTELOR.ElreVia.CodeMeter.JsonUpdate getAutoUpdateInformation)
        {
            string URL = urlServer;
            string query = string.Format("lcaction=autoupdate&id=&ticketlicenseids=&firmcode={0}&cmactid={1}&context={2}&cmserial={3}&comment=AutoUpdateElrevia&lang=en&modus=gateway&requiredversion=2002", firmCode, cmActId, remoteContext, serial);

            getAutoUpdateInformation = null;

            string result, message;
            JsonReturnType errRC = Communication.doWebRequest(URL, query, out result, out message);
            if (errRC == JsonReturnType.ServerNotFound || errRC == JsonReturnType.TemporarilyUnreachable || errRC == JsonReturnType.ServerFormatError)
            {
                return errRC;
            }

            try
            {
                JavaScriptSerializer JSONSerializer = new JavaScriptSerializer();
                getAutoUpdateInformation = JSONSerializer.Deserialize<global::PELTELOR.ElreVia.CodeMeter.JsonUpdate>(result);

                if (getAutoUpdateInformation.ReturnMessage.ReturnCode == 0)
                {
                    return JsonReturnType.Ok;
                }

                if (getAutoUpdateInformation.ReturnMessage.ReturnCode == 403046401)
                {
                    return JsonReturnType.ServerError;
                }

                return JsonReturnType.ClientError;
            }
            catch
            {
                return JsonReturnType.ServerFormatError;
            }
        }

        /// <summary>
        /// Confirms an update by sending the box serial and its remote context with an empty id.
        /// Classification matches the other auto-update calls.
        /// </summary>
        internal static JsonReturnType ConfirmLicenseUpdate2(string remoteContext, string serial, string urlServer, out global::PELTELOR.ElreVia.CodeMeter.JsonStatus getJsonStatus)
        {
            string URL = urlServer;
            string query = string.Format("id=&cmserial={0}&context={1}&lang=en&modus=gateway&requiredversion=2002", serial, remoteContext);

            getJsonStatus = null;

            string result, message;
            JsonReturnType errRC = Communication.doWebRequest(URL, query, out result, out message);
            if (errRC == JsonReturnType.ServerNotFound || errRC == JsonReturnType.TemporarilyUnreachable || errRC == JsonReturnType.ServerFormatError)
            {
                return errRC;
            }

            try
            {
                JavaScriptSerializer JSONSerializer = new JavaScriptSerializer();
                getJsonStatus = JSONSerializer.Deserialize<global::PELTELOR.ElreVia.CodeMeter.JsonStatus>(result);

                if (getJsonStatus.ReturnMessage.ReturnCode == 0)
                {
                    return JsonReturnType.Ok;
                }

                if (getJsonStatus.ReturnMessage.ReturnCode == 403046401)
                {
                    return JsonReturnType.ServerError;
                }

                return JsonReturnType.ClientError;
            }
            catch
            {
                return JsonReturnType.ServerFormatError;
            }
        }
    }
}
