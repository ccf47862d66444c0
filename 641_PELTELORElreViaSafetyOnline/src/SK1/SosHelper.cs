/*
 * Holds process-wide settings in static fields that other code assigns and reads: the owner
 * window, the CRC calculator, the PIN utility and the product name, which is the only field with a
 * built-in default. The others start null, and SosSrtsServiceHandler calls CrcCalculator without a
 * null check, so it must be assigned before any telegram is built or checked.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    static public class SosHelper
    {
        #region Attributes

        private static string s_stProductName = "ElreVia Safety";
        
        static private IWin32Window s_frame = null;

        static private ISafetyCrcCalculator s_crcCalculator = null;

        static private ISafetyPinUtil s_pinUtil = null;

        #endregion

        #region Api

        internal static IWin32Window FrameForm
        {
            get { return s_frame; }
            set { s_frame = value; }
        }

        internal static ISafetyCrcCalculator CrcCalculator
        {
            get { return s_crcCalculator; }
            set { s_crcCalculator = value; }
        }

        internal static ISafetyPinUtil PinUtil
        {
            get { return s_pinUtil; }
            set { s_pinUtil = value; }
        }

        internal static string ProductName
        {
            get { return s_stProductName; }
            set { s_stProductName = value; }
        }

        #endregion
    }
}
