using System;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Read-only view of the content header of an opened exchange file. String members mirror
    /// header fields; the date members stay null when the file carries no value, so callers must
    /// check HasValue.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeContentHeader
    {
        /// <summary>
        /// Gets the name of the content
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets the version of the content
        /// </summary>
        string Version { get; }
        /// <summary>
        /// Gets the modification date time (null if not available)
        /// </summary>
        DateTime? ModificationDateTime { get; }
        /// <summary>
        /// Gets the creation date time (null if not available)
        /// </summary>
        DateTime? CreationDateTime { get; }
        /// <summary>
        /// Gets the organization
        /// </summary>
        string Organization { get; }
        /// <summary>
        /// Gets the author
        /// </summary>
        string Author { get; }
        /// <summary>
        /// Gets the language
        /// </summary>
        string Language { get; }
        /// <summary>
        /// Gets the added data for the content
        /// </summary>
        IIecXchangeData[] AddData { get; }
    }
}
