namespace ELREVIA.PLCopenXMLCommon
{
  using System;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// An action block receives one input connection and holds a list of actions written in document
  /// order.
  /// </summary>
  public class ActionBlock : CommonObjectBase
  {
    private ConnectionPointIn _connectionPointIn;
    private IList<Action> _actions = new List<Action>();
    private bool _bNegated;
    private ulong _nExecutionOrderId;

    // creation
    /// <summary>
    /// Creates an action block instance from the specified XML element instance and an import reporter.
    /// </summary>
    /// <param name="element">An XmlElement instance containing the serialized XML data of an action block instance.</param>
    /// <param name="reporter">An Import reporter instance supporting import error notifications.</param>
    /// <param name="bRequiresGeometrics">If <c>true</c>, the action block instance is to require geometrical information for all of its properties; otherwise, it is optional.</param>
    public ActionBlock(XmlElement element, object reporter, bool bRequiresGeometrics)
      :
      base(element, reporter, bRequiresGeometrics)
    {
      if (element["connectionPointIn"] != null)
      {
        _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);
      }
      // Only direct child elements named "action" are taken, and their order is preserved. The
      // geometrics requirement is passed down to each action.
      foreach (XmlNode xn in element.ChildNodes)
      {
        if (xn.NodeType == XmlNodeType.Element && xn.Name == "action")
        {
          _actions.Add(new Action((System.Xml.XmlElement)xn, reporter, bRequiresGeometrics));
        }
      }

      if (element.HasAttribute("negated"))
      {
        try
        {
          _bNegated = XmlConvert.ToBoolean(element.GetAttribute("negated"));
        }
        catch
        {
          ImportReporter.ReportError(reporter, Properties.Resources.ImportError_ActionBlock_NegatedMalformed);
        }
      }

      // A malformed value is reported and 0 is kept, so Dump omits the attribute.
      if (element.HasAttribute("executionOrderId"))
      {
        try
        {
          _nExecutionOrderId = XmlConvert.ToUInt64(element.GetAttribute("executionOrderId"));
        }
        catch
        {
          ImportReporter.ReportError(reporter, Properties.Resources.ImportError_ActionBlock_ExecutionOrderIdMalformed);
        }
      }
    }

    /// <summary>
    /// Creates an action block instance from a number of specific attributes.
    /// </summary>
    /// <param name="position">The position to place the instance at.</param>
    /// <param name="addData">The additional information such as the name of the state machines this object belongs to.</param>
    /// <param name="stDocumentation">Optional documentation to provide additional information to the user.</param>
    /// <param name="nLocalId">The unique local identifier for this instance.</param>
    /// <param name="nHeight">The vertical size of the graphical representation of this instance.</param>
    /// <param name="nWidth">The horizontal size of the graphical representation of this instance.</param>
    /// <param name="stGlobalId">An optional, but for this application mandatory global identifier for this instance.</param>
    /// <param name="bNegated">If <c>true</c>, a negation control is to be added at the input of the block; otherwise, this is not required.</param>
    /// <param name="connectionPointIn">A connection point instance specifying the input of the action block.</param>
    /// <param name="actions">List of actions to execute in the context of the action block.</param>
    public ActionBlock(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight,
      decimal nWidth, string stGlobalId,
      bool bNegated, ConnectionPointIn connectionPointIn, IList<Action> actions)
      :
      base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId)
    {
      _bNegated = bNegated;
      _connectionPointIn = connectionPointIn;
      // The caller's list is stored by reference and may be null; Dump tolerates null.
      _actions = actions;
    }

    /// <summary>
    /// List of actions combined by this action block.
    /// </summary>
    public IList<Action> Actions
    {
      get { return _actions; }
    }
    /// <summary>
    /// Indicates whether the graphical object represented by this instance is part of a chain of graphical objects or or the end of a chain of objects.
    /// </summary>
    /// <param name="graphicalLanguage">The graphical language implementation the graphical object is to be checked for being terminal in.</param>
    /// <returns>If <c>true</c>, the object is terminal; otherwise it is not.</returns>
    public override bool IsTerminal(IGraphicalLanguage graphicalLanguage)
    {
      // can never be a terminal.
      return false;
    }

    /// <summary>
    /// Returns the connections attached to the graphical object's input connector.
    /// </summary>
    /// <returns>An IEnumerable&lt;Connection&gt; instance providing access to the connections attached to the input connector of the graphical object.</returns>
    public override IEnumerable<Connection> GetInputConnections()
    {
      if (_connectionPointIn != null)
      {
        return _connectionPointIn.GetInputConnections();
      }
      // Null rather than an empty sequence when there is no input point; callers such as
      // Block.IsTerminal check for null.
      return null;
    }
    /// <summary>
    /// Creates an instance of the implementation for this generic implementation.
    /// </summary>
    /// <typeparam name="T">The type of the implementation part.</typeparam>
    /// <param name="factory">The factory to use to create the implementation part.</param>
    /// <returns>An implementation part to use in the given context.</returns>
    public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
    {
      return factory.CreateImplementationPart(this);
    }

    /// <summary>
    /// Dumps the object as common object using the specified writer.
    /// </summary>
    /// <param name="writer">The XmlWriter object to use for the dump operation.</param>
    public override void Dump(XmlWriter writer)
    {
      // precondition checks
      if (writer == null) { throw new ArgumentNullException("writer"); }

      writer.WriteStartElement("actionBlock");
      DumpAttributes(writer, false);
      if (_bNegated) { writer.WriteAttributeString("negated", "true"); }
      // Execution order 0 is treated as unset and not written.
      if (_nExecutionOrderId != 0) { writer.WriteAttributeString("executionOrderId", XmlConvert.ToString(_nExecutionOrderId)); }

      DumpPosition(writer);

      if (_connectionPointIn != null)
      {
        _connectionPointIn.Dump(writer);
      }

      if (_actions != null)
      {
        foreach (Action act in _actions)
        {
          act.DumpAction(writer);
        }
      }

      DumpAddData(writer);

      DumpDocumentation(writer);

      writer.WriteEndElement();
    }
  }
}
