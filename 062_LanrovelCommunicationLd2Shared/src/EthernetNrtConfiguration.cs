/*
 * Converts one integer timeout setting to and from a string-keyed dictionary, so the factory can
 * recognise it by that single key.
 */
using Lanrovel.Communication.Ld2.Shared.Contracts;

namespace Lanrovel.Communication.Ld2.Shared
{
    public class EthernetNrtConfiguration : IEthernetNrtConfiguration
    {
        private const string ConfigurationTimeoutKey = "EsdcpConfigureTimeout";
        public int EsdcpConfigureTimeout { get; set; }
        public IReadOnlyDictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                { ConfigurationTimeoutKey, EsdcpConfigureTimeout },
            };
        }

        public bool TryFillFromDictionary(IReadOnlyDictionary<string, object> dic)
        {
            if (!dic.ContainsKey(ConfigurationTimeoutKey))
            {
                return false;
            }
            // Only a boxed int is accepted; a long or a string such as "5000" under the key makes
            // the fill fail and leaves the current value unchanged.
            if (dic[ConfigurationTimeoutKey] is int int32Value)
            {
                EsdcpConfigureTimeout = int32Value;
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
