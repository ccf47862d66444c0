/*
 * SignalR hub pipeline module that, before each outgoing hub invocation, replaces every argument
 * with the DataCryptor encryption of its JSON serialization, so clients receive only encrypted
 * strings.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Security;
using Microsoft.AspNet.SignalR.Hubs;
using Newtonsoft.Json;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd
{
    public class SignalRResponseInterceptorModule : HubPipelineModule
    {
        protected override bool OnBeforeOutgoing(IHubOutgoingInvokerContext context)
        {
            if (context?.Invocation?.Args != null)
            {
                for (int index = 0; index < context.Invocation.Args.Length; index++)
                {
                    string jsonString = JsonConvert.SerializeObject(context.Invocation.Args[index]);
                    // A null argument serializes to "null" and is encrypted too.
                    context.Invocation.Args[index] = DataCryptor.Encrypt(jsonString);
                }
            }

            return base.OnBeforeOutgoing(context);
        }
    }
}
