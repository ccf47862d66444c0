using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Plug-in that turns a body element back into an implementation object for the given owning
    /// object. ImportBody is meant to be called only after CanImportBody accepted the same element
    /// and owner.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeBodyImporter
    {
        /// <summary>
        /// Checks if impl body can be imported
        /// </summary>
        /// <param name="element">xml element with the body information</param>
        /// <param name="owningObject">the owning meta object</param>
        /// <returns>true if body can be imported</returns>
        bool CanImportBody(XElement element, IObject owningObject);
        /// <summary>
        /// Imports the impl body
        /// </summary>
        /// <param name="element">xml element with the body information</param>
        /// <param name="owningObject">the owning meta object</param>
        /// <param name="reporter">the reporter </param>
        /// <returns>imported impl object</returns>
        IImplementationObject ImportBody(XElement element, IObject owningObject, IIecXchangeReporter reporter);
    }
}
