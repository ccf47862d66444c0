using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Files
{
    /// <summary>
    /// File path extensions.
    /// </summary>
    public static class FileExtensions
    {
        /// <summary>
        /// Strips leading and trailing slashes, backslashes and whitespace and captures the inner
        /// name. The name may not contain a colon and must end in a character that is neither
        /// whitespace nor a separator. For example, " /abc/ " gives "abc", while "", "  " and "c:"
        /// do not match.
        /// </summary>
        static readonly Regex DirectoryOrFileNameRegex = new Regex(@"^[\\/\s]*([^\\/:]*[^\\/\s:])[\\/\s]*$");
        /// <summary>
        /// The path counts as rooted if it starts with a separator or with a colon-ended prefix
        /// such as "C:", and contains no further colon. For example, "/a/b" and "C:a" match, while
        /// "a/b" does not.
        /// </summary>
        static readonly Regex IsRootedPathRegex = new Regex(@"^([\\/]|([^\\/]+[:]))[^:]*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// The string which represents a relative directory up notation '..'.
        /// </summary>
        public const string MoveUpOneDir = "..";

        /// <summary>
        /// Test, whether the given part is a directory name or results in the file-name of a file.
        /// </summary>
        /// <param name="input">The input test content.</param>
        /// <param name="directoryName">The directory name if the test is positive.</param>
        /// <returns>A positive result if the content is a directory name.</returns>
        public static bool IsDirectoryPartName(this string input, out string directoryName)
        {
            var m = DirectoryOrFileNameRegex.Match(input);
            if (m.Success)
            {
                directoryName = m.Groups[1].Value;
                return true;
            }
            directoryName = "";
            return false;
        }

        /// <summary>
        /// Simple valitity check, whether the path is rooted or not.
        /// </summary>
        /// <param name="path">The device path to test.</param>
        /// <returns>Flag, whether the file path is rooted or not.</returns>
        public static bool IsRootedDevicePath(this string path)
        {
            return IsRootedPathRegex.IsMatch(path);
        }

        /// <summary>
        /// Splits any <see cref="Path"/> into its folder-segments.
        /// </summary>
        /// <param name="path">The path to split.</param>
        /// <returns>An enumeration of the path segments.</returns>
        public static IEnumerable<string> SplitPathIntoFolders(this string path)
        {
            // A null path is treated as empty. Separator and whitespace-only segments fail the
            // name check and are dropped, so "/a//b/" yields "a" and "b".
            foreach (var part in (path ?? "").Split('\\', '/'))
            {
                if (IsDirectoryPartName(part, out var p))
                {
                    yield return p;
                }
            }
        }
    }
}
