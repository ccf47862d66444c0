using PELTELOR.ElreVia.Core.Components;
using System.IO;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Entry point for import: Open parses the stream into a file object, then Import writes the
    /// marked objects below the target parent.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeImportService
    {
        /// <summary>
        /// Opens the file
        /// </summary>
        /// <param name="stream">the stream to read</param>
        /// <param name="reporter">the reporter (if null no report is generated)</param>
        /// <returns>the file object</returns>
        IIecXchangeFile Open(Stream stream, IIecXchangeReporter reporter);
        /// <summary>
        /// Import objects
        /// </summary>
        /// <param name="config">the import configuration (target project handle, target parent object guid, the file created with Open() and the reporter)</param>
        void Import(ImportServiceConfiguration config);
    }
}
