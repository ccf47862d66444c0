namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  /// <summary>
  /// What the import/export dialog of the error list does with the chosen files.
  /// </summary>
  internal static class ImportExportCommon
  {
    /// <summary>
    /// The values are stored as the last choice in the options (LastTextListImportExportType).
    /// </summary>
    internal enum ImportExportTypes : uint
    {
      Import = 0,
      ImportReplacementFile = 1,
      Export = 2,
      ExportOnlyDifferences = 3,
    }
  }
}
