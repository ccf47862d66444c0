/*
 * Finds the IBackEndQueries instance a request belongs to: the GUID text in the header named by
 * WebHost.BackendQueryId is parsed and looked up in WebUIFactory. Each failure path, whether a
 * missing header, bad GUID text or an unknown GUID, ends in null rather than an exception.
 */
using System;
using System.Linq;
using System.Net.Http;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd
{
    static class Helper
    {
        /// <summary>
        /// Only the first value of the header is used; a request without headers or without that
        /// header gets null.
        /// </summary>
        internal static IBackEndQueries GetBackEndQueriesInstance(HttpRequestMessage request)
        {
            try
            {
                System.Net.Http.Headers.HttpRequestHeaders headers = request.Headers;
                if (headers != null && headers.Contains(WebHost.BackendQueryId))
                {
                    string guidString = headers.GetValues(WebHost.BackendQueryId).FirstOrDefault();
                    return GetBackEndQueriesInstance(guidString);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        internal static IBackEndQueries GetBackEndQueriesInstance(string guidString)
        {
            try
            {
                return WebUIFactory.Retrieve<IBackEndQueries>(Guid.Parse(guidString));
            }
            catch (Exception)
            {

            }

            return null;
        }
    }
}
