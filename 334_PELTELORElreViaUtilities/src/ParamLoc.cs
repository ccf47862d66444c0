using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// The location of a device parameter where an IEC expression is expected, written as the
    /// device path, '#' and the parameter name (e.g. "Drive.Axis1#Speed").
    /// </summary>
    public class ParamLoc
    {
        private static readonly Regex s_form = new Regex(@"^\s*([A-Za-z_]\w*(?:\.[A-Za-z_]\w*)*)#([A-Za-z_]\w*)\s*$");

        private ParamLoc(DPath devicePath, string stParamName)
        {
            DevicePath = devicePath;
            VisibleParamName = stParamName;
        }

        /// <summary>The path of the device that holds the parameter, the root device first.</summary>
        public DPath DevicePath { get; }

        public string VisibleParamName { get; }

        /// <summary>The location the text names, or null where it is no parameter location (e.g. a variable).</summary>
        public static ParamLoc Parse(string stText)
        {
            Match match = s_form.Match(stText ?? string.Empty);
            if (!match.Success)
                return null;
            return new ParamLoc(new DPath(match.Groups[1].Value.Split('.')), match.Groups[2].Value);
        }
    }
}
