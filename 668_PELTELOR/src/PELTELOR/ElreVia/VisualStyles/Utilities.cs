/*
 * Collects stateless helpers for the visualization style feature. One group converts between style
 * entry types and their lowercase names and checks entry names. Another group normalizes and
 * compares file paths, compares file contents, and builds a file name for an image entry. A third
 * group limits long problem lists before they are shown, and a fourth loads images either through
 * the vector conversion service or as bitmaps. The only shared state is the static copy buffer
 * used by CopyStream.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles.Editor;
using PELTELOR.ElreVia.VisualStyles.Resources;

namespace PELTELOR.ElreVia.VisualStyles
{
    public static partial class Utilities
    {
        public static bool IsValidIdentifier(string st)
        {
            IToken token;
            // Asks the language model scanner to match one identifier token. A positive result
            // means an identifier was matched.
            return APEnvironment.LanguageModelMgr.CreateScanner(st, true, true, true, true).Match(TokenType.Identifier, true, out token) > 0;
        }

        public static string NormalizeImageFileName(string stEntryName, string stSrcPath)
        {
            if (stEntryName == null)
                throw new ArgumentNullException("stEntryName");
            if (stSrcPath == null)
                throw new ArgumentNullException("stSrcPath");

            // The ".xxx" suffix gives ChangeExtension a dummy extension to replace, so dots inside
            // the entry name are kept. For example, "logo.v2" with source "a.PNG" gives
            // "logo.v2.PNG"; without the suffix, it would give "logo.PNG".
            return Path.ChangeExtension(stEntryName + ".xxx", Path.GetExtension(stSrcPath));
        }

        public static VisualizationStyleEntryType EvaluateTypeString(string st, out bool bValid)
        {
            bValid = true;
            // Matching is done on trimmed, lowercase text, so " Color " is accepted. The names are
            // the same strings that TypeToString produces.
            switch (st.Trim().ToLowerInvariant())
            {
                case "udint":
                    return VisualizationStyleEntryType.TypeUDint;
                case "dint":
                    return VisualizationStyleEntryType.TypeDint;
                case "string":
                    return VisualizationStyleEntryType.TypeString;
                case "image":
                    return VisualizationStyleEntryType.TypeImage;
                case "font":
                    return VisualizationStyleEntryType.TypeFont;
                case "color":
                    return VisualizationStyleEntryType.TypeColor;
                case "fontcolor":
                    return VisualizationStyleEntryType.TypeFontColor;
                default:
                    // An unknown name returns TypeColor only as a filler value; callers must check
                    // bValid.
                    bValid = false;
                    return VisualizationStyleEntryType.TypeColor;
            }
        }

        public static string TypeToString(VisualizationStyleEntryType type)
        {
            switch (type)
            {
                case VisualizationStyleEntryType.TypeColor:
                    return "color";
                case VisualizationStyleEntryType.TypeDint:
                    return "dint";
                case VisualizationStyleEntryType.TypeFont:
                    return "font";
                case VisualizationStyleEntryType.TypeImage:
                    return "image";
                case VisualizationStyleEntryType.TypeString:
                    return "string";
                case VisualizationStyleEntryType.TypeUDint:
                    return "udint";
                case VisualizationStyleEntryType.TypeFontColor:
                    return "fontcolor";
                default:
                    // Reached only for an enum value that none of the cases above handle.
                    Debug.Assert(false);
                    return "<unexpected type>";
            }
        }

        public static string FontStyleToString(FontStyle style)
        {
            List<string> styleNames = new List<string>();
            if ((style & FontStyle.Bold) == FontStyle.Bold)
                styleNames.Add("Bold");
            if ((style & FontStyle.Italic) == FontStyle.Italic)
                styleNames.Add("Italic");
            if ((style & FontStyle.Strikeout) == FontStyle.Strikeout)
                styleNames.Add("Strikeout");
            if ((style & FontStyle.Underline) == FontStyle.Underline)
                styleNames.Add("Underline");
            // Flags are joined with "," and no spaces, in a fixed order: Bold|Underline gives
            // "Bold,Underline". Regular returns an empty string.
            return string.Join(",", styleNames.ToArray());
        }

        #region internal stuff
        // adds standard .NET cultures to given autocompletion list
        internal static void AddCulturesToAutoCompletion(TextBox tb)
        {
            // AllCultures includes the invariant culture, whose Name is empty, so an empty entry
            // is added as well.
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                tb.AutoCompleteCustomSource.Add(ci.Name);
            }
        }

        internal static void ValidateStyleNameOrThrow(string nameToCheck, VisualizationStyleEntryType type)
        {
            // The checks run in this order: empty name, then the length limit, then the image-only
            // rules. A name of exactly 80 characters is still accepted.
            if (nameToCheck == string.Empty)
                throw new VisualStylesException(Strings.EmptyStyleEntryNameNotAllowed);
            if (nameToCheck.Length > 80)
                throw new VisualStylesException(string.Format(Strings.StyleEntryKeyTooLong, nameToCheck));
            if (type == VisualizationStyleEntryType.TypeImage)
            {
                char cInvalid;
                // Image keys are checked against the file-name character set, which includes both
                // path separators, and a dot is refused separately.
                if (ContainsInvalidPathChar(nameToCheck, out cInvalid))
                    throw new VisualStylesException(string.Format(Strings.CharNotAllowedInImageKey, cInvalid, nameToCheck));
                if (nameToCheck.Contains("."))
                    throw new VisualStylesException(string.Format(Strings.CharNotAllowedInImageKey, '.', nameToCheck));
            }
        }
        
        internal static string UniquifyName(string nameToUniquify, HashSet<string> forbiddenNames)
        {
            if (!forbiddenNames.Contains(nameToUniquify))
            {
                return nameToUniquify;
            }
            // The doubled braces leave a literal {0} in the template, so "a" becomes "a_{0}". With
            // forbidden names {"a", "a_0", "a_1"}, the loop returns "a_2".
            string template = string.Format("{0}_{{0}}", nameToUniquify);
            int counter = 0;
            string newName = string.Format(template, counter);
            while (forbiddenNames.Contains(newName))
            {
                counter++;
                newName = string.Format(template, counter);
            }
            return newName;
        }

        internal static IEnumerable<StyleDataEntry> FilterEntriesByType(IEnumerable<StyleDataEntry> entries, VisualizationStyleEntryType type)
        {
            return FilterEntriesByTypes(entries, new VisualizationStyleEntryType[] { type });
        }

        internal static IEnumerable<StyleDataEntry> FilterEntriesByTypes(IEnumerable<StyleDataEntry> entries, VisualizationStyleEntryType[] types)
        {
            return Fun.Filter((entry) =>
                {
                    // Filters with a linear Array.IndexOf lookup, so an entry is kept when its
                    // type appears anywhere in types. An empty array keeps nothing.
                    return Array.IndexOf(types, entry.Type) >= 0;
                }, entries);
        }

        public static bool ContainsInvalidPathChar(string str)
        {
            char wasted;
            return ContainsInvalidPathChar(str, out wasted);
        }

        public static bool ContainsInvalidPathChar(string str, out char cInvalid)
        {
            if (str == null)
                throw new System.ArgumentNullException("str");
            // The outer loop runs over the invalid characters. The character reported is therefore
            // the first invalid one in GetInvalidFileNameChars order, not the first one in str.
            foreach (char cInvalidChar in Path.GetInvalidFileNameChars())
            {
                foreach (char c in str)
                {
                    if (cInvalidChar == c)
                    {
                        cInvalid = cInvalidChar;
                        return true;
                    }
                }
            }
            // A space is returned as a placeholder when no invalid character is found.
            cInvalid = ' ';
            return false;
        }

		public static string NormalizePath(string stPath, bool bCaseInsensitive)
		{
			bool tmp;
			return NormalizePath(stPath, bCaseInsensitive, out tmp);
		}

        public static void CopyStream(Stream source, Stream dest)
        {
            if (source == null)
                throw new System.ArgumentNullException("source");
            if (dest == null)
                throw new System.ArgumentNullException("dest");

            int read;
            // Reads through the single static buffer shared by every call until Read returns 0,
            // and writes back only the bytes actually read.
            while ((read = source.Read(s_buffer, 0, s_buffer.Length)) > 0)
            {
                dest.Write(s_buffer, 0, read);
            }
        }

        public static void ShowConsistencyMessageBox(string stPrefixText, IEnumerable<string> messages)
        {
            if (stPrefixText == null)
                throw new System.ArgumentNullException("stPrefixText");
            if (messages == null)
                throw new System.ArgumentNullException("messages");

            // first restrain number of lines since GUI cannot display zillion lines
            const int MAX_LINES = 10;
            bool bReachedLimit = false;
            StringBuilder sbLinesMessages = new StringBuilder();
            int iNumLines = 0;
            foreach (string st in messages)
            {
                // The post-increment lets 10 messages through. An 11th message sets the limit
                // flag, so exactly 10 messages show no "<...>" marker, while 12 show 10 bullets
                // plus the marker.
                if (iNumLines++ == MAX_LINES)
                {
                    bReachedLimit = true;
                    break;
                }
                sbLinesMessages.Append("• ");
                sbLinesMessages.Append(st);
                sbLinesMessages.Append(Environment.NewLine);
            }
            // An empty sequence produces no lines, so no message box is shown at all.
            if (sbLinesMessages.Length > 0)
            {
                StringBuilder sbMessage = new StringBuilder();
                sbMessage.Append(stPrefixText);
                sbMessage.Append(Environment.NewLine);
                sbMessage.Append(Environment.NewLine);
                sbMessage.Append(sbLinesMessages.ToString());
                if (bReachedLimit)
                {
                    sbMessage.Append("<...>");
                    sbMessage.Append(Environment.NewLine);
                }
                sbMessage.Append(Environment.NewLine);
                APEnvironment.MessageService.Error(sbMessage.ToString(), "VisualStyles_Consistency_Error");
            }

        }

        /// <summary>
        /// A 4096-byte buffer created once and reused by CopyStream.
        /// </summary>
        private static byte[] s_buffer = new byte[4096];

        public static string NormalizePath(string stPath, bool bCaseInsensitive, out bool bIsValid)
        {
            try
            {
                bIsValid = true;
                // The Uri constructor throws for relative or malformed text and for null. The
                // catch then returns the input unchanged, not lowercased, with bIsValid set to
                // false.
                Uri uri = new Uri(stPath);
                stPath = uri.IsFile ? uri.LocalPath : stPath;
                if (bCaseInsensitive)
                {
                    stPath = stPath.ToLowerInvariant();
                }
                return stPath;
            }
            catch
            {
                bIsValid = false;
                return stPath;
            }
        }

        public static bool IsRelativePathBelow(string parentFolderAbsolute, string childFolderToCheckAbsolute)
        {
            if (parentFolderAbsolute == null)
                throw new ArgumentNullException("parentFolderAbsolute");
            if (childFolderToCheckAbsolute == null)
                throw new ArgumentNullException("childFolderToCheckAbsolute");

            // Compares whole segments split at '\', so "c:\ab" is not below "c:\a". Equal paths
            // count as below. A trailing backslash on the parent adds an empty last segment that
            // must also match.
            string[] parentPathParts = NormalizePath(parentFolderAbsolute, true).Split('\\');
            string[] childPathParts = NormalizePath(childFolderToCheckAbsolute, true).Split('\\');
            if (parentPathParts.Length > childPathParts.Length)
                return false;
            for (int i = 0; i < parentPathParts.Length; ++i)
            {
                // Relative inputs fail Uri parsing and are therefore compared without lowercasing.
                if (parentPathParts[i] != childPathParts[i])
                    return false;
            }
            return true;
        }

        public static bool IsFileContentIdentical(string file1, string file2)
        {
            // uses simple approach of reading both files and comparing them bytewise
            try
            {
                using (AuthFileStream afile1 = AuthFile.OpenRead(file1))
                using (AuthFileStream afile2 = AuthFile.OpenRead(file2))
                {
                    // Different lengths decide the result at once. Otherwise, the loop ends when
                    // ReadByte on the first file returns a negative value, meaning every byte
                    // matched.
                    if (afile1.Length != afile2.Length)
                        return false;

                    int b2;
                    int b1;
                    while ((b1 = afile1.ReadByte()) >= 0)
                    {
                        b2 = afile2.ReadByte();
                        if (b1 != b2)
                            return false;
                    }
                    return true;
                }
            }
            catch
            { // file not found or read error or...
                // Any exception, such as a missing or unreadable file, is reported as "not
                // identical".
                return false;
            }
        }

        public static string LimitNumberOfLines(StringBuilder sbProblems)
        {
            // Uses a default limit of 20 lines.
            return LimitNumberOfLines(sbProblems, 20);
        }

        /// trims input to maximum amount of <paramref name="numLines"/> lines, if input
        /// contained more lines than that return "<...>" as last line
        public static string LimitNumberOfLines(StringBuilder sbProblems, int numLines)
        {
            if (sbProblems == null)
                throw new System.ArgumentNullException("sbProblems");
            if (numLines < 0)
                throw new ArgumentException("numLines");

            // first restrain number of lines since GUI cannot display zillion lines
            string[] lines = sbProblems.ToString().Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            // Splitting on both '\n' and '\r' with RemoveEmptyEntries counts "\r\n" once and
            // ignores blank lines. Text within the limit is returned exactly as given, blank lines
            // included.
            if (lines.Length <= numLines)
                return sbProblems.ToString();

            StringBuilder returnValue = new StringBuilder();
            for (int i = 0; i < numLines; ++i)
            {
                returnValue.AppendLine(lines[i]);
            }
            // With 25 lines and a limit of 20, the result is 20 lines followed by "<...>". With a
            // limit of 0, only "<...>" is returned.
            returnValue.AppendLine("<...>");
            return returnValue.ToString();
        }






        internal static bool IsLikelyVectorImage(string path)
        {
            // Decides by the ".svg" extension alone, ignoring case; file contents are not
            // inspected.
            return path.EndsWith(".svg", StringComparison.OrdinalIgnoreCase);
        }

        internal static Image LoadImageFromFile(string path)
        {
            if (IsLikelyVectorImage(path))
            {
                // SVG files are rendered at their intrinsic size by the environment's conversion
                // service, while all other files are loaded as a GDI+ Bitmap. Either way, the
                // caller receives the Image it must dispose.
                return APEnvironment.VectorbasedImageConversionService.RenderVectorImageIntrinsicSize(path);
            }
            else
            {
                return new Bitmap(path);
            }
        }



        #endregion
    }
}
