/*
 * Turns numeric I/O module error codes into text and a display color. GetErrorString finds a
 * resource text for each known code. WriteErrorMessage adds a severity word, chosen by the range
 * the code falls in, and picks a color. The PARAM_ID constants are numeric parameter identifiers
 * that these methods do not use.
 */
using System.Drawing;

namespace Lanrovel.PlcDesigner.Common.IoModules
{
    public class HelperIoModules
    {
        public const int PARAM_ID_SLICE_ERROR = 400200;
        public const int PARAM_ID_SLICE_TYPE_ID = 400100;
        public const int PARAM_ID_SLICE_TYPE = 400101;
        public const int PARAM_ID_CHANNEL_COUNT = 400102;
        public const int PARAM_ID_ONLINE_MONITOR_COMMAND = 400103;
        public const int PARAM_ID_GROUP = 400104;
        public const int PARAM_ID_TASK_GUID = 400105;

        /// <summary>
        /// Both results are returned through ref parameters. Code 0 gives only the OK text in the
        /// OK color, with no prefix and no number.
        /// </summary>
        public static void WriteErrorMessage(int errorNumber, ref string errorText, ref Color errorColor)
        {

            if (errorNumber == 0)
            {
                errorText = ResourceIoModules.ERR_0;
                errorColor = MessageColorOk;
                return;
            }

            string text = GetErrorString(errorNumber);
            string methodName;

            // Ranges: 171 and up is fatal, 86 to 170 is an error, and anything lower, negatives
            // included, is a warning. Example: 98 gives the error word, salmon and "<error word>
            // 98: <ERR_98 text>". 11 gives the warning word in orange.
            if (errorNumber >= 171)
            {
                methodName = ResourceIoModules.ErrorFatal;
                errorColor = ErrorMessageColor;
            }
            else if (errorNumber >= 86)
            {
                methodName = ResourceIoModules.ErrorError;
                errorColor = ErrorMessageColor;
            }
            else
            {
                methodName = ResourceIoModules.ErrorWarning;
                errorColor = Color.Orange;
            }

            // The severity word, the number and the looked-up text are joined as "word number:
            // text".
            errorText = string.Format("{0} {1}: {2}", methodName, errorNumber.ToString(), text);
        }

        /// <summary>
        /// Only the listed codes have their own text, and they are not contiguous; any other value,
        /// for example 50 or -1, gets ERR_UNKNOWN.
        /// </summary>
        public static string GetErrorString(int errorNumber)
        {
            string errorText = "";

            switch (errorNumber)
            {
                case 0:
                    errorText = ResourceIoModules.ERR_0;
                    break;

                case 11:
                    errorText = ResourceIoModules.ERR_11;
                    break;

                case 12:
                    errorText = ResourceIoModules.ERR_12;
                    break;


                case 32:
                    errorText = ResourceIoModules.ERR_32;
                    break;

                case 33:
                    errorText = ResourceIoModules.ERR_33;
                    break;

                case 96:
                    errorText = ResourceIoModules.ERR_96;
                    break;

                case 97:
                    errorText = ResourceIoModules.ERR_97;
                    break;

                case 98:
                    errorText = ResourceIoModules.ERR_98;
                    break;

                case 99:
                    errorText = ResourceIoModules.ERR_99;
                    break;

                case 100:
                    errorText = ResourceIoModules.ERR_100;
                    break;

                case 101:
                    errorText = ResourceIoModules.ERR_101;
                    break;

                case 102:
                    errorText = ResourceIoModules.ERR_102;
                    break;

                case 103:
                    errorText = ResourceIoModules.ERR_103;
                    break;

                case 104:
                    errorText = ResourceIoModules.ERR_104;
                    break;

                case 105:
                    errorText = ResourceIoModules.ERR_105;
                    break;

                case 106:
                    errorText = ResourceIoModules.ERR_106;
                    break;

                case 107:
                    errorText = ResourceIoModules.ERR_107;
                    break;

                case 108:
                    errorText = ResourceIoModules.ERR_108;
                    break;

                case 109:
                    errorText = ResourceIoModules.ERR_109;
                    break;

                case 110:
                    errorText = ResourceIoModules.ERR_110;
                    break;

                case 116:
                    errorText = ResourceIoModules.ERR_116;
                    break;

                case 117:
                    errorText = ResourceIoModules.ERR_117;
                    break;

                case 118:
                    errorText = ResourceIoModules.ERR_118;
                    break;

                case 119:
                    errorText = ResourceIoModules.ERR_119;
                    break;

                case 120:
                    errorText = ResourceIoModules.ERR_120;
                    break;

                case 121:
                    errorText = ResourceIoModules.ERR_121;
                    break;

                case 136:
                    errorText = ResourceIoModules.ERR_136;
                    break;

                case 137:
                    errorText = ResourceIoModules.ERR_137;
                    break;

                case 138:
                    errorText = ResourceIoModules.ERR_138;
                    break;

                case 139:
                    errorText = ResourceIoModules.ERR_139;
                    break;

                case 140:
                    errorText = ResourceIoModules.ERR_140;
                    break;

                case 181:
                    errorText = ResourceIoModules.ERR_181;
                    break;

                case 200:
                    errorText = ResourceIoModules.ERR_200;
                    break;

                case 221:
                    errorText = ResourceIoModules.ERR_221;
                    break;
                case 222:
                    errorText = ResourceIoModules.ERR_222;
                    break;

                default:
                    errorText = ResourceIoModules.ERR_UNKNOWN;
                    break;
            }
            return errorText;
        }

        /// <summary>
        /// These colors are shared read-only values. The warning color is a literal in
        /// WriteErrorMessage, not a field here.
        /// </summary>
        public static readonly Color ErrorMessageColor = Color.Salmon;
        public static readonly Color MessageColorOk = Color.YellowGreen;
    }
}
