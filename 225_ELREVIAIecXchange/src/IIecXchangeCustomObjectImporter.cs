using System;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Plug-in importer for custom objects. CanImportObject also yields the factory guid for
    /// creating the object; ImportObject returning an object asks the caller to keep it in its own
    /// list so that sub objects are imported further.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeCustomObjectImporter
    {
        /// <summary>
        /// Checks if element can be imported - if yes returns the object factory guid
        /// </summary>
        /// <param name="element">the element</param>
        /// <param name="elementNamespace">the namespace of the element </param>
        /// <param name="objectFactoryGuid">guid of the custom meta objecot factory</param>
        /// <returns>true if the element can be imported</returns>
        bool CanImportObject(XElement element, string elementNamespace, out Guid objectFactoryGuid);
        /// <summary>
        /// Imports the custom meta object 
        /// </summary>
        /// <param name="element">the element</param>
        /// <param name="reporter">the report</param>
        /// <returns>the imported object if we should also put it in our own list for further import (like sub objects)</returns>
        IObject ImportObject(XElement element, IIecXchangeReporter reporter);        
    }
}
