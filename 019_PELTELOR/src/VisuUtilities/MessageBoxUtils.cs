/*
 * Builds message box text: the title, a blank line, up to iMaxExplicitMessages bullet lines, a
 * <...> line when messages are left out, and a closing blank line. Only the first entry is checked
 * to be a string.
 */
using System;
using System.Collections;
using System.Text;

namespace VisuUtilities {
    static class MessageBoxUtils {
        public static string BuildMessageBoxText(ArrayList alMessages, string stTitle, int iMaxExplicitMessages) {
            if (alMessages == null) {
                throw new ArgumentNullException("alMessages");
            }
            if (alMessages.Count == 0 || !(alMessages[0] is string)) {
                throw new ArgumentException("alMessages");
            }
            if (stTitle == null) {
                throw new ArgumentNullException("stTitle");
            }

            var sb = new StringBuilder();

            // The title is appended as literal text, braces included.
            sb.Append(stTitle);
            sb.Append(Environment.NewLine);
            sb.Append(Environment.NewLine);

            // With 5 messages and a maximum of 3, three bullets are written and then <...>; a
            // maximum of zero or less writes only <...>.
            for (int i = 0; i < Math.Min(alMessages.Count, iMaxExplicitMessages); i++) {
                sb.Append("• ");
                sb.Append(alMessages[i]);
                sb.Append(Environment.NewLine);
            }
            if (alMessages.Count > iMaxExplicitMessages) {
                sb.Append("<...>");
                sb.Append(Environment.NewLine);
            }

            sb.Append(Environment.NewLine);

            return sb.ToString();
        }
    }
}
