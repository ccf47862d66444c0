using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Xml;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Plug-in that appends extra properties to an object's exported element; it works on
    /// System.Xml XmlElement, not on XElement.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeObjectPropertyProvider
    {
        /// <summary>
        /// Provides additional Properties 
        /// </summary>
        /// <param name="elem">the XmlElement to which the Properties are to be appended </param>
        /// <param name="obj">the object for wich Properties are provided</param>
        void ExportProperties(XmlElement elem, IObject obj);
    }
}
