namespace ELREVIA.PLCopenXMLCommon
{
  using System;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// An in/out pin can have both an incoming source and an outgoing continuation, and both are
  /// optional.
  /// </summary>
  public class BoxInOutVariable : AbstractBoxVariable
  {
    /// <summary>
    /// The optional connection point input (if not used the input is expected to be a constant).
    /// </summary>
    private ConnectionPointIn _connectionPointIn;

    /// <summary>
    /// An optional connection point output in case the value is also to be passed back to the transitional variable in the context of the calling block.
    /// </summary>
    private ConnectionPointOut _connectionPointOut;

    /// <summary>
    /// Creates a new BoxInOutVariable instance using the information provided with the XML data and an import reporter instance.
    /// </summary>
    /// <param name="element">The XML element instance containing the serialized information to use to create the instance.</param>
    /// <param name="reporter">An IImportReporter instance accepting error and warning information during import.</param>
    public BoxInOutVariable(XmlElement element, object reporter)
      :
      base(element, reporter)
    {
      // This check is never reached for null, because the base constructor has already thrown.
      if (element == null) { throw new ArgumentNullException("element"); }

      if (element["connectionPointIn"] != null)
      {
        _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);
      }

      if (element["connectionPointOut"] != null)
      {
        _connectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter,
          false, false);
      }
    }

    /// <summary>
    /// Creats a BoxInOutVariable instance from the specified attribute values.
    /// </summary>
    /// <param name="stDocumentation">Documentation for this variable instance.</param>
    /// <param name="stFormalParameter">Name of the variable instance.</param>
    /// <param name="bNegated">If <c>true</c>, the value is to be negated before it is applied; otherwise, it can be applied as is.</param>
    /// <param name="edge">Edge detection mode for the variable.</param>
    /// <param name="storage">Variable storage modifier.</param>
    /// <param name="connectionPointIn">The connection point instance providing information about the source of the value to this variable instance.</param>
    /// <param name="connectionPointOut">The connection point instance providing information about the information to execute once the value gets provided to the variable instance.</param>
    /// <param name="bHidden">If <c>true</c>, the variable is to be ignored during further processing; otherwise, it is to be processed during the interpretation of the implementation part.</param>
    public BoxInOutVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge,
      StorageModifier storage, bool bHidden, ConnectionPointIn connectionPointIn, ConnectionPointOut connectionPointOut)
      :
      base(stDocumentation, stFormalParameter, bNegated, edge, storage, bHidden)
    {
      _connectionPointIn = connectionPointIn;
      _connectionPointOut = connectionPointOut;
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

      // Null, not empty, when unconnected; Block.GetInputConnections skips null.
      return null;
    }

    /// <summary>
    /// The connection point instance providing information about the source of the value to this variable instance.
    /// </summary>
    public ConnectionPointIn ConnectionPointIn
    {
      get { return _connectionPointIn; }
    }

    protected override void DumpConnectionPoints(XmlWriter writer)
    {
      if (_connectionPointIn != null)
      {
        _connectionPointIn.Dump(writer);
      }

      // The input point is written before the output point, matching the order read on import.
      if (_connectionPointOut != null)
      {
        _connectionPointOut.Dump(writer);
      }
    }
  }
}
