/*
 * Describes a cache subfolder as a Type/Id pair taken from its two folder names, plus its full
 * path. Equality and hashing use only Type and Id. As a result, entries built from fixed values
 * match entries read from disk in LINQ set operations such as Intersect.
 */
namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    #endregion

    public class DirectoryEntry : IEquatable<DirectoryEntry>
    {
        #region Constructors and Destructors

        /// <summary>
        /// path defaults to empty for entries that serve only as match keys.
        /// </summary>
        public DirectoryEntry(string type, string id, string path = "")
        {
            this.Type = type;
            this.Id = id;
            this.FullPath = path;
        }

        #endregion

        #region Public Properties

        public string FullPath { get; }

        public string Id{ get; }

        public string Type{ get; }

        #endregion

        // Properties
        public string FileRow => this.Type + ", \"" + this.Id + "\"";

        #region Public Methods and Operators

        /// <summary>
        /// Reads exactly two levels. For Devices\110\0000 0002 the Type is 110, the Id is 0000
        /// 0002, and FullPath is the second-level folder. A first-level folder without subfolders
        /// yields nothing.
        /// </summary>
        public static IEnumerable<DirectoryEntry> FromRootDirectory(string path)
        {
            return Directory.GetDirectories(path)
                .SelectMany(p => Directory.GetDirectories(p)
                    .Select(x => new DirectoryEntry(Path.GetFileName(p), Path.GetFileName(x), x)));
        }

        public bool Equals(DirectoryEntry other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // FullPath is not compared, so the same Type and Id found under different roots count
            // as equal.
            return this.Id == other.Id && this.Type == other.Type;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact runtime type, so a derived instance never equals a base one.
            return obj.GetType() == this.GetType() && this.Equals((DirectoryEntry)obj);
        }

        public override int GetHashCode()
        {
            // Combines the same two fields that Equals compares, so equal entries share a hash.
            // Null fields hash as 0.
            return ((this.Id != null ? this.Id.GetHashCode() : 0) * 397)
                   ^ (this.Type != null ? this.Type.GetHashCode() : 0);
        }

        public override string ToString()
        {
            return string.Format(TextData.DirectoryEntryToString, this.Type, this.Id, this.FullPath);
        }

        #endregion
    }
}
