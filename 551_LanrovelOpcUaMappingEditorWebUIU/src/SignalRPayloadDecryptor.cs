/*
 * COM-visible wrapper that lets script in the WebView2 page, where it is added as a host object,
 * call DataCryptor.Decrypt on payload strings.
 */
using System.Runtime.InteropServices;
using Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Security;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class SignalRPayloadDecryptor
    {
        public string GetDecryptedPayloadString(string encryptedPayload)
        {
            return DataCryptor.Decrypt(encryptedPayload);
        }
    }
}
