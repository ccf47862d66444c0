using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// One Data element of a header: its name, its handleUnknown rule and its raw XML content.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeData
    {
        /// <summary>
        /// Gets the "name" atttribute of the "Data" element
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets the "handleUnknown" atttribute of the "Data" element
        /// </summary>
        HandleUnknown HandleUnknown { get; }
        /// <summary>
        /// Gets the content of the "Data" element
        /// </summary>
        XElement Content { get; }
    }
}
