using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Helper class to hold the path for a certain ELREVIA object in the structured view.
    /// </summary>
    public class HierarchyPath
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyPath"/> class.
        /// </summary>
        /// <param name="path">The path parts.</param>
        public HierarchyPath(params string[] path)
        {
            // The parts are copied, so later changes to the caller's array do not affect this
            // path.
            Path = new List<string>(path);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyPath"/> class.
        /// </summary>
        /// <param name="path">The collection containing the path elements.</param>
        public HierarchyPath(IEnumerable<string> path)
        {
            Path = path.ToList();
        }

        #endregion

        #region Properties

        public List<string> Path { get; private set; }

        /// <summary>
        /// A path needs at least two parts: a single name is treated as a plain object name.
        /// </summary>
        public bool PathExists
        { get { return Path != null && Path.Count > 1; } }

        #endregion

        #region Members

        /// <summary>
        /// Checks whether the string is a path.
        /// </summary>
        /// <param name="text">The string that should be checked.</param>
        /// <param name="splits">The path parts, if found. Otherwise null.</param>
        /// <returns>True if the string is a path, otherwise false.</returns>
        public static bool IsPathString(string text, out string[] splits)
        {
            // splits stays null whenever the method returns false.
            splits = null;

            // the .'s are basically used as separators as object names cannot contain a point
            if (!text.Contains("."))
            { return false; }

            // A leading or trailing dot is rejected, but "a..b" still passes and produces an empty
            // part.
            if (text.StartsWith(".") || text.EndsWith("."))
            { return false; }

            // take apart the path into its object names
            splits = text.Split('.');
            return true;
        }
        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            if (!(obj is HierarchyPath path))
                return false;

            // Comparison is ordered and case-sensitive, so "A.B" and "B.A" are not equal.
            return Path.SequenceEqual(path.Path);
        }

        public override int GetHashCode()
        {
            if (Path == null)
                return -1;

            int result = 0;

            foreach (string pathSegment in Path)
            {
                // XOR ignores order, so paths with the same parts in a different order get the
                // same hash. Equals still keeps them apart.
                result = result ^ pathSegment.GetHashCode();
            }

            return result;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (Path == null || Path.Count == 0)
            {
                return "Path empty";
            }

            sb.Append("Path: ");
            foreach (string ele in Path)
            {
                sb.Append(ele + ".");
            }

            // Trimming removes the separator added after the last part. For A and B the result is
            // "Path: A.B".
            return sb.ToString().Trim(new[] { '.' });
        }

        #endregion
    }
}
