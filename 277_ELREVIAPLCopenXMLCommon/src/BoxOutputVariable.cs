namespace ELREVIA.PLCopenXMLCommon
{
  using System;
  using System.Xml;
  /// <summary>
  /// An output pin has only an outgoing connection point, so it contributes nothing to
  /// Block.GetInputConnections.
  /// </summary>
  public class BoxOutputVariable : AbstractBoxVariable
  {
    /// <summary>
    /// The optional connection point output in case the value is also to be passed back to the transitional variable in the context of the calling block.
    /// </summary>
    ConnectionPointOut _connectionPointOut;

    /// <summary>
    /// Creates a new BoxOutputVariable instance using the information provided with the XML data and an import reporter instance.
    /// </summary>
    /// <param name="element">The XML element instance containing the serialized information to use to create the instance.</param>
    /// <param name="reporter">An IImportReporter instance accepting error and warning information during import.</param>
    public BoxOutputVariable(XmlElement element, object reporter)
      :
      base(element, reporter)
    {
      // This check never fires, because the base constructor throws first on null.
      if (element == null) { throw new ArgumentNullException("element"); }

      if (element["connectionPointOut"] != null)
      {
        // The two false flags are passed through to ConnectionPointOut exactly as for in/out pins
        // and actions.
        _connectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter,
          false, false);
      }
    }
    /// <summary>
    /// Creats a BoxOutputVariable instance from the specified attribute values.
    /// </summary>
    /// <param name="stDocumentation">Documentation for this variable instance.</param>
    /// <param name="stFormalParameter">Name of the variable instance.</param>
    /// <param name="bNegated">If <c>true</c>, the value is to be negated before it is applied; otherwise, it can be applied as is.</param>
    /// <param name="edge">Edge detection mode for the variable.</param>
    /// <param name="storage">Variable storage modifier.</param>
    /// <param name="connectionPointOut">The connection point instance providing information about the information to execute once the value gets provided to the variable instance.</param>
    /// <param name="bHidden">If <c>true</c>, the variable is to be ignored during further processing; otherwise, it is to be processed during the interpretation of the implementation part.</param>
    public BoxOutputVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge,
      StorageModifier storage, bool bHidden, ConnectionPointOut connectionPointOut)
      :
      base(stDocumentation, stFormalParameter, bNegated, edge, storage, bHidden)
    {
      _connectionPointOut = connectionPointOut;
    }
    /// <summary>
    /// The connection point instance providing information about the information to execute once the value gets provided to the variable instance.
    /// </summary>
    public ConnectionPointOut ConnectionPointOut
    {
      get { return _connectionPointOut; }
    }

    protected override void DumpConnectionPoints(XmlWriter writer)
    {
      // An output with no connection point writes only its attributes and documentation.
      if (_connectionPointOut != null)
      {
        _connectionPointOut.Dump(writer);
      }
    }
  }
}
