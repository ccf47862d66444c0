using System;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Plug-in that writes the body of an implementation object into the exchange XML. ExportBody
    /// is meant to be called only after CanExportBody returned true for the same object; a false
    /// result from ExportBody signals a failed export.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeBodyExporter
    {
        /// <summary>
        /// Checks if implementation object can be exported
        /// </summary>
        /// <param name="projectHandle">project handle of the objcet to be exported</param>
        /// <param name="objectGuid">object guid of the objcet to be exported</param>
        /// <param name="implObj">implementation object to be checked</param>
        /// <returns>true if it can be exported</returns>
        bool CanExportBody(int projectHandle, Guid objectGuid, IImplementationObject implObj);
        /// <summary>
        /// Exports an implementation object
        /// </summary>
        /// <param name="elem">xml element to export the body to</param>
        /// <param name="projectHandle">project handle of the objcet to be exported</param>
        /// <param name="objectGuid">object guid of the objcet to be exported</param>
        /// <param name="implObj">implementation object to be exported</param>
        /// <param name="reporter">reporter object</param>
        /// <returns>true if the body was exported ok</returns>
        bool ExportBody(XElement elem, int projectHandle, Guid objectGuid, IImplementationObject implObj, IIecXchangeReporter reporter);
    }
}
