/*
 * Web API message handler that, for URIs containing "/api/" in any letter case, decrypts the
 * incoming request body with DataCryptor and encrypts the outgoing response body, both as UTF-8
 * JSON strings. Other requests pass through unchanged.
 */
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Security
{
    public class EncryptHttpClientHandler : DelegatingHandler
    {
        public EncryptHttpClientHandler()
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!request.RequestUri.AbsoluteUri.ToLowerInvariant().Contains("/api/"))
            {
                return await base.SendAsync(request, cancellationToken);
            }

            // The body is expected in DataCryptor's format; controllers below receive the
            // decrypted text.
            if (request.Content != null)
            {
                var contentTemp = new StringContent(DataCryptor.Decrypt(await request.Content.ReadAsStringAsync()), Encoding.UTF8, "application/json");

                request.Content = contentTemp;
            }

            var response = await base.SendAsync(request, cancellationToken);

            // Whatever content the controller returns is re-wrapped as an encrypted string.
            if (response.Content != null)
            {
                var contentTemp = new StringContent(DataCryptor.Encrypt(await response.Content.ReadAsStringAsync()), Encoding.UTF8, "application/json");

                response.Content = contentTemp;
            }
            
            return response;
        }
    }
}
