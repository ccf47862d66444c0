/*
 * Turns a raw dictionary into a typed settings object by trying each known type in a fixed order
 * and keeping the first whose fill succeeds.
 */
using Lanrovel.Communication.Ld2.Shared.Contracts;


namespace Lanrovel.Communication.Ld2.Shared
{
    public class SettingsFactory : ISettingsFactory
    {
        /// <summary>
        /// Order matters: the scan result needs all five of its keys, the NRT configuration only
        /// its timeout key, and UnknownBag accepts any dictionary, so it takes what the others
        /// refuse.
        /// </summary>
        public bool TryCreate( IReadOnlyDictionary<string, object> rawData, out ISettings instance)
        {
            if(TryCreate<EthernetScanResult>(rawData,out var scanResult))
            {
                instance = scanResult;
                return true;
            }else if(TryCreate<EthernetNrtConfiguration>(rawData, out var nrtConfig))
            {
                instance = nrtConfig;
                return true;
            }else if(TryCreate<SetIpDeviceConfiguration>(rawData, out var ipConfig))
            {
                instance = ipConfig;
                return true;
            }else if(TryCreate<UnknownBag>(rawData, out var unknownBag))
            {
                instance = unknownBag;
                return true;
            }
            instance = null;
            return false;
        }

        public bool TryCreate<T>(IReadOnlyDictionary<string, object> rawData, out T instance) 
            where T : ISettings, new()
        {
            // A fresh instance is made for each attempt, so a partly filled object from a failed
            // try is dropped.
            T value = new();
            if(value.TryFillFromDictionary(rawData))
            {
                instance = value;
                return true;
            }
            instance = default(T);
            return false;
        }
    }
}
