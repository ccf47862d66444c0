/*
 * Models three graphical objects shared by the graphical languages: a contact, a coil and a
 * comment, on a common base that only forwards its constructors. Each can be read from an
 * XmlElement, or built from values. When read from XML, the base constructor handles the shared
 * attributes, and a missing required child is sent to the reporter instead of being thrown. Input
 * connections come through the ConnectionPointIn, and Contact.IsTerminal scans these across every
 * object of the language. CreateImplementationPart passes the object to the factory overload for
 * its own type. Dump writes it back in a fixed order: attributes, position, connection points,
 * variable or content, addData, documentation.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Linq;
using System.Globalization;

namespace ELREVIA.PLCopenXMLCommon
{
    [System.Diagnostics.DebuggerDisplay("Contact {_stVariable}, Id = {LocalId}")]
    public class Contact : CommonObjectBase
    {
        /// <summary>
        /// Source of GetInputConnections and of the Variable fallback; null when the element had no
        /// connectionPointIn child.
        /// </summary>
        private ConnectionPointIn _connectionPointIn;
        /// <summary>
        /// Only the XML constructor sets this; after the value constructor it stays null, and Dump
        /// then writes ConnectionPointOut.Empty.
        /// </summary>
        private ConnectionPointOut _connectionPointOut;
        private bool _negated;
        private StorageModifier _storage;
        private EdgeModifier _edge;
        /// <summary>
        /// Null when the variable child was missing; the Variable property then falls back to the
        /// first input connection.
        /// </summary>
        private string _stVariable;

        public Contact(XmlElement element, object reporter, bool bRequiresGeometrics)
          : base(element, reporter, bRequiresGeometrics)
        {
            // XmlConvert.ToBoolean accepts only true, false, 1 or 0, and nothing here catches the
            // FormatException thrown for any other text. Without the attribute the contact is not
            // negated.
            if (element.HasAttribute("negated"))
                _negated = XmlConvert.ToBoolean(element.GetAttribute("negated"));

            // The indexer returns only the first child element with this name, so any further
            // connectionPointIn children are ignored.
            if (element["connectionPointIn"] != null)
                _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);
            if (element["connectionPointOut"] != null)
                _connectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter, false);

            // A variable element that is present but empty yields an empty string, which is not
            // reported.
            if (element["variable"] != null)
                _stVariable = element["variable"].InnerText;
            else
                ImportReporter.ReportError(reporter, Properties.Resources.ImportError_LD_ContactlVariable_Missing);

            // Both modifiers are read through the shared helper, which is given the reporter. Coil
            // reads only the storage modifier and has no edge.
            _storage = GraphicalXmlHelper.ReadPPXStorageModifierType(element, "storage", reporter);
            _edge = GraphicalXmlHelper.ReadPPXEdgeModifierType(element, "edge", reporter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Contact"/> 
        /// class with the specified information.
        /// </summary>
        /// <param name="position">Position of the graphical object.</param>
        /// <param name="addData">Describes tool specific data.</param>
        /// <param name="stDocumentation">Documentation of this object.</param>
        /// <param name="nLocalId">The local id of the graphical object.</param>
        /// <param name="nHeight">The height of the graphical object.</param>
        /// <param name="nWidth">The width of the graphical object.</param>
        /// <param name="stGlobalId">The global id of the graphical object.</param>
        /// <param name="connectionPointIn">Connection for a <see cref="Connection"/>.</param>
        /// <param name="bNegated">Specifies if the connection should be negated or not.</param>
        /// <param name="stVariable">Specifies the contactlvariable.</param>
        /// <param name="edge">Specifies the contacts <see cref="EdgeModifier"/>.</param>
        /// <param name="storage">Specifies the contacts <see cref="StorageModifier"/>.</param>
        public Contact(
            Position position,
            AddData addData,
            string stDocumentation,
            ulong nLocalId,
            decimal nHeight,
            decimal nWidth,
            string stGlobalId,
            ConnectionPointIn connectionPointIn,
            bool bNegated,
            string stVariable,
            EdgeModifier edge,
            StorageModifier storage)
          : base(
              position,
              addData,
              stDocumentation,
              nLocalId,
              nHeight,
              nWidth,
              stGlobalId)
        {
            // The value constructor has no connectionPointOut parameter, so _connectionPointOut
            // keeps its default of null.
            _connectionPointIn = connectionPointIn;
            _negated = bNegated;
            _edge = edge;
            _storage = storage;
            _stVariable = stVariable;
        }

        /// <inheritdoc />
        public override bool IsTerminal(
            IGraphicalLanguage graphicalLanguage)
        {
            // The contact is terminal when no object except a RightPowerRail takes input from it.
            // For example, if coil 7 has a connection with RefLocalId 5, contact 5 is not
            // terminal; if only the right rail refers to 5, it is. The cost grows with the number
            // of objects times their connections.
            foreach (var graphicalObject in
                graphicalLanguage.GetAllObjects())
            {
                var connections =
                    graphicalObject.GetInputConnections();
                // Objects such as Comment return null instead of an empty sequence, so null is
                // skipped here.
                if (connections != null)
                {
                    foreach (var connection in connections)
                    {
                        if (connection.RefLocalId == this.LocalId
                            && !(graphicalObject is RightPowerRail))
                            return false;
                    }
                }
            }

            return true;
        }

        /// <inheritdoc />
        public override IEnumerable<Connection> GetInputConnections()
        {
            // Null when there is no input point, or when that point holds neither connections nor
            // an expression.
            return _connectionPointIn == null ?
                null : _connectionPointIn.GetInputConnections();
        }

        /// <inheritdoc />
        public override T CreateImplementationPart<T>(
            IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        /// <summary>
        /// Unlike Coil, this input point can be replaced after construction through the setter.
        /// </summary>
        public ConnectionPointIn ConnectionPointIn
        {
            get { return _connectionPointIn; }
            set { _connectionPointIn = value; }
        }

        public bool Negated
        {
            get { return _negated; }
        }

        public StorageModifier Storage
        {
            get { return _storage; }
        }

        public EdgeModifier Edge
        {
            get { return _edge; }
        }

        public string Variable
        {
            get
            {
                // Fallback for an unnamed contact. If the variable is empty and the first input
                // connection has the formal parameter "IN", this returns "IN". If that connection
                // has no formal parameter, it returns null. If there are no connections, it
                // returns the stored null or empty string.
                if (String.IsNullOrEmpty(_stVariable))
                {
                    var q = GetInputConnections();
                    if (q != null && q.Any())
                        return q.First().FormalParameter;
                }

                return _stVariable;
            }
        }

        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("contact");
            DumpAttributes(writer, false);
            // Boolean.ToString gives "True" or "False"; it is lowercased to the "true" and "false"
            // form that the constructor's XmlConvert.ToBoolean reads back.
            writer.WriteAttributeString("negated",
                _negated.ToString(CultureInfo.InvariantCulture).ToLower());
            // The enum is written as its member name in lower case; the same is done for edge.
            writer.WriteAttributeString("storage",
                _storage.ToString().ToLower());
            writer.WriteAttributeString("edge",
                _edge.ToString().ToLower());
            DumpPosition(writer);

            if (_connectionPointIn != null)
                _connectionPointIn.Dump(writer);

            // A connectionPointOut element is always written. When none was read or given, the
            // shared ConnectionPointOut.Empty is used, which writes no attributes or expression.
            if (_connectionPointOut != null)
                _connectionPointOut.Dump(writer);
            else
                ConnectionPointOut.Empty.Dump(writer);

            // The variable element is always written, as an empty string when no variable is
            // stored.
            writer.WriteElementString("variable",
                _stVariable == null ? string.Empty : _stVariable);

            DumpAddData(writer);
            DumpDocumentation(writer);
            writer.WriteEndElement();
        }
        /// <summary>
        /// This output point is at position (0,0) with an empty expression and an empty global id.
        /// Its Dump would write globalId="" and an empty expression element, unlike
        /// ConnectionPointOut.Empty, which writes neither. Dump above uses
        /// ConnectionPointOut.Empty, not this field.
        /// </summary>
        public static readonly ConnectionPointOut Empty = new ConnectionPointOut(
            new Position(0, 0),
            String.Empty,
            null,
            String.Empty,
            null);
    }

    [System.Diagnostics.DebuggerDisplay("Coil {_stVariable}, Id = {LocalId}")]
    public class Coil : CommonObjectBase
    {
        /// <summary>
        /// These fields are readonly, so a coil's connection points, negation and storage are fixed
        /// once it is constructed.
        /// </summary>
        private readonly ConnectionPointIn _connectionPointIn;
        private string _stVariable;
        private readonly ConnectionPointOut _connectionPointOut;
        private readonly bool _negated;
        private readonly StorageModifier _storage;

        public Coil(XmlElement element, object reporter, bool bRequiresGeometrics)
          : base(element, reporter, bRequiresGeometrics)
        {
            if (element["connectionPointIn"] != null)
                _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);

			// False here too, so an output point without a formalParameter is not reported.
			if (element["connectionPointOut"] != null)
				_connectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter, false);

            if (element["variable"] != null)
                _stVariable = element["variable"].InnerText;
            else
                ImportReporter.ReportError(reporter, Properties.Resources.ImportError_LD_CoilVariable_Missing);

			_storage = GraphicalXmlHelper.ReadPPXStorageModifierType(element, "storage", reporter);
			// Same parsing as in Contact: any text other than true, false, 1 or 0 throws out of
			// the constructor.
			if (element.HasAttribute("negated"))
				_negated = XmlConvert.ToBoolean(element.GetAttribute("negated"));
			
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Coil"/> 
        /// class with the specified information.
        /// </summary>
        /// <param name="position">Position of the graphical object.</param>
        /// <param name="addData">Describes tool specific data.</param>
        /// <param name="stDocumentation">Documentation of this object.</param>
        /// <param name="nLocalId">The local id of the graphical object.</param>
        /// <param name="nHeight">The height of the graphical object.</param>
        /// <param name="nWidth">The width of the graphical object.</param>
        /// <param name="stGlobalId">The global id of the graphical object.</param>
        /// <param name="connectionPointIn">Connection for a <see cref="Connection"/>.</param>
		/// <param name="connectionPointOut">Connection for a <see cref="Connection"/>.</param>
        /// <param name="stVariable">Specifies the coils variable.</param>
        /// <param name="storageModifier">Specifies the coils <see cref="StorageModifier"/>.</param>
		/// <param name="negated">Specifies if the coil is negated or not.</param>
        public Coil(
            Position position,
            AddData addData,
            string stDocumentation,
            ulong nLocalId,
            decimal nHeight,
            decimal nWidth,
            string stGlobalId,
            ConnectionPointIn connectionPointIn,
			ConnectionPointOut connectionPointOut,
            string stVariable,
            StorageModifier storageModifier,
			bool negated)
          : base(
              position,
              addData,
              stDocumentation,
              nLocalId,
              nHeight,
              nWidth,
              stGlobalId)
        {
            _connectionPointIn = connectionPointIn;
			_connectionPointOut = connectionPointOut;
            _stVariable = stVariable;
			_storage = storageModifier;
			_negated = negated;
        }

        /// <inheritdoc />
        public override bool IsTerminal(
            IGraphicalLanguage graphicalLanguage)
        {
            // A coil is terminal in every language, without looking at what it connects to.
            return true;
        }

        /// <inheritdoc />
        public override IEnumerable<Connection> GetInputConnections()
        {
            return _connectionPointIn == null ?
                null : _connectionPointIn.GetInputConnections();
        }

        /// <inheritdoc />
        public override T CreateImplementationPart<T>(
            IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        public ConnectionPointIn ConnectionPointIn
        {
            get { return _connectionPointIn; }
        }

        public bool Negated
        {
            get { return _negated; }
        }

        public StorageModifier Storage
        {
            get { return _storage; }
        }

        public string Variable
        {
            get
            {
                // Same fallback as Contact.Variable: an empty variable is replaced by the first
                // input connection's formal parameter, which may itself be null.
                if (String.IsNullOrEmpty(_stVariable))
                {
                    var q = GetInputConnections();
                    if (q != null && q.Any())
                        return q.First().FormalParameter;
                }

                return _stVariable;
            }
        }

        public bool Intermediate
        {
            get
            {
                // False is the result when the addData entry is missing, empty or not a boolean.
                bool intermediate = false;

                // The entry is looked up by its full data name in addData. A null AddData gives no
                // entry instead of an exception.
                var intermediateData = AddData != null ? AddData["http://www.3s-software.com/plcopenxml/ldintermediate"] : null;
                if (intermediateData != null)
                {
                    try
                    {
                        // The empty catch also covers an entry document with no root element,
                        // whose DocumentElement is null, so such an entry gives false instead of
                        // an exception.
                        intermediate = XmlConvert.ToBoolean(intermediateData.DocumentElement.InnerText);
                    }
                    catch
                    {
                    }
                }

                return intermediate;
            }
        }

        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // The coil element is written with negated and storage attributes only; unlike a
            // contact, it has no edge attribute.
            writer.WriteStartElement("coil");
            DumpAttributes(writer, false);
			writer.WriteAttributeString("negated",
				_negated.ToString(CultureInfo.InvariantCulture).ToLower());
            writer.WriteAttributeString("storage",
                _storage.ToString().ToLower());
            DumpPosition(writer);

            if (_connectionPointIn != null)
                _connectionPointIn.Dump(writer);

			// As with Contact, an output point is always written, using ConnectionPointOut.Empty
			// when none is stored.
			if (_connectionPointOut != null)
				_connectionPointOut.Dump(writer);
			else
				ConnectionPointOut.Empty.Dump(writer);
            

            writer.WriteElementString("variable",
                _stVariable == null ? string.Empty : _stVariable);

            DumpAddData(writer);
            DumpDocumentation(writer);
            writer.WriteEndElement();
        }
		/// <summary>
		/// Same values as Contact.Empty: a relative position of (0,0), an empty expression and an
		/// empty global id. Dump above uses ConnectionPointOut.Empty instead.
		/// </summary>
		public static readonly ConnectionPointOut Empty = new ConnectionPointOut(
			new Position(0, 0),
			String.Empty,
			null,
			String.Empty,
			null);
    }

    [System.Diagnostics.DebuggerDisplay("Comment {_stContent}, Id = {LocalId}")]
    public class Comment : CommonObjectBase
    {
        /// <summary>
        /// Null when the content child was missing, which is reported during reading.
        /// </summary>
        private string _stContent;

        /// <summary>
        /// Initializes a new instance of the <see cref="Comment"/> 
        /// class with the contents of the specified XmlElement.
        /// </summary>
        /// <param name="element">System.Xml.XmlElement to read from</param>
        /// <param name="reporter">The error reporter.</param>
        /// <param name="bRequiresGeometrics">Specifies if the given element should contain 
        /// all geometrical information.</param>
        public Comment(
            XmlElement element,
            object reporter,
            bool bRequiresGeometrics)
          : base(element, reporter, bRequiresGeometrics)
        {
            // The content is read as formatted text through the shared helper, and Dump writes it
            // back through the matching helper.
            if (element["content"] != null)
                _stContent =
                    GraphicalXmlHelper.ReadPPXFormattedText(element["content"]);
            else
                ImportReporter.ReportError(
                    reporter,
                    Properties.Resources.ImportError_Comment_ContentMissing);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Comment"/> 
        /// class with the specified information.
        /// </summary>
        /// <param name="position">Position of the graphical object.</param>
        /// <param name="addData">Describes tool specific data.</param>
        /// <param name="stDocumentation">Documentation of this object.</param>
        /// <param name="nLocalId">The local id of the graphical object.</param>
        /// <param name="nHeight">The height of the graphical object.</param>
        /// <param name="nWidth">The width of the graphical object.</param>
        /// <param name="stGlobalId">The global id of the graphical object.</param>
        /// <param name="stContent">Specifies the content text of the comment.</param>
        public Comment(
            Position position,
            AddData addData,
            string stDocumentation,
            ulong nLocalId,
            decimal nHeight,
            decimal nWidth,
            string stGlobalId,
            string stContent)
          : base(
              position,
              addData,
              stDocumentation,
              nLocalId,
              nHeight,
              nWidth,
              stGlobalId)
        {
            _stContent = stContent;
        }

        /// <inheritdoc />
        public override bool IsTerminal(
            IGraphicalLanguage graphicalLanguage)
        {
            // Comments are always terminal and take part in no connection.
            return true;
        }

        /// <inheritdoc />
        public override IEnumerable<Connection> GetInputConnections()
        {
            // Returning null is skipped by Contact.IsTerminal and by other callers that check for
            // null.
            return null;
        }

        public string Content
        {
            get { return _stContent; }
        }

        /// <inheritdoc />
        public override T CreateImplementationPart<T>(
            IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("comment");
            // The flag passed here is true, while Contact and Coil pass false.
            DumpAttributes(writer, true);
            DumpPosition(writer);

            GraphicalXmlHelper.WritePPXFormattedText(writer,
                "content", _stContent);

            DumpAddData(writer);
            DumpDocumentation(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Common base of the graphical objects shared by the graphical languages.
    /// </summary>
    public abstract class CommonObjectBase : GraphicalObjectBase
    {
        /// <summary>
        /// Both constructors only forward their arguments to GraphicalObjectBase; the class adds no
        /// state of its own.
        /// </summary>
        public CommonObjectBase(XmlElement element, object reporter, bool bRequiresGeometrics)
          : base(element, reporter, bRequiresGeometrics)
        {
        }

        public CommonObjectBase(
            Position position,
            AddData addData,
            string stDocumentation,
            ulong nLocalId,
            decimal nHeight,
            decimal nWidth,
            string stGlobalId)
          : base(
              position,
              addData,
              stDocumentation,
              nLocalId,
              nHeight,
              nWidth,
              stGlobalId)
        {
        }
    }
}
