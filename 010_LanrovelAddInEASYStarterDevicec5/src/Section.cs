using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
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

        /// <summary>
        /// An icon to put into a message as one of its arguments: it is shown inline as a picture.
        /// </summary>
        public static object FormatIcon(Icon icon)
        {
            using (var bitmap = icon.ToBitmap())
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                var picture = new StringBuilder();
                picture.Append(@"{\pict\pngblip\picw").Append(bitmap.Width).Append(@"\pich").Append(bitmap.Height)
                    .Append(@"\picwgoal").Append(bitmap.Width * 15).Append(@"\pichgoal").Append(bitmap.Height * 15).Append(' ');
                foreach (var b in stream.ToArray())
                {
                    picture.Append(b.ToString("x2"));
                }

                return new RtfPicture(picture.Append('}').ToString());
            }
        }

        public void AddWarningMessage(string message, params object[] args)
        {
            // Pictures are kept out of the escaping: a marker stands in their place until the end.
            var pictures = new string[args.Length];
            var formatArgs = (object[])args.Clone();
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] is RtfPicture picture)
                {
                    pictures[i] = picture.Rtf;
                    formatArgs[i] = "\x1" + i + "\x1";
                }
            }

            var text = args.Length == 0 ? message : string.Format(message, formatArgs);
            var start = warningMessage.Length;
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
            for (var i = 0; i < pictures.Length; i++)
            {
                if (pictures[i] != null)
                {
                    warningMessage.Replace("\x1" + i + "\x1", pictures[i], start, warningMessage.Length - start);
                }
            }

            warningMessage.Append(@"\par ");
        }

        private sealed class RtfPicture
        {
            public RtfPicture(string rtf)
            {
                Rtf = rtf;
            }

            public string Rtf { get; }

            public override string ToString() => string.Empty;
        }
    }
}
