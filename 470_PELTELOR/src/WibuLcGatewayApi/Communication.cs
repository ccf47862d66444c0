/*
 * Sends form-encoded POST requests to the license server and turns the outcome into a
 * JsonReturnType. The raw body and any error text come back through out parameters. All JsonCall
 * methods go through doWebRequest.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Web.Script.Serialization;
using System.Web;

namespace WibuLcGatewayApi
{
    class Communication
    {
        /// <summary>
        /// Outcome mapping: a failed request write or an unhandled web error gives ServerNotFound,
        /// and HTTP 503 gives TemporarilyUnreachable. HTTP 417 with Expect100Continue on retries
        /// once with it off. A body that does not parse, or lacks ReturnMessage, gives
        /// ServerFormatError. Return code 0 gives Ok, 403046401 gives ServerError, and any other
        /// code gives ClientError.
        /// </summary>
        internal static JsonReturnType doWebRequest(String Url, String Query, out string Response, out string Message, bool expect100Continue = true)
        {
            Response = "";
            Message = "";

            // Only '+' is escaped, to %2B, so a literal plus is not read as a space. Other
            // characters are sent as given.
            Query = Query.Replace("+", "%2B");

            // ASCII encoding turns any non-ASCII character into '?'.
            byte[] bytes = Encoding.ASCII.GetBytes(Query);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentLength = bytes.Length;
            request.ContentType = "application/x-www-form-urlencoded";
            request.ServicePoint.Expect100Continue = expect100Continue;
            try
            {
                request.GetRequestStream().Write(bytes, 0, bytes.Length);
                request.GetRequestStream().Close();
            }
            catch (Exception ex)
            {
                Message = ex.Message;
                return JsonReturnType.ServerNotFound;
            }

            try
            {
                StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream());
                Response = sr.ReadToEnd();
                sr.Close();
                request.GetResponse().Close();

                try
                {
                    JavaScriptSerializer JSONSerializer = new JavaScriptSerializer();
                    JsonMessage jsonMessage = JSONSerializer.Deserialize<JsonMessage>(Response);
                    if (jsonMessage.ReturnMessage == null)
                    {
                        return JsonReturnType.ServerFormatError;
                    }

                    if (jsonMessage.ReturnMessage.ReturnCode == 0)
                    {
                        return JsonReturnType.Ok;
                    }
                    if (jsonMessage.ReturnMessage.ReturnCode == 403046401)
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
            catch (WebException WE)
            {
                if (WE.Response != null)
                {
                    try
                    {
                        HttpWebResponse ww = (HttpWebResponse)WE.Response;
                        if (ww.StatusCode == HttpStatusCode.ServiceUnavailable)
                        {
                            ww.Close();
                            return JsonReturnType.TemporarilyUnreachable;
                        }
                        if (ww.StatusCode == HttpStatusCode.ExpectationFailed && expect100Continue == true)
                        {
                            // Try without Expect100Continue
                            ww.Close();
                            // The retry passes false, so at most one retry happens, and its result
                            // is returned unchanged.
                            return doWebRequest(Url, Query, out Response, out Message, false);
                        }
                    }
                    catch
                    {
                    }

                    // Any other error status puts the response body into Message and still reports
                    // ServerNotFound.
                    StreamReader sr = new StreamReader(WE.Response.GetResponseStream());

                    Message = sr.ReadToEnd();
                    sr.Close();
                    WE.Response.Close();
                }
                else
                {
                    Message = "Error: Reading response from Server failed!";
                }

                return JsonReturnType.ServerNotFound;
            }
        }
    }
}
