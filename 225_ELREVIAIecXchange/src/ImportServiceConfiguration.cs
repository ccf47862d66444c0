using System;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Bundle of inputs for IIecXchangeImportService.Import. File is expected to be the object
    /// returned by Open, and ParentObjectGuid names the object in the project that receives the
    /// imported objects.
    /// </summary>
    [ReleasedClass]
    public class ImportServiceConfiguration   
    {
        /// <summary>
        /// gets or sets the project handle
        /// </summary>
        public int ProjectHandle { get; set; }
        /// <summary>
        /// gets or sets the target object GUID inside the project
        /// </summary>
        public Guid ParentObjectGuid { get; set; }
        /// <summary>
        /// gets or sets the file opend
        /// </summary>
        public IIecXchangeFile File { get; set; }
        /// <summary>
        /// gets or sets the reporter object
        /// </summary>
        public IIecXchangeReporter Reporter { get; set; }
    }
}
