namespace ELREVIA.PLCopenXMLCommon
{
  using System;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// A block instance as defined by the IEC standard (summarizing function and function block invocations as blocks).
  /// </summary>
  [System.Diagnostics.DebuggerDisplay("Block {_stTypeName}, Id = {LocalId}")]
  public class Block : FBDObjectBase
  {
    /// <summary>
    /// The input variables used to perform the arithmetic or logical operation to be associated with the block.
    /// </summary>
    private IList<BoxInputVariable> _inputVariables;

    /// <summary>
    /// The in/out variables used to perform the arithmetic or logical operation to be associated with the block.
    /// </summary>
    private IList<BoxInOutVariable> _inOutVariables;

    /// <summary>
    /// The output variables used to perform the arithmetic or logical operation to be associated with the block.
    /// </summary>
    private IList<BoxOutputVariable> _outputVariables;

    private string _stTypeName;
    private string _stInstanceName;

    /// <summary>
    /// An optional callback consulted by IsTerminal for each object. It is public and may also be
    /// assigned after construction.
    /// </summary>
    public IsNotTerminalHandler _isNotTerminalHandler;

    /// <summary>
    /// Creates a new Block instance using the information provided with the XML data, an import reporter instance and optionally throwing an exception if expected geometric data is missing from the XML element.
    /// </summary>
    /// <param name="element">The XML element instance containing the serialized information to use to create the instance.</param>
    /// <param name="reporter">An IImportReporter instance accepting error and warning information during import.</param>
    /// <param name="bRequiresGeometrics">If <c>true</c> and the provided XML element does not contain appropriate geometric information, an exception  is thrown.</param>
    /// <param name="isNotTerminalHandler">A callback returning 'true' if the graphical object shall not be handled as terminal even if nothing else  is connected to it.</param>
    public Block(XmlElement element, object reporter, bool bRequiresGeometrics, IsNotTerminalHandler isNotTerminalHandler)
      :
      this(element, reporter, bRequiresGeometrics)
    {
      _isNotTerminalHandler = isNotTerminalHandler;
    }

    /// <summary>
    /// Creates a new Block instance using the information provided with the XML data, an import reporter instance and optionally throwing an exception if expected geometric data is missing from the XML element.
    /// </summary>
    /// <param name="element">The XML element instance containing the serialized information to use to create the instance.</param>
    /// <param name="reporter">An IImportReporter instance accepting error and warning information during import.</param>
    /// <param name="bRequiresGeometrics">If <c>true</c> and the provided XML element does not contain appropriate geometric information, an exception  is thrown.</param>
    public Block(XmlElement element, object reporter, bool bRequiresGeometrics)
      :
      base(element, reporter, bRequiresGeometrics)
    {
      // Each missing variable section is reported but leaves its list null, whereas a present but
      // empty section yields an empty list. All accessors and Dump must tolerate null.
      if (element["inputVariables"] != null)
      {
        _inputVariables = new List<BoxInputVariable>();
        foreach (XmlNode xn in element["inputVariables"].ChildNodes)
        {
          if (xn.NodeType == XmlNodeType.Element && xn.Name == "variable")
          {
            _inputVariables.Add(new BoxInputVariable((System.Xml.XmlElement)xn, reporter));
          }
        }
      }
      else
      {
        ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Block_InputVariablesMissing);
      }

      if (element["inOutVariables"] != null)
      {
        _inOutVariables = new List<BoxInOutVariable>();
        foreach (XmlNode xn in element["inOutVariables"].ChildNodes)
        {
          if (xn.NodeType == XmlNodeType.Element && xn.Name == "variable")
          {
            _inOutVariables.Add(new BoxInOutVariable((System.Xml.XmlElement)xn, reporter));
          }
        }
      }
      else
      {
        ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Block_InOutVariablesMissing);
      }

      if (element["outputVariables"] != null)
      {
        _outputVariables = new List<BoxOutputVariable>();
        foreach (XmlNode xn in element["outputVariables"].ChildNodes)
        {
          if (xn.NodeType == XmlNodeType.Element && xn.Name == "variable")
          {
            _outputVariables.Add(new BoxOutputVariable((System.Xml.XmlElement)xn, reporter));
          }
        }
      }
      else
      {
        ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Block_OutputVariablesMissing);
      }

      if (element.HasAttribute("typeName"))
      {
        _stTypeName = element.GetAttribute("typeName");
      }
      else
      {
        ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Block_TypeNameMissing);
      }

      // instanceName is optional, since function calls have no instance; it stays null when
      // absent.
      if (element.HasAttribute("instanceName"))
      {
        _stInstanceName = element.GetAttribute("instanceName");
      }
    }

    /// <summary>
    /// Creates a block instance from the specified attributes.
    /// </summary>
    /// <param name="position">The position to place the instance at.</param>
    /// <param name="addData">The additional information such as the name of the state machines this object belongs to.</param>
    /// <param name="stDocumentation">Optional documentation to provide additional information to the user.</param>
    /// <param name="nLocalId">The unique local identifier for this instance.</param>
    /// <param name="nHeight">The vertical size of the graphical representation of this instance.</param>
    /// <param name="nWidth">The horizontal size of the graphical representation of this instance.</param>
    /// <param name="stGlobalId">An optional, but for this application mandatory global identifier for this instance.</param>
    /// <param name="nExecutionOrder">The order id of this instance to be used for execution order calculation.</param>
    /// <param name="inputVariables">The list of input variables used during invocation of the function/function block in the context of this block instance.</param>
    /// <param name="inOutVariables">The list of in/out variables used during invocation of the function/function block in the context of this block instance.</param>
    /// <param name="outputVariables">The list of output variables used during invocation of the function/function block in the context of this block instance.</param>
    /// <param name="stTypeName">The type name of the instance to invoke in the context of this block.</param>
    /// <param name="stInstanceName">The instance name to reference when invoking the block.</param>
    public Block(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight,
      decimal nWidth, string stGlobalId, ulong nExecutionOrder, IList<BoxInputVariable> inputVariables,
      IList<BoxInOutVariable> inOutVariables, IList<BoxOutputVariable> outputVariables, string stTypeName, string stInstanceName)
      :
      base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
    {
      _inputVariables = inputVariables;
      _inOutVariables = inOutVariables;
      _outputVariables = outputVariables;
      _stTypeName = stTypeName;
      _stInstanceName = stInstanceName;
    }

    /// <summary>
    /// Indicates whether the graphical object represented by this instance is part of a chain of graphical objects or or the end of a chain of objects.
    /// </summary>
    /// <param name="graphicalLanguage">The graphical language implementation the graphical object is to be checked for being terminal in.</param>
    /// <returns>If <c>true</c>, the object is terminal; otherwise it is not.</returns>
    public override bool IsTerminal(IGraphicalLanguage graphicalLanguage)
    {
      // A block is terminal only if no object other than a right power rail takes input from it,
      // and the callback never vetoes it. Each object is scanned once, so the cost is linear in
      // the object count times its input connections.
      foreach (GraphicalObjectBase iter in graphicalLanguage.GetAllObjects())
      {
        IEnumerable<Connection> inputConnections = iter.GetInputConnections();
        if (inputConnections != null)
        {
          foreach (Connection conIter in inputConnections)
          {
            if (conIter.RefLocalId == this.LocalId)
            {
              // allow links to PowerRails => a Block can be terminal!
              if (!(iter is RightPowerRail))
              {
                return false;
              }
            }
          }
        }
        // The callback runs for every object, even those without connections to this block.
        if (_isNotTerminalHandler != null)
        {
          if (_isNotTerminalHandler(iter, this.LocalId))
          {
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Returns the connections attached to the graphical object's input connector.
    /// </summary>
    /// <returns>An IEnumerable&lt;Connection&gt; instance providing access to the connections attached to the input connector of the graphical object.</returns>
    public override IEnumerable<Connection> GetInputConnections()
    {
      // The input and in/out pins are combined; output pins carry no input connections. The result
      // is never null, unlike other GetInputConnections overrides.
      List<Connection> connections = new List<Connection>();
      if (_inputVariables != null)
      {
        foreach (BoxInputVariable ipv in _inputVariables)
        {
          IEnumerable<Connection> iterConnections = ipv.GetInputConnections();
          if (iterConnections != null)
          {
            connections.AddRange(iterConnections);
          }
        }
      }
      if (_inOutVariables != null)
      {
        foreach (BoxInOutVariable ipv in _inOutVariables)
        {
          IEnumerable<Connection> iterConnections = ipv.GetInputConnections();
          if (iterConnections != null)
          {
            connections.AddRange(iterConnections);
          }
        }
      }

      return connections;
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
    /// Type name of the instance to reference when invoking this block.
    /// </summary>
    public string TypeName
    {
      get { return _stTypeName; }
    }

    /// <summary>
    /// Instance name of the instance to use when invoking the block.
    /// </summary>
    public string InstanceName
    {
      get { return _stInstanceName; }
    }

    /// <summary>
    /// List of variables to use as the block's input variables.
    /// </summary>
    public IList<BoxInputVariable> InputVariables
    {
      get { return _inputVariables; }
    }

    /// <summary>
    /// List of variables to use as the block's external input/output variables.
    /// </summary>
    public IList<BoxInOutVariable> InOutVariables
    {
      get { return _inOutVariables; }
    }

    /// <summary>
    /// List of variables to use as the block's output variables.
    /// </summary>
    public IList<BoxOutputVariable> OutputVariables
    {
      get { return _outputVariables; }
    }

    public string FBDCallType
    {
      get
      {
        // Vendor data is looked up by a fixed key. Null is returned when either the AddData or the
        // entry is missing.
        XmlDocument data = (AddData != null) ? AddData["http://www.3s-software.com/plcopenxml/fbdcalltype"] : null;
        return (data != null) ? data.DocumentElement.InnerText : null;
      }
    }

    public string FBDInputParamTypes
    {
      get
      {
        XmlDocument data = (AddData != null) ? AddData["http://www.3s-software.com/plcopenxml/inputparamtypes"] : null;
        return (data != null) ? data.DocumentElement.InnerText : null;
      }
    }

    public string FBDOutputParamTypes
    {
      get
      {
        XmlDocument data = (AddData != null) ? AddData["http://www.3s-software.com/plcopenxml/outputparamtypes"] : null;
        return (data != null) ? data.DocumentElement.InnerText : null;
      }
    }

    public string CFCCallType
    {
      get
      {
        XmlDocument data = (AddData != null) ? AddData["http://www.3s-software.com/plcopenxml/cfccalltype"] : null;
        return (data != null) ? data.DocumentElement.InnerText : null;
      }
    }

    public bool InlineNegation
    {
      get
      {
        // An absent or unparsable value yields false, and parse errors are swallowed on purpose.
        bool aResult = false;
        XmlDocument data = (AddData != null) ? AddData["http://www.3s-software.com/plcopenxml/fbdinlinemodifier"] : null;
        if (data != null)
        {
          try
          {
            aResult = System.Xml.XmlConvert.ToBoolean(data.DocumentElement.InnerText);
          }
          catch
          {
            // nop
          }
        }
        return aResult;
      }
    }

    public string STCode
    {
      get
      {
        XmlDocument data = (AddData != null) ? AddData["http://www.3s-software.com/plcopenxml/stcode"] : null;
        return (data != null) ? data.DocumentElement.InnerText : null;
      }
    }

    public override void Dump(XmlWriter writer)
    {
      // precondition checks
      if (writer == null) { throw new ArgumentNullException("writer"); }

      writer.WriteStartElement("block");
      DumpAttributes(writer, false);
      // typeName is always written, as an empty string when unset.
      writer.WriteAttributeString("typeName", _stTypeName != null ? _stTypeName : string.Empty);

      // instanceName
      if (!string.IsNullOrEmpty(_stInstanceName)) { writer.WriteAttributeString("instanceName", _stInstanceName); }

      DumpPosition(writer);

      // All three variable sections are always written, even when empty or null, so that re-import
      // does not report them as missing.
      writer.WriteStartElement("inputVariables");
      if (_inputVariables != null)
      {
        foreach (BoxInputVariable bi in _inputVariables)
        {
          bi.Dump(writer);
        }
      }
      writer.WriteEndElement();

      writer.WriteStartElement("inOutVariables");
      if (_inOutVariables != null)
      {
        foreach (BoxInOutVariable bio in _inOutVariables)
        {
          bio.Dump(writer);
        }
      }
      writer.WriteEndElement();

      writer.WriteStartElement("outputVariables");
      if (_outputVariables != null)
      {
        foreach (BoxOutputVariable bo in _outputVariables)
        {
          bo.Dump(writer);
        }
      }
      writer.WriteEndElement();

      DumpAddData(writer);

      DumpDocumentation(writer);

      writer.WriteEndElement();
    }
  }
}
