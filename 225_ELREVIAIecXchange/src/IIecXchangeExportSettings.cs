using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Export options; fresh default values come from
    /// IIecXchangeExportService.CreateExportSettings.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeExportSettings
    {
        /// <summary>
        /// Gets or Sets the current state of exporting declarations as plain text
        /// </summary>
        bool ExportDeclarationsAsPlainText { get; set; }
        /// <summary>
        /// Gets or sets the current state of exporting the folder structure
        /// </summary>
        bool ExportFolderStructure { get; set; }
    }

}
