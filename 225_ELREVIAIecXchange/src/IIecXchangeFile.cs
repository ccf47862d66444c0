using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Parsed exchange file returned by IIecXchangeImportService.Open. Objects is the list that
    /// Import works through; GetDataElement returns null when no Data element of that name exists.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeFile
    {
        /// <summary>
        /// Gets the file header 
        /// </summary>
        IIecXchangeFileHeader FileHeader { get; }
        /// <summary>
        /// Gets the content header object
        /// </summary>
        IIecXchangeContentHeader ContentHeader { get; }
        /// <summary>
        /// Gets or sets the objects in this file
        /// </summary>
        List<IIecXchangeImportObject> Objects { get; set; }
        /// <summary>
        /// Gets the data elment requestible from the content header (or file header)
        /// </summary>
        /// <param name="stName">Name of the Data element to return</param>
        /// <returns>null if not found otherwise the inner XML</returns>
        string GetDataElement(string stName);
        /// <summary>
        /// Gets the data
        /// </summary>
        IIecXchangeData[] AddData { get; }
    }
}
