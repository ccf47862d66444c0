/*
 * Remembers the last broadcast address used for each application in the project's user-specific
 * option storage. It stores the address under a fixed sub key and then under a sub key named by
 * the application GUID string.
 */
using System;
using PELTELOR.ElreVia.Core.Options;

namespace _3S.ElreVia.GVLObject
{
    static class OptionHelper
    {
        private const string SUB_KEY = "{69FE5AF9-EFFD-4088-A3DD-24149D2AD8B9}";

        private const string LAST_USED_BROADCAST_ADDRESS = "LastUsedBroadcastAddress";


        internal static void SetLastUsedBroadcastAddress(Guid applicationGuid, string stBroadcastAddress)
        {
            // Null or empty addresses are ignored, so this method never clears an address stored
            // earlier.
            if (!string.IsNullOrEmpty(stBroadcastAddress))
            {
                OptionKeyUserProject.CreateSubKey(applicationGuid.ToString())[OptionHelper.LAST_USED_BROADCAST_ADDRESS] = stBroadcastAddress;
            }
        }

        internal static string GetLastUsedBroadcastAddress(Guid applicationGuid)
        {
            IOptionKey iOptionKey = OptionKeyUserProject.OpenSubKey(applicationGuid.ToString());
            // Returns null when the application key is missing or holds no string value under that
            // name.
            if (iOptionKey != null && iOptionKey.HasValue(OptionHelper.LAST_USED_BROADCAST_ADDRESS, typeof(string)))
            {
                return (string)iOptionKey[OptionHelper.LAST_USED_BROADCAST_ADDRESS];
            }
            return null;
        }

        private static IOptionKey OptionKeyUserProject
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectUserSpecific).CreateSubKey("{69FE5AF9-EFFD-4088-A3DD-24149D2AD8B9}");
            }
        }
    }
}
