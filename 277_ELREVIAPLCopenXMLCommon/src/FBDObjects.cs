using System;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace ELREVIA.PLCopenXMLCommon
{
    #region InOutVariable class

    /// <summary>
    /// In/out-variable class
    /// </summary>
    public class InOutVariable : FBDObjectBase
    {
        private ConnectionPointIn _connectionPointIn;
        private ConnectionPointOut _connectionPointOut;

        private string _stExpression;
        private bool _bNegatedIn;
        private EdgeModifier _edgeIn;
        private StorageModifier _storageIn;
        private bool _bNegatedOut;
        private EdgeModifier _edgeOut;
        private StorageModifier _storageOut;

        /// <summary>
        /// Instance of a PLCOpen InOutVariable
        /// </summary>
        /// <param name="element">XmlElement representing an InOutVariable</param>
        /// <param name="reporter">required to report import errors, must not be null</param>
        /// <param name="bRequiresGeometrics">set to true if the geometric attributes are mandatory</param>
        public InOutVariable(XmlElement element, object reporter, bool bRequiresGeometrics)
            : base(element, reporter, bRequiresGeometrics)
        {
            // Optional child; when it is absent the field stays null and Dump writes no input
            // connection point.
            if (element["connectionPointIn"] != null)
                _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);

            if (element["connectionPointOut"] != null)
                _connectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter, false, false);

            // A missing expression is reported but not fatal, so _stExpression stays null and Dump
            // later writes an empty expression element.
            if (element["expression"] != null)
                _stExpression = element["expression"].InnerText;
            else
                ImportReporter.ReportError(reporter, Properties.Resources.ImportError_InOutVariable_ExpressionMissing);

            if (element.HasAttribute("negatedIn"))
            {
                // A malformed flag is reported and leaves the field false, so import goes on with
                // the rest of the element.
                try
                {
                    _bNegatedIn = XmlConvert.ToBoolean(element.GetAttribute("negatedIn"));
                }
                catch
                {
                    ImportReporter.ReportError(reporter, Properties.Resources.ImportError_InOutVariable_NegatedInMalformed);
                }
            }
            // An absent modifier attribute yields None without a report; only an unknown value is
            // reported.
            _edgeIn = GraphicalXmlHelper.ReadPPXEdgeModifierType(element, "edgeIn", reporter);
            _storageIn = GraphicalXmlHelper.ReadPPXStorageModifierType(element, "storageIn", reporter);

            if (element.HasAttribute("negatedOut"))
            {
                try
                {
                    _bNegatedOut = XmlConvert.ToBoolean(element.GetAttribute("negatedOut"));
                }
                catch
                {
                    ImportReporter.ReportError(reporter, Properties.Resources.ImportError_InOutVariable_NegatedOutMalformed);
                }
            }
            _edgeOut = GraphicalXmlHelper.ReadPPXEdgeModifierType(element, "edgeOut", reporter);
            _storageOut = GraphicalXmlHelper.ReadPPXStorageModifierType(element, "storageOut", reporter);
        }

        /// <summary>
        /// Not a terminal object
        /// </summary>
        /// <param name="graphicalLanguage">Not used</param>
        /// <returns>Always false</returns>
        public override bool IsTerminal(IGraphicalLanguage graphicalLanguage)
        {
            return false;
        }

        /// <summary>
        /// Returns the input connections of the input connection point, if any
        /// </summary>
        /// <returns>Input connections</returns>
        public override IEnumerable<Connection> GetInputConnections()
        {
            if (_connectionPointIn != null)
                return _connectionPointIn.GetInputConnections();
            return null;
        }

        /// <summary>
        /// Double dispatch: the factory overload picked depends on the static type of this, so each
        /// subclass needs its own override.
        /// </summary>
        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        /// <summary>
        /// Write the content of the in/out variable
        /// </summary>
        /// <param name="writer">Where to write</param>
        public override void Dump(XmlWriter writer)
        {
            // The null check comes before any output, so a null writer leaves nothing half
            // written.
            if (writer == null) { throw new ArgumentNullException("writer"); }

            writer.WriteStartElement("inOutVariable");
            // Attributes must be written before any child element, so this call and the qualifier
            // attributes come right after WriteStartElement.
            DumpAttributes(writer, false);

            // Qualifiers
            if (_bNegatedIn) writer.WriteAttributeString("negatedIn", "true");
            // None is never written, so an element read without the attribute is written back
            // without it.
            GraphicalXmlHelper.WritePPXEdgeModifierType(writer, "edgeIn", _edgeIn);
            GraphicalXmlHelper.WritePPXStorageModifierType(writer, "storageIn", _storageIn);
            if (_bNegatedOut) writer.WriteAttributeString("negatedOut", "true");
            GraphicalXmlHelper.WritePPXEdgeModifierType(writer, "edgeOut", _edgeOut);
            GraphicalXmlHelper.WritePPXStorageModifierType(writer, "storageOut", _storageOut);

            // Always writes a position element, falling back to an empty one when none was read,
            // even if geometry was optional on import.
            DumpPosition(writer);

            if (_connectionPointIn != null)
                _connectionPointIn.Dump(writer);
            if (_connectionPointOut != null)
                _connectionPointOut.Dump(writer);

            // The expression element is always written, as an empty string when the expression was
            // missing on import.
            writer.WriteElementString("expression", _stExpression != null ? _stExpression : string.Empty);

            DumpAddData(writer);

            DumpDocumentation(writer);

            writer.WriteEndElement();
        }

    }

    #endregion

    #region InVariable Class

    /// <summary>
    /// In-variable class
    /// </summary>
    [DebuggerDisplay("InVariable {_stExpression}, Id = {LocalId}")]
    public class InVariable : FBDObjectBase
    {
        private ConnectionPointOut _connectionPointOut;

        private string _stExpression;
        private bool _bNegated;
        private EdgeModifier _edge;
        private StorageModifier _storage;

        /// <summary>
        /// Instance of a PLCOpen InVariable
        /// </summary>
        /// <param name="element">XmlElement representing an InVariable</param>
        /// <param name="reporter">required to report import errors, must not be null</param>
        /// <param name="bRequiresGeometrics">set to true if the geometric attributes are mandatory</param>
        public InVariable(XmlElement element, object reporter, bool bRequiresGeometrics)
            : base(element, reporter, bRequiresGeometrics)
        {
            // Only an output connection point is read; an in-variable has no input side, which is
            // why GetInputConnections returns null.
            if (element["connectionPointOut"] != null)
                _connectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter, false, false);

            if (element["expression"] != null)
                _stExpression = element["expression"].InnerText;
            else
                ImportReporter.ReportError(reporter, Properties.Resources.ImportError_InVariable_ExpressionMissing);

            if (element.HasAttribute("negated"))
            {
                try
                {
                    _bNegated = XmlConvert.ToBoolean(element.GetAttribute("negated"));
                }
                catch
                {
                    ImportReporter.ReportError(reporter, Properties.Resources.ImportError_InVariable_NegatedMalformed);
                }
            }
            _edge = GraphicalXmlHelper.ReadPPXEdgeModifierType(element, "edge", reporter);
            _storage = GraphicalXmlHelper.ReadPPXStorageModifierType(element, "storage", reporter);
        }

        /// <summary>
        /// Construct an InVariable object from the provided information.
        /// </summary>
        /// <param name="position">Position of the object (can be <c>null</c>).</param>
        /// <param name="addData">Additional implementation data (can be <c>null</c>).</param>
        /// <param name="stDocumentation">Documentation text for this object (can be empty).</param>
        /// <param name="nLocalId">ID of this object (for connections).</param>
        /// <param name="nHeight">Height of the object representation (box).</param>
        /// <param name="nWidth">Width of the object representation (box).</param>
        /// <param name="stGlobalId">Global ID of the object (not used).</param>
        /// <param name="nExecutionOrder">Execution order (can be zero when unspecified).</param>
        /// <param name="connectionPointOut">Output connection of this object (mandatory, can not be <c>null</c>).</param>
        /// <param name="stExpression">Textual expression of this in-variable (can be empty, but must not be <c>null</c>).</param>
        /// <param name="bNegated">Logical negation flag at the output of the graphical element.</param>
        /// <param name="edge">Rising or falling edge flag at the output of the graphical element.</param>
        /// <param name="storage">Output value storage at the output of the graphical element.</param>
        public InVariable(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder, ConnectionPointOut connectionPointOut, string stExpression, bool bNegated, EdgeModifier edge, StorageModifier storage)
            : base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
        {
            // Stored as given with no null checks; the documented non-null rules for the
            // connection point and expression are left to the caller.
            _connectionPointOut = connectionPointOut;
            _stExpression = stExpression;
            _bNegated = bNegated;
            _edge = edge;
            _storage = storage;
        }

        /// <summary>
        /// Not a terminal object
        /// </summary>
        /// <param name="graphicalLanguage">Not used</param>
        /// <returns>Always false</returns>
        public override bool IsTerminal(IGraphicalLanguage graphicalLanguage)
        {
            return false;
        }

        /// <summary>
        /// Returns no input connections
        /// </summary>
        /// <returns>Input connections</returns>
        public override IEnumerable<Connection> GetInputConnections()
        {
            return null;
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        /// <summary>
        /// Expression of this InVariable.
        /// </summary>
        public string Expression
        {
            get { return _stExpression; }
        }

        /// <summary>
        /// Logical negation flag at the output of the graphical element.
        /// </summary>
        public bool Negated
        {
            get { return _bNegated; }
        }

        /// <summary>
        /// Rising or falling edge flag at the output of the graphical element.
        /// </summary>
        public EdgeModifier Edge
        {
            get { return _edge; }
        }

        /// <summary>
        /// Output value storage at the output of the graphical element.
        /// </summary>
        public StorageModifier Storage
        {
            get { return _storage; }
        }

        /// <summary>
        /// Write the content of the input variable
        /// </summary>
        /// <param name="writer">Where to write</param>
        public override void Dump(XmlWriter writer)
        {
            if (writer == null) { throw new ArgumentNullException("writer"); }

            writer.WriteStartElement("inVariable");
            DumpAttributes(writer, false);

            // Qualifiers
            if (_bNegated) writer.WriteAttributeString("negated", "true");
            GraphicalXmlHelper.WritePPXEdgeModifierType(writer, "edge", _edge);
            GraphicalXmlHelper.WritePPXStorageModifierType(writer, "storage", _storage);

            DumpPosition(writer);

            if (_connectionPointOut != null)
                _connectionPointOut.Dump(writer);

            writer.WriteElementString("expression", _stExpression != null ? _stExpression : string.Empty);

            DumpAddData(writer);

            DumpDocumentation(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns the output connection/pin of the InVariable
        /// </summary>
        public ConnectionPointOut ConnectionPointOut
        {
            get { return _connectionPointOut; }
        }
    }

    #endregion

    #region Jump Class

    /// <summary>
    /// Class Jump
    /// </summary>
    public class Jump : FBDObjectBase
    {
        private ConnectionPointIn _connectionPointIn;
        private string _stLabel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">XmlElement representing the jump</param>
        /// <param name="reporter">required to report import errors, must not be null</param>
        /// <param name="bRequiresGeometrics">set to true if the geometric attributes are mandatory</param>
        public Jump(XmlElement element, object reporter, bool bRequiresGeometrics)
            : base(element, reporter, bRequiresGeometrics)
        {
            if (element["connectionPointIn"] != null)
                _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);

            // An empty label attribute is accepted as is; only a missing attribute is reported.
            if (element.HasAttribute("label"))
                _stLabel = element.GetAttribute("label");
            else
                ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Jump_LabelMissing);
        }

        /// <summary>
        /// Builds a jump from values instead of XML; nothing here is validated.
        /// </summary>
        public Jump(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder, ConnectionPointIn connectionPointIn, string stLabel)
            : base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
        {
            _connectionPointIn = connectionPointIn;
            _stLabel = stLabel;
        }

        /// <summary>
        /// Is jump a terminal?
        /// </summary>
        /// <param name="graphicalLanguage">Graphical language (not used)</param>
        /// <returns>Always true</returns>
        public override bool IsTerminal(IGraphicalLanguage graphicalLanguage)
        {
            return true;
        }

        /// <summary>
        /// Get input connections
        /// </summary>
        /// <returns>List of input connections</returns>
        public override IEnumerable<Connection> GetInputConnections()
        {
            if (_connectionPointIn != null)
                return _connectionPointIn.GetInputConnections();
            return null;
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        /// <summary>
        /// Connection point in
        /// </summary>
        public ConnectionPointIn ConnectionPointIn
        {
            get { return _connectionPointIn; }
        }

        /// <summary>
        /// The label to jump to
        /// </summary>
        public string Label
        {
            get { return _stLabel; }
        }

        /// <summary>
        /// Write jump
        /// </summary>
        /// <param name="writer">Where to write</param>
        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("jump");
            DumpAttributes(writer, false);

            // Always writes the label attribute, as an empty string when it was missing on import.
            writer.WriteAttributeString("label", _stLabel != null ? _stLabel : string.Empty);

            DumpPosition(writer);

            if (_connectionPointIn != null)
                _connectionPointIn.Dump(writer);

            DumpAddData(writer);

            DumpDocumentation(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Jump is negated
        /// </summary>
        public bool Negated
        {
            get
            {
                // Negation is kept in additional data under this namespace key rather than in a
                // standard attribute. Any letter case and surrounding whitespace are accepted, so
                // " TRUE " counts as negated.
                var xmlAddData = (AddData != null) ? AddData["http://www.ixdetor.com/plcopenxml/jump_negation"] : null;
                // Only the text "true" counts as negated; a missing entry or any other text means
                // false.
                return xmlAddData != null && xmlAddData.DocumentElement.InnerText.ToLowerInvariant().Trim() == "true";
            }
        }

        /// <summary>
        /// Read from additional data under its own key. A missing entry or text that is not a valid
        /// boolean gives false without a report.
        /// </summary>
        public bool Intermediate
        {
            get
            {
                var bIntermediate = false;

                var xmlAddData = (AddData != null) ? AddData["http://www.ixdetor.com/plcopenxml/ldintermediate"] : null;
                if (xmlAddData != null)
                {
                    // Unlike Negated, this uses XmlConvert, which also accepts "1" but is case
                    // sensitive, so "TRUE" gives false.
                    try { bIntermediate = XmlConvert.ToBoolean(xmlAddData.DocumentElement.InnerText); }
                    catch { }
                }

                return bIntermediate;
            }
        }

    }
    #endregion

    #region JumpStep Class

    /// <summary>
    /// Class Jump: Jump to a step
    /// </summary>
    public class JumpStep : SFCObjectBase
    {
        private string _stTarget;
        private ConnectionPointIn _connectionPointIn;

        public JumpStep(XmlElement element, object reporter, bool bRequiresGeometrics)
            : base(element, reporter, bRequiresGeometrics)
        {

            if (element["connectionPointIn"] != null)
                _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);

            // A missing targetName is reported, and the target then stays null.
            if (element.HasAttribute("targetName"))
                _stTarget = element.GetAttribute("targetName");
            else
                ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Jump_TargetNameMissing);
        }

        public JumpStep(string stTarget, Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ConnectionPointIn connectionPointIn, ulong nExecutionOrder)
            : base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
        {
            _stTarget = stTarget;
            _connectionPointIn = connectionPointIn;
        }

        /// <summary>
        /// Name of the step to jump to
        /// </summary>
        public string Target
        {
            get { return _stTarget; }
        }

        #region implemented abstract members

        public override bool IsTerminal(IGraphicalLanguage graphicalLanguage)
        {
            return true;
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            if (_connectionPointIn != null)
                return _connectionPointIn.GetInputConnections();
            return null;
        }

        #endregion

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("jumpStep");
            DumpAttributes(writer, false);

            // Unlike Jump and Label, there is no empty-string fallback here. A target left null by
            // a failed import is passed to WriteAttributeString as is.
            writer.WriteAttributeString("targetName", _stTarget);

            DumpPosition(writer);

            if (_connectionPointIn != null)
                _connectionPointIn.Dump(writer);

            DumpAddData(writer);

            DumpDocumentation(writer);

            writer.WriteEndElement();
        }
    }
    #endregion

    #region Label Class

    /// <summary>
    /// Class Label
    /// </summary>
    public class Label : FBDObjectBase
    {
        private string _stLabel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">XmlElement representing the label</param>
        /// <param name="reporter">required to report import errors, must not be null</param>
        /// <param name="bRequiresGeometrics">set to true if the geometric attributes are mandatory</param>
        public Label(XmlElement element, object reporter, bool bRequiresGeometrics)
            : base(element, reporter, bRequiresGeometrics)
        {
            // A missing label is reported and the name stays null; Dump writes it back as an empty
            // attribute.
            if (element.HasAttribute("label"))
                _stLabel = element.GetAttribute("label");
            else
                ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Label_LabelMissing);
        }

        public Label(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder, string stLabel)
            : base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
        {
            _stLabel = stLabel;
        }

        /// <summary>
        /// Is terminal?
        /// </summary>
        /// <param name="graphicalLanguage">Graphical language (not used)</param>
        /// <returns>True</returns>
        public override bool IsTerminal(IGraphicalLanguage graphicalLanguage)
        {
            return true;
        }

        /// <summary>
        /// Get input connections
        /// </summary>
        /// <returns>null</returns>
        public override IEnumerable<Connection> GetInputConnections()
        {
            return null;
        }

        /// <summary>
        /// Name of the label
        /// </summary>
        public string Name
        {
            get { return _stLabel; }
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        /// <summary>
        /// Write label
        /// </summary>
        /// <param name="writer">Where to write</param>
        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("label");
            DumpAttributes(writer, false);

            // The label attribute is always written, so output for an element without one differs
            // from its input.
            writer.WriteAttributeString("label", _stLabel != null ? _stLabel : string.Empty);

            DumpPosition(writer);

            DumpAddData(writer);

            DumpDocumentation(writer);

            writer.WriteEndElement();
        }
    }
    #endregion
}
