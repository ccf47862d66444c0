namespace ELREVIA.PLCopenXMLCommon
{
  using System;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// An input pin; without a connection point, its value is expected to be a constant.
  /// </summary>
  public class BoxInputVariable : AbstractBoxVariable
  {
    /// <summary>
    /// The optional connection point input (if not used the input is expected to be a constant).
    /// </summary>
    private ConnectionPointIn _connectionPointIn;

    /// <summary>
    /// Creates a new BoxInputVariable instance using the information provided with the XML data and an import reporter instance.
    /// </summary>
    /// <param name="element">The XML element instance containing the serialized information to use to create the instance.</param>
    /// <param name="reporter">An IImportReporter instance accepting error and warning information during import.</param>
    public BoxInputVariable(XmlElement element, object reporter)
      :
      base(element, reporter)
    {
      // The base constructor has already rejected null, so this check only repeats it.
      if (element == null) { throw new ArgumentNullException("element"); }

      if (element["connectionPointIn"] != null)
      {
        _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);
      }
    }

    /// <summary>
    /// Creates a BoxInputVariable instance from the specified attribute values.
    /// </summary>
    /// <param name="stDocumentation">Documentation for this variable instance.</param>
    /// <param name="stFormalParameter">Name of the variable instance.</param>
    /// <param name="bNegated">If <c>true</c>, the value is to be negated before it is applied; otherwise, it can be applied as is.</param>
    /// <param name="edge">Edge detection mode for the variable.</param>
    /// <param name="storage">Variable storage modifier.</param>
    /// <param name="connectionPointIn">The connection point instance providing information about the source of the value to this variable instance.</param>
    /// <param name="bHidden">If <c>true</c>, the variable is to be ignored during further processing; otherwise, it is to be processed during the interpretation of the implementation part.</param>
    public BoxInputVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge,
      StorageModifier storage, bool bHidden, ConnectionPointIn connectionPointIn)
      :
      base(stDocumentation, stFormalParameter, bNegated, edge, storage, bHidden)
    {
      _connectionPointIn = connectionPointIn;
    }

    /// <summary>
    /// Returns the connections attached to the graphical object's input connector.
    /// </summary>
    /// <returns>An IEnumerable&lt;Connection&gt; instance providing access to the connections attached to the input connector of the graphical object.</returns>
    public IEnumerable<Connection> GetInputConnections()
    {
      if (_connectionPointIn != null)
      {
        return _connectionPointIn.GetInputConnections();
      }

      // Null when no source is connected; callers must check for null before enumerating.
      return null;
    }

    /// <summary>
    /// The connection point instance providing information about the source of the value to this variable instance.
    /// </summary>
    public ConnectionPointIn ConnectionPointIn
    {
      get { return _connectionPointIn; }
    }

    /// <summary>
    /// Nothing is written for an unconnected input.
    /// </summary>
    protected override void DumpConnectionPoints(XmlWriter writer)
    {
      if (_connectionPointIn != null)
      {
        _connectionPointIn.Dump(writer);
      }
    }
  }
}
