using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Entry point for export. Callers build export objects and settings through this service, fill
    /// an ExportServiceConfiguration and pass it to Export.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeExportService
    {
        /// <summary>
        /// Creates a wrapper for the export object
        /// </summary>
        /// <param name="psNode">IPSNode to wrap</param>
        /// <returns>Wrapped object</returns>
        IIecXchangeExportObject CreateExportObject(IPSNode psNode);
        /// <summary>
        /// Creates the export settings object with default values
        /// </summary>
        /// <returns>the created export settings</returns>
        IIecXchangeExportSettings CreateExportSettings();
        /// <summary>
        /// export all
        /// </summary>
        /// <param name="config">the export configuration (project handle, objects, stream, reporter and settings)</param>
        void Export(ExportServiceConfiguration config);
    }
}
