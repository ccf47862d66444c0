using System.Collections.Generic;

namespace ELREVIA.PLCopenXMLCommon
{
  /// <summary>
  /// Maximum low level abstraction of a graphical language containing graphical elements layouted on a drawing surface
  /// </summary>
  public interface IGraphicalLanguage
  {

    /// <summary>
    /// Get a WorksheetElement by its localId.
    /// </summary>
    /// <param name="localId">The local id of the WorksheetElement.</param>
    /// <returns>The WorksheetElement or null if it does not exist.</returns>
    GraphicalObjectBase this[ulong localId] { get; }

    /// <summary>
    /// Returns the graphical objects in the language in an ascending order. IL rungs are considered too.
    /// </summary>
    /// <returns>Graphical objects found</returns>
    IEnumerable<GraphicalObjectBase> GetAllObjects();
  }
}
