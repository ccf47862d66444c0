using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Counterpart of the property provider on import: it reads the property XML and returns one
    /// property for each entry to add; an empty collection adds none.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeObjectPropertyReader
    {
        /// <summary>
        /// Creates Properties from the XML Description
        /// </summary>
        /// <param name="element">the XML element with the model properties </param>
        /// <param name="obj">the corresponding model object</param>
        /// <param name="reporter">the reporter object</param>
        /// <returns>a collection of IObjectProperty - one for each property that shall be added</returns>
        IEnumerable<IObjectProperty> CreateAdditionalProperties(XElement element, IObject obj, IIecXchangeReporter reporter);
    }
}
