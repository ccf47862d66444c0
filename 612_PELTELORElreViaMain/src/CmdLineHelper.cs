using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Main.Properties;

namespace PELTELOR.ElreVia.Main
{
    internal static class CmdLineHelper
    {
        public const string CMDLINE_OPTION_HANDLE_URL = "handleUrl";
        
        /// <summary>
        /// The '/handleUrl' argument cannot have any options after it. normally all options are parsed via the .NET framework
        /// and the main method would get all that belongs to the /handleUrl argument as the argument value.
        /// with the % character as the URL placeholder the argument has multiple values from .NET stand point.
        /// to workaround this problem or to be able to check this issue this algorithm is needed. A Uri must follow directly
        /// after the '/handleUrl' argument
        /// </summary>
        /// <param name="currentCmdLine">the current used command line</param>
        /// <returns>the error message if the command line missuses the '/handleUrl' argument and null if assume that all is good</returns>
        public static string CheckPositionOfHandleUrl(CommandLine currentCmdLine)
        {
            // Non-null means the option is present; only then is the raw command line checked.
            if (currentCmdLine.GetOptionValue(CMDLINE_OPTION_HANDLE_URL) != null)
            {
                string stCmdLine = Environment.CommandLine;
                // The first textual match is used, case-insensitively, even if it occurs inside
                // another argument or the program path.
                int nHandleUrlPos = stCmdLine.IndexOf(CMDLINE_OPTION_HANDLE_URL, StringComparison.OrdinalIgnoreCase);
                // Subjects, switches and options are each checked by the first place their text
                // appears in the raw command line.
                if (AnyAfterHandleUrl(stCmdLine, nHandleUrlPos, currentCmdLine.Subjects) ||
                    AnyAfterHandleUrl(stCmdLine, nHandleUrlPos, currentCmdLine.Switches) ||
                    AnyAfterHandleUrl(stCmdLine, nHandleUrlPos, currentCmdLine.Options))
                {
                    return Resources.OptionHandleUrlCanOnlyBeTheLastCmdLineArgument;
                }
            }

            return null;
        }

        private static bool AnyAfterHandleUrl(string cmdLine, int handleUrlPos, string[] argNames)
        {
            if (argNames != null && argNames.Length > 0)
            {
                foreach (string stArg in argNames)
                {
                    // Matching is by plain substring, so a name that also occurs inside the URL
                    // itself, after handleUrl, is counted as coming after it.
                    if (cmdLine.IndexOf(stArg, StringComparison.OrdinalIgnoreCase) > handleUrlPos)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
