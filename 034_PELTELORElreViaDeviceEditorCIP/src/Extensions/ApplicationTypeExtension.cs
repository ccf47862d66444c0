/*
 * Turns an ApplicationType into its localized label from Strings for the exclusive-owner,
 * input-only, listen-only and redundant-owner transport types.
 */
namespace PELTELOR.ElreVia.DeviceEditorCIP.Extensions
{
    public static class ApplicationTypeExtension
    {
        public static string GetDisplayString(this ApplicationType type)
        {
            // Starting from string.Empty means any value not handled by the switch returns an
            // empty label instead of throwing.
            var result = string.Empty;
            switch (type)
            {
                case ApplicationType.EXCLUSIVEOWNER:
                    result = Strings.TransportTypeExclusiveOwner;
                    break;
                case ApplicationType.INPUTONLY:
                    result = Strings.TransportTypeInputOnly;
                    break;
                case ApplicationType.LISTENONLY:
                    result = Strings.TransportTypeListenOnly;
                    break;
                case ApplicationType.REDUNDANTOWNER:
                    result = Strings.TransportTypeRedundantOwner;
                    break;
            }
            return result;
        }
    }
}
