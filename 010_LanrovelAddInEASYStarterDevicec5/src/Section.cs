using System.Text;

namespace Lanrovel.Gui.Information
{
    /// <summary>
    /// One warning of the device information page: a plain header and a message kept as RTF, so a
    /// RichTextBox can show it as it is.
    /// </summary>
    public class Section
    {
        private readonly StringBuilder warningMessage = new StringBuilder();

        /// <summary>
        /// Whether the warning picture is shown beside the section; the warning sections clear it.
        /// </summary>
        public bool isPictureVisible = true;

        public string Header { get; private set; } = string.Empty;

        /// <summary>
        /// The added messages as one RTF document, one paragraph each.
        /// </summary>
        public string WarningMessage => @"{\rtf1\ansi " + warningMessage + "}";

        public void SetHeader(string header, params object[] args)
        {
            Header = args.Length == 0 ? header : string.Format(header, args);
        }

        public void AddWarningMessage(string message, params object[] args)
        {
            var text = args.Length == 0 ? message : string.Format(message, args);
            foreach (var c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    warningMessage.Append('\\').Append(c);
                else if (c == '\n')
                    warningMessage.Append(@"\line ");
                else if (c == '\r')
                    continue;
                else if (c > 127)
                    warningMessage.Append(@"\u").Append((int)(short)c).Append('?');
                else
                    warningMessage.Append(c);
            }
            warningMessage.Append(@"\par ");
        }
    }
}
