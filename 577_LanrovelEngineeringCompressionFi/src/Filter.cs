/*
 * Decides whether a path matches a name filter. Filter holds a scope and rejects items that the
 * scope excludes. NameFilter then tests the item's last name segment against pipe-separated
 * wildcard masks, each turned into an anchored regular expression.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Lanrovel.Engineering.Compression.FileSystem
{
    public abstract class Filter
    {
        public FilterScope Scope { get; }
        protected Filter(FilterScope scope) => Scope = scope;
        public abstract bool IsItemMatching(string path, bool isDirectory, bool isRecursiveCall = false);
        /// <summary>
        /// Rejects directories under File scope, non-directories under Folder scope, and
        /// non-recursive calls under Recurse scope; every other combination is allowed, including
        /// any other scope value.
        /// </summary>
        protected bool ScopeAllows(bool isDirectory, bool isRecursiveCall) =>
            Scope == FilterScope.File && isDirectory == true
            || Scope == FilterScope.Folder && isDirectory != true
            || Scope == FilterScope.Recurse && isRecursiveCall != true
                ? false : true;
    }

    public class NameFilter : Filter
    {
        private readonly string[] _masks;
        private readonly bool _caseSensitive;

        public NameFilter(string mask, FilterScope scope, bool caseSensitive = false) : base(scope)
        {
            if (string.IsNullOrWhiteSpace(mask))
                throw new ArgumentException("Mask cannot be empty", nameof(mask));

            _caseSensitive = caseSensitive;
            // For example "*.txt|*.log" yields two masks, and an item matches when any one of them
            // matches.
            _masks = mask.Split('|'); // pipe separated values for filters
        }
        public override bool IsItemMatching(string path, bool isDirectory, bool isRecursiveCall = false)
        {
            if (!ScopeAllows(isDirectory, isRecursiveCall))
                return false;

            var name = isDirectory
                ? new DirectoryInfo(path).Name // to remove the trailing / characters :-/
                : Path.GetFileName(path);

            foreach (var mask in _masks)
            {
                if (WildcardMatch(name, mask, _caseSensitive))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Simple wildcard match (supports * and ?).
        /// </summary>
        private static bool WildcardMatch(string input, string pattern, bool caseSensitive)
        {
            // Case-insensitive matching is the default unless caseSensitive was set in the
            // constructor.
            var options = caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;

            // Escape regex except for * and ?
            var regexPattern = "^" +
                Regex.Escape(pattern)
                     .Replace(@"\*", ".*")
                     .Replace(@"\?", ".") + "$";

            // Escaping first keeps characters such as "." literal, and the ^ and $ anchors force a
            // whole-name match, so "a?.txt" becomes ^a.\.txt$, which matches "ab.txt" but not
            // "abtxt".
            return Regex.IsMatch(input, regexPattern, options);
        }
    }
}
