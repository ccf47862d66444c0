namespace PELTELOR.ElreVia.TextList {
    using System;
    using System.Windows.Forms;
    using System.IO;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.ObjectManagerUtilities;

    using PELTELOR.ElreVia.MessageServiceUi;

    /// <summary>
    /// Delegate from AssignmentFunction
    /// </summary>
    /// <param name="rmo">The row from the table</param>
    /// <param name="value">The value from the table</param>
    
    internal delegate void AssignmentDelegate(ITextListObject rmo, object value);

    /// <summary>
    /// Specifies Import/Export Types
    /// </summary>
    public enum ImportExportTypes : uint {
        /// <summary>Import</summary>
        Import = 0,
        /// <summary>Import Replacement File</summary>
        ImportReplacementFile = 1,
        /// <summary>Export All</summary>
        Export = 2,
        /// <summary>Export only Differences to Defaultvalues</summary>
        ExportOnlyDifferences = 3,
    }
}
