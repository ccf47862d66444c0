using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ImplementationObject;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Bundle of inputs for IIecXchangeExportService.Export. The objects must come from
    /// CreateExportObject and are expected to share this project handle; the stream receives the
    /// written exchange data and stays owned by the caller.
    /// </summary>
    [SuppressMessage("Automation Platform", "AP0017:AvoidImplementationsInInterfaceComponents", Justification = "Helper class for the interface")]
    [ReleasedClass]
    public class ExportServiceConfiguration   
    {
        /// <summary>
        /// gets or sets the project handle
        /// </summary>
        public int ProjectHandle { get; set; }
        /// <summary>
        /// gets or sets the objectes (uses IIecXchangeExportObject which you can get from CreateExportObject())
        /// </summary>
        public IEnumerable<IIecXchangeExportObject> Objects { get; set; }
        /// <summary>
        /// gets or sets the stream the data is written into
        /// </summary>
        public Stream Stream { get; set; }
        /// <summary>
        /// gets or sets the reporter object
        /// </summary>
        public IIecXchangeReporter Reporter { get; set; }
        /// <summary>
        /// gets or sets the settings for the export
        /// </summary>
        public IIecXchangeExportSettings Settings { get; set; }
    }
}
