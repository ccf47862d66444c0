using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Node of the export selection tree wrapping a project object, with project handle and object
    /// guid identifying it. Only objects with MarkedForExport set are written; HasBeenExported
    /// records what was already written, and Icon may be null.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeExportObject
    {
        /// <summary>
        /// Gets or sets the parent export object
        /// </summary>
        IIecXchangeExportObject Parent { get; set; }
        /// <summary>
        /// Gets or sets the children export objects (converted)
        /// </summary>
        IIecXchangeExportObject[] Children { get; set; }
        /// <summary>
        /// Gets the owner hirarchy recursifly
        /// </summary>
        IEnumerable<IIecXchangeExportObject> Descendents { get; }
        /// <summary>
        /// Gets the object type which determines if it should be also exported or not
        /// </summary>
        IecXchangeObjectType Type { get; }
        /// <summary>
        /// Gets the name of the object
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets the project handles to identify the meta object
        /// </summary>
        int ProjectHandle { get; }
        /// <summary>
        /// Gets the object guid to identfy the meta object
        /// </summary>
        Guid ObjectGuid { get; }
        /// <summary>
        /// Gets or Sets the "mark" of the object, if marked the object will be exported
        /// </summary>
        bool MarkedForExport { get; set; }
        /// <summary>
        /// Gets or Sets the "mark" to report that the object has already be exported. Useful for user level import process
        /// </summary>
        bool HasBeenExported { get; set; }
        /// <summary>
        /// Gets the icon if available
        /// </summary>
        Icon Icon { get; }
    }
}
