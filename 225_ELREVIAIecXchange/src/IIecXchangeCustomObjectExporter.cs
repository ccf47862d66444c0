using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Plug-in exporter for custom objects. The returned namespace must end with '/', because it
    /// identifies the created node and is handed back to the matching importer for recognition.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeCustomObjectExporter
    {
        /// <summary>
        /// Gets the XML namespace of the created xml node - must end with '/'
        /// </summary>
        string GetNamespace();
        /// <summary>
        /// Checks the meta object
        /// </summary>
        /// <param name="mo">The meta object to be checked (must be a CustomObject)</param>
        bool CanExportObject(IMetaObject mo);
        /// <summary>
        /// Exports the meta object
        /// </summary>
        /// <param name="element">the parent element to store the object information</param>
        /// <param name="mo">the meta object</param>
        /// <param name="reporter">the generic report</param>
        /// <returns>true if sucsessfull</returns>
        bool ExportObject(XElement element, IMetaObject mo, IIecXchangeReporter reporter);        
    }
}
