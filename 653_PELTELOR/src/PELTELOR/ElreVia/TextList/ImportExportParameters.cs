using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Import/Export parameters container
    /// </summary>
    public class ImportExportParameters
    {
        /// <summary>
        /// Import/Export parameters constructor
        /// </summary>
        /// <param name="stImportFileName">import file path</param>
        /// <param name="stExportFileName">export file path</param>
        /// <param name="type">import/export type</param>
        /// <param name="bQualifiedPath">flag indicating if the path should be adapted with a qualified path of not</param>
        /// <param name="mosTextLists">TextList objects</param>
        /// <param name="bAllowOverwrite">Allow overwrite the existing data</param>
        public ImportExportParameters(string stImportFileName, string stExportFileName, ImportExportTypes type, bool bQualifiedPath, IEnumerable<IMetaObjectStub> mosTextLists, bool bAllowOverwrite = false)
        {
            // Only stores the values; nothing is checked here, so null file names or a null list
            // reach the helpers unchanged.
            ImportFileName = stImportFileName;
            ExportFileName = stExportFileName;
            // Selects the branch taken in ImportExportFromFile; a type without a case there does
            // nothing.
            ImportExportType = type;
            QualifiedPath = bQualifiedPath;
            // May be null; Export then collects every text list of the primary project instead of
            // a selection.
            MosTextLists = mosTextLists;
            // Only Export reads this flag; ExportOnlyDifferences always opens its output without
            // overwrite, so an existing file gets a numbered name.
            AllowOverwrite = bAllowOverwrite;
        }

        /// <summary>
        /// Import file name
        /// </summary>
        public string ImportFileName { get; set; }

        /// <summary>
        /// Export filename
        /// </summary>
        public string ExportFileName { get; set; }

        /// <summary>
        /// Import/expoort type
        /// </summary>
        public ImportExportTypes ImportExportType { get; set; }

        /// <summary>
        /// Flag indicating if the path should be adapted with a qualified path of not
        /// </summary>
        public bool QualifiedPath { get; set; }

        /// <summary>
        /// TextList objects
        /// </summary>
        public IEnumerable<IMetaObjectStub> MosTextLists { get; set; }

        /// <summary>
        /// Allow overwrite the existing data
        /// </summary>
        public bool AllowOverwrite { get; set; }
    }
}
