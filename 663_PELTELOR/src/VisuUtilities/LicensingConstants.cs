/*
 * Defines a single licensing-related integer constant with the value 100.
 */
#region Using Directives

#region Standard namespaces


using System.Windows.Forms;
#endregion

#endregion

namespace VisuUtilities
{
    internal static class LicensingConstants
    {
        public const int SPECIAL_CONTROL_TAGS = 100;
    }
}
