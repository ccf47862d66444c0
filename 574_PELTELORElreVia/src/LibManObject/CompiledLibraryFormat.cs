/*
 * Represents a compiled library format by its file extension, with two shared instances for the
 * known extensions. Two formats are equal only when their extensions match exactly. The display
 * name falls back to the raw extension when it matches neither known one.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class CompiledLibraryFormat : ICompiledLibraryFormat, IEquatable<ICompiledLibraryFormat>, IEquatable<CompiledLibraryFormat>
    {
        public CompiledLibraryFormat(string fileExtension)
        {
            this.FileExtension = fileExtension ?? throw new ArgumentNullException(nameof(fileExtension));
        }

        public static readonly CompiledLibraryFormat CompiledLibrary = new CompiledLibraryFormat("compiled-library");

        public static readonly CompiledLibraryFormat CompiledLibraryV3 = new CompiledLibraryFormat("compiled-library-v3");

        public string FileExtension { get; }

        public string LocalizedName
        {
            get
            {
                // The known extensions are matched ignoring case, so "Compiled-Library" still gets
                // the localized name of CompiledLibrary.
                if (CompiledLibrary.FileExtension.Equals(FileExtension, StringComparison.InvariantCultureIgnoreCase))
                {
                    return Strings.LibraryFormat_CompiledLibrary;
                }
                else if (CompiledLibraryV3.FileExtension.Equals(FileExtension, StringComparison.InvariantCultureIgnoreCase))
                {
                    return Strings.LibraryFormat_CompiledLibraryV3;
                }

                return FileExtension;
            }
        }

        public override string ToString() => FileExtension;
        public override bool Equals(object obj) => Equals(obj as CompiledLibraryFormat);
        /// <summary>
        /// Any other implementation of the interface casts to null here and so never equals this
        /// one.
        /// </summary>
        public bool Equals(ICompiledLibraryFormat other) => Equals(other as CompiledLibraryFormat);
        /// <summary>
        /// Uses ordinal, case-sensitive comparison, unlike LocalizedName, and the hash code below
        /// follows the same rule so equal formats hash alike.
        /// </summary>
        public bool Equals(CompiledLibraryFormat other) => other != null && FileExtension == other.FileExtension;
        public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(FileExtension);
    }
}
