using System;
using System.Collections;
using System.Text;

namespace VisuUtilities
{
    /// <summary>
    /// Common methods for displaying user information
    /// </summary>
    internal static class MessageBoxUtils
    {
        /// <summary>
        /// Build a string containing multiple error messages with an individual title.
        /// </summary>
        /// <param name="alMessages">The messages to include</param>
        /// <param name="stTitle">The title</param>
        /// <param name="iMaxExplicitMessages">Number of additional messages that should be shown explicitly</param>
        /// <returns>The complete string</returns>
        public static string BuildMessageBoxText(ArrayList alMessages, string stTitle, int iMaxExplicitMessages)
        {
            if (alMessages == null)
            {
                throw new ArgumentNullException("alMessages");
            }
            // Only the first entry must be a string. Later entries are appended through their
            // ToString, and null entries add nothing but the bullet.
            if (alMessages.Count == 0 || (alMessages[0] as string) == null)
            {
                throw new ArgumentException("alMessages");
            }
            if (stTitle == null)
            {
                throw new ArgumentNullException("stTitle");
            }

            StringBuilder sbRet = new StringBuilder();

            // title         
            sbRet.Append(stTitle);
            sbRet.Append(Environment.NewLine);
            sbRet.Append(Environment.NewLine);

            // messages
            for (int idxMessage = 0; idxMessage < Math.Min(alMessages.Count, iMaxExplicitMessages); idxMessage++)
            {
                // At most iMaxExplicitMessages entries are listed. A zero or negative limit lists
                // none.
                sbRet.Append("\x2022 "); // bullet point
                sbRet.Append(alMessages[idxMessage]);
                sbRet.Append(Environment.NewLine);
            }

            // if there are too many messages, indicate this
            if (alMessages.Count > iMaxExplicitMessages)
            {
                // Added only when entries were left out. For example, 7 messages with a limit of 5
                // give 5 bullets followed by this marker.
                sbRet.Append("<...>");
                sbRet.Append(Environment.NewLine);
            }

            sbRet.Append(Environment.NewLine);

            return sbRet.ToString();
        }
    }
}
