/*
 * Writes a user's name and password into two string items derived from the first two segments of
 * an access path, adding them to an OPC channel, writing both and removing them again; short paths
 * and non-OPC channels return without effect.
 */
using Lanrovel.Engineering.Communication.Contracts.Model;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Adapters.Communication.Opc
{
    public class AdsEthercatAuthentification
    {
        private const string ItemIdUser = "User";
        private const string ItemIdPassword = "Password";

        public static void Authenticate(IChannel channel, string accessPath, UserIdentity userIdentity)
        {
            var pathEntries = accessPath.Split('/');
            if (pathEntries.Length < 2)
            {
                return;
            }

            if (!(channel is OpcChannel opcChannel))
            {
                return;
            }

            // Example: "a/b/c" keeps "a/b", giving the item IDs "a/b/User" and "a/b/Password".
            var path = string.Join("/", pathEntries, 0, 2);
            var itemIdUser = $"{path}/{ItemIdUser}";
            var itemIdPassword = $"{path}/{ItemIdPassword}";

            var definitions = new List<OpcItemDefinition>(2)
            {
                new OpcItemDefinition(opcChannel.GetClientHandle(), itemIdUser, ItemDataType.String, false),
                new OpcItemDefinition(opcChannel.GetClientHandle(), itemIdPassword, ItemDataType.String, false),
            };

            var addItemResults = opcChannel.AddItems(definitions);
            // Result 0 is taken as the user item and result 1 as the password item, matching
            // definition order; a null identity writes null to both.
            var items = new Dictionary<OpcItem, object>
            {
                { (OpcItem)addItemResults[0].ResultObject, userIdentity?.Username },
                { (OpcItem)addItemResults[1].ResultObject, userIdentity?.Password },
            };
            opcChannel.WriteItems(items);
            opcChannel.RemoveItems(items.Keys);
        }
    }
}
