using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// Formats a parameter set is exported to; the Description names the export formatter
    /// (a member without one is looked up by its own name).
    /// </summary>
    public enum ExportFormat
    {
        XLS,

        [Description("Privalix")]
        XML,

        /// <summary>The legacy CSV layout.</summary>
        [Description("ESCSVFormat")]
        DataStorageXmlArray,

        [Description("CsvFormat")]
        JenkinsHashArray
    }
}
