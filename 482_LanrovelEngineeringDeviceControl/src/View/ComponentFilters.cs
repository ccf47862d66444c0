/*
 * Holds two component name strings, for the OPC UA server component and its PubSub component, in
 * public static fields.
 */
namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View
{
    public class ComponentFilters
    {
        public static string OpcUAFilter = "CmpLanrovelOpcUaServer";
        public static string OpcUAFilterPubSub = "CmpLanrovelOpcPubSub";
    }
}
