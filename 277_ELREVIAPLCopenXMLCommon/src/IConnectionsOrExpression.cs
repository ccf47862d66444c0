using System.Collections.Generic;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
  /// <summary>
  /// Maximum low level abstraction of common object model classes which are the result of an expression or have a "listful" 
  /// of connections as their source item
  /// </summary>
  public interface IConnectionsOrExpression
  {
    /// <summary>
    /// Returns all Connections (if any) connecting the element to the object graph
    /// </summary>
    /// <returns>List with all Connections layouted as a graph</returns>
    IList<Connection> GetInputConnections();

    /// <summary>
    /// Writes out the specified object's text representation
    /// </summary>
    /// <param name="writer">The XmlWriter the object shall be exported to</param>
    void Dump(XmlWriter writer);
  }
}
