namespace ELREVIA.PLCopenXMLCommon
{
  using System;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// An action inside an action block. It is written through DumpAction, not Dump, because Dump is
  /// intentionally empty.
  /// </summary>
  public class Action : GraphicalObjectBase
  {
    private Qualifier _qualifier;
    private decimal _nWidth;
    private decimal _nHeight;
    private string _stDuration;
    private string _stIndicator;
    private Position _relPosition;
    private string _stReference;
    private ulong _nExecutionOrderId;
    private ConnectionPointOut _connectionPointOut;

    // creation

    /// <summary>
    /// Creates an action instance from the specified XML element instance and an import reporter.
    /// </summary>
    /// <param name="element">An XmlElement instance containing the serialized XML data of an action instance.</param>
    /// <param name="reporter">An Import reporter instance supporting import error notifications.</param>
    /// <param name="bRequiresGeometrics">If <c>true</c>, the action instance is to require geometrical information for all of its properties; otherwise, it is optional.</param>
    public Action(XmlElement element, object reporter, bool bRequiresGeometrics)
      :
      base(element, reporter, bRequiresGeometrics)
    {
      // relPosition is required only when geometrics are demanded; otherwise a missing position is
      // accepted silently.
      if (element["relPosition"] != null)
      {
        _relPosition = new Position(element["relPosition"], reporter);
      }
      else if (bRequiresGeometrics)
      {
        ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Action_RelPositionMissing);
      }

      // A reference element without a name attribute is reported and leaves Reference null.
      if (element["reference"] != null)
      {
        if (element["reference"].HasAttribute("name"))
        {
          _stReference = element["reference"].GetAttribute("name");
        }
        else
        {
          ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Reference_NameMissing);
        }
      }

      if (element["connectionPointOut"] != null)
      {
        // The connection point out is optional; the two false flags are passed through to
        // ConnectionPointOut unchanged.
        _connectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter,
          false, false);
      }
      _qualifier = GraphicalXmlHelper.ReadActionQualifier(element, reporter);
      if (element.HasAttribute("duration"))
      {
        _stDuration = element.GetAttribute("duration");
      }
      if (element.HasAttribute("indicator"))
      {
        _stIndicator = element.GetAttribute("indicator");
      }

      // A malformed or negative executionOrderId is reported and leaves 0, which DumpAction treats
      // as "not set".
      if (element.HasAttribute("executionOrderId"))
      {
        try
        {
          _nExecutionOrderId = XmlConvert.ToUInt64(element.GetAttribute("executionOrderId"));
        }
        catch
        {
          ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Action_ExecutionOrderIdMalformed);
        }
      }
    }

    /// <summary>
    /// Creates an action instance from a number of specific attributes.
    /// </summary>
    /// <param name="relPosition">The position to place the instance at.</param>
    /// <param name="addData">The additional information such as the name of the state machines this object belongs to.</param>
    /// <param name="stDocumentation">Optional documentation to provide additional information to the user.</param>
    /// <param name="nLocalId">The unique local identifier for this instance.</param>
    /// <param name="nHeight">The vertical size of the graphical representation of this instance.</param>
    /// <param name="nWidth">The horizontal size of the graphical representation of this instance.</param>
    /// <param name="stGlobalId">An optional, but for this application mandatory global identifier for this instance.</param>
    /// <param name="qualifier">This value determines how the action is to be executed.</param>
    /// <param name="stDuration">The optional information how long the action is to be executed, interpreted depending on the qualifier.</param>
    /// <param name="stIndicator">The identifier for the boolean variable to use as maintained variable or the event to use as initiator of the action.</param>
    /// <param name="stReference">A reference to another object containing the implementation of the action according to its language .</param>
    /// <param name="connectionPointOut">The optional connection point to provide information about possible continuation after the action has been invoked.</param>
    public Action(Position relPosition, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight,
      decimal nWidth, string stGlobalId,
      Qualifier qualifier, string stDuration, string stIndicator, string stReference, ConnectionPointOut connectionPointOut)
      :
       base(relPosition, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId)
    {
      // Height and width are kept in this class as well as being passed to the base constructor.
      _nHeight = nHeight;
      _nWidth = nWidth;
      _relPosition = relPosition;
      _qualifier = qualifier;
      _stDuration = stDuration;
      _stIndicator = stIndicator;
      _stReference = stReference;
      _connectionPointOut = connectionPointOut;
    }

    /// <summary>
    /// The value determining how to execute the action.
    /// </summary>
    public Qualifier Qualifier
    {
      get { return _qualifier; }
    }

    /// <summary>
    /// Optional information how long to execute the action depending to the Qualifier property.
    /// </summary>
    public string Duration
    {
      get { return _stDuration; }
    }

    /// <summary>
    /// The identifier of a boolean variable used as maintained variable or an event to be used as initiator for the action.
    /// </summary>
    public string Indicator
    {
      get { return _stIndicator; }
    }

    /// <summary>
    /// The name of another state machine or action block object to execute instead or in addition to the current action.
    /// </summary>
    public string Reference
    {
      get { return _stReference; }
    }

    /// <summary>
    /// Indicates whether the graphical object represented by this instance is part of a chain of graphical objects or or the end of a chain of objects.
    /// </summary>
    /// <param name="graphicalLanguage">The graphical language implementation the graphical object is to be checked for being terminal in.</param>
    /// <returns>If <c>true</c>, the object is terminal; otherwise it is not.</returns>
    public override bool IsTerminal(IGraphicalLanguage graphicalLanguage)
    {
      // An action is always treated as the end of a chain, whatever the language.
      return true;
    }

    /// <summary>
    /// Returns the connections attached to the graphical object's input connector.
    /// </summary>
    /// <returns>An IEnumerable&lt;Connection&gt; instance providing access to the connections attached to the input connector of the graphical object.</returns>
    public override IEnumerable<Connection> GetInputConnections()
    {
      // not applicable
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
    /// Dumps the object as action using the specified writer.
    /// </summary>
    /// <param name="writer">The XmlWriter object to use for the dump operation.</param>
    public void DumpAction(XmlWriter writer)
    {
      // precondition checks
      if (writer == null) { throw new ArgumentNullException("writer"); }

      writer.WriteStartElement("action");
      writer.WriteAttributeString("localId", XmlConvert.ToString(LocalId));
      // Any qualifier value not listed here writes no qualifier attribute at all.
      switch (_qualifier)
      {
        case Qualifier.P1:
          {
            writer.WriteAttributeString("qualifier", "P1");
            break;
          }
        case Qualifier.N:
          {
            writer.WriteAttributeString("qualifier", "N");
            break;
          }
        case Qualifier.P0:
          {
            writer.WriteAttributeString("qualifier", "P0");
            break;
          }
        case Qualifier.R:
          {
            writer.WriteAttributeString("qualifier", "R");
            break;
          }
        case Qualifier.S:
          {
            writer.WriteAttributeString("qualifier", "S");
            break;
          }
        case Qualifier.L:
          {
            writer.WriteAttributeString("qualifier", "L");
            break;
          }
        case Qualifier.D:
          {
            writer.WriteAttributeString("qualifier", "D");
            break;
          }
        case Qualifier.P:
          {
            writer.WriteAttributeString("qualifier", "P");
            break;
          }
        case Qualifier.DS:
          {
            writer.WriteAttributeString("qualifier", "DS");
            break;
          }
        case Qualifier.DL:
          {
            writer.WriteAttributeString("qualifier", "DL");
            break;
          }
        case Qualifier.SD:
          {
            writer.WriteAttributeString("qualifier", "SD");
            break;
          }
        case Qualifier.SL:
          {
            writer.WriteAttributeString("qualifier", "SL");
            break;
          }
      }
      if (_stDuration != null)
      {
        writer.WriteAttributeString("duration", _stDuration);
      }
      if (_stIndicator != null)
      {
        writer.WriteAttributeString("indicator", _stIndicator);
      }
      // Zero means unset and is omitted, so an explicit executionOrderId="0" on import does not
      // round-trip.
      if (_nExecutionOrderId != 0)
      {
        writer.WriteAttributeString("executionOrderId", XmlConvert.ToString(_nExecutionOrderId));
      }
      // relPosition is always emitted; a missing position falls back to Position.Empty so the
      // element stays complete.
      if (_relPosition != null)
      {
        _relPosition.Dump(writer, "relPosition");
      }
      else
      {
        Position.Empty.Dump(writer, "relPosition");
      }
      if (_stReference != null)
      {
        writer.WriteStartElement("reference");
        writer.WriteAttributeString("name", _stReference);
        writer.WriteEndElement();
      }
      if (_connectionPointOut != null)
      {
        _connectionPointOut.Dump(writer);
      }

      // addData and documentation are written last, after the reference and connection point.
      DumpAddData(writer);

      DumpDocumentation(writer);

      writer.WriteEndElement();
    }

    /// <summary>
    /// Dumps the object as common object using the specified writer.
    /// </summary>
    /// <param name="writer">The XmlWriter object to use for the dump operation.</param>
    public override void Dump(XmlWriter writer)
    {
    }
  }
}
