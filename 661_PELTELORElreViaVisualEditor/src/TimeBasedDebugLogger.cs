/*
 * Writes timestamped debug lines labelled as coming from the visualization or from the web side,
 * all through Debug.WriteLine.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Provides methods for logging time based informations about the visu and web communication.
    /// Set USE_SEPARATOR to control if separator should be used.
    /// </summary>
    public static class TimeBasedDebugLogger
    {
        private readonly static bool USE_SEPARATOR = true;

        public static void Log(string message)
        {
            var time = Now();
            LogToOutput(message, "visu", time);
        }
        public static void LogFromWebBased(string message)
        {
            // Web messages are expected as prefix--time--text. For example, "a--12345--hi--there"
            // gives time 12345 and text "hithere", since the remaining parts are joined without
            // the separators.
            var parts = message.Split(new[] { "--" }, StringSplitOptions.None);
            long time;
            if (parts.Length >= 3 && long.TryParse(parts[1], out time))
            {
                var log = string.Join("", parts.Skip(2));
                LogToOutput(log, "web", time.ToString());
            }
            else
            {
                // Anything with fewer than three parts or a non-numeric time is written unchanged,
                // without a timestamp.
                Debug.WriteLine("(Web)   : " + message);
            }
        }

        private static void LogToOutput(string message, string sourceType, string time)
        {
            // Any source other than "visu" is labelled as web; the trailing space keeps both
            // labels six characters wide.
            var separateText = sourceType == "visu" ? "(Visu)" : "(Web) ";
            string textToOutput;

            if (USE_SEPARATOR)
            {
                textToOutput = string.Format("{0}; {1} : {2}", 
                    time, separateText, message);
            }
            else
            {
                textToOutput = string.Format("{0} {1} : {2}",
                    time, separateText, message);
            }

            Debug.WriteLine(textToOutput);
        }

        private static string Now()
        {
            // Milliseconds since the Unix epoch, formatted as a plain integer string.
            return DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();
        }

    }
}
