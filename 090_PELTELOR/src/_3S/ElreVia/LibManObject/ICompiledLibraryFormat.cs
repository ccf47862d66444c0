using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{    
    /// <summary>
    /// An interface to save a compiledlibrary in different formats.
    /// </summary>
    [ReleasedInterface]
    public interface ICompiledLibraryFormat : IEquatable<ICompiledLibraryFormat>
    {        
        /// <summary>
        /// Returns a the file extension for the given format.
        /// </summary>
        string FileExtension { get; }

        /// <summary>
        /// Returns the localized name for the given format.
        /// </summary>
        string LocalizedName { get; }
    }
}
