/*
 * Exposes the online insertion controls' texts as static properties. Each property looks its key
 * up in one shared resource manager on every read, in the current UI culture. It returns null when
 * no text under that key is found.
 */
using System.Resources;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    /// <summary>The texts of the online insertion controls, in no part: from Resource.resx, written from their names.</summary>
    internal static class Resource
    {
        /// <summary>
        /// Created once, when the class is first used. The base name must equal the embedded
        /// resource's full name, or lookups throw MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.Gui.DeviceInsertionControls.Online.Resource", typeof(Resource).Assembly);

        public static string OpcUaChannelIconTooltip => ResourceManager.GetString("OpcUaChannelIconTooltip");

        public static string ADSChannelIconTooltip => ResourceManager.GetString("ADSChannelIconTooltip");

        public static string DeviceNotIdentified => ResourceManager.GetString("DeviceNotIdentified");

        public static string NoOPCUAPossible => ResourceManager.GetString("NoOPCUAPossible");

        public static string DeviceNotSupportOPCUA => ResourceManager.GetString("DeviceNotSupportOPCUA");

        public static string NoConnectionToDevice => ResourceManager.GetString("NoConnectionToDevice");

        /// <summary>
        /// The lowercase property name must match the resource key. IdentificationItem.Abort shows
        /// this text as the item's message.
        /// </summary>
        public static string finished => ResourceManager.GetString("finished");
    }
}
