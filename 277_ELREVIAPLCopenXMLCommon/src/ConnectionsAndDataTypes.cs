using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Defines a connected object.
    /// <para>
    /// Type in ldmlobjects_v2_3.xsd is called "connection"
    /// </para>
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// Position list of the connection path; it stays null rather than empty when no position
        /// children exist.
        /// </summary>
        private IList<Position> _positions;
        private AddData _addData;
        private string _stGlobalId;
        private ulong _nRefLocalId;
        private string _stFormalParameter;
        /// <summary>
        /// Backing field of BranchId; the getter overwrites it on every read.
        /// </summary>
        private ulong branchId;

        #region Constructors

        /// <summary>
		/// Initializes a new instance of the <see cref="Connection"/> 
        /// class with the contents of the specified XmlElement.
        /// </summary>
        /// <param name="element">System.Xml.XmlElement to read from</param>
        /// <param name="reporter">The error reporter.</param>
        public Connection(XmlElement element, object reporter)
        {
            // Both arguments are required here, unlike Data, which accepts a null reporter.
            if (element == null)
                throw new ArgumentNullException("element");
            if (reporter == null)
                throw new ArgumentNullException("reporter");

            _positions = null;
            // Only direct child elements named "position" are taken, in document order.
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element
                    && node.Name == "position")
                {
                    Position pos =
                        new Position((XmlElement)node, reporter);

                    if (_positions == null)
                        _positions =
                            new List<Position>();

                    _positions.Add(pos);
                }
            }

			if (element["addData"] != null)
				_addData = new AddData(element["addData"], reporter);
			
			if (element.HasAttribute("globalId"))
				_stGlobalId = element.GetAttribute("globalId");

            // A missing or unparseable refLocalId is reported and leaves the id at 0, so the
            // connection then points at local id 0.
            if (element.HasAttribute("refLocalId"))
            {
                try
                {
                    _nRefLocalId =
                        XmlConvert.ToUInt64(
                          element.GetAttribute("refLocalId"));
                }
                catch
                {
                    ImportReporter.ReportError(
                        reporter,
                        Properties.Resources.ImportError_Connection_RefLocalIdMalformed);
                }
            }
            else
                ImportReporter.ReportError(
                    reporter,
                    Properties.Resources.ImportError_Connection_RefLocalIdMissing);

            // Without the attribute the formal parameter stays null and Dump omits it.
            if (element.HasAttribute("formalParameter"))
                _stFormalParameter =
                    element.GetAttribute("formalParameter");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Connection"/> 
        /// class with the specified information.
        /// </summary>
        /// <param name="positions">Specifies the positions, this connection 
        /// relies on. The first <see cref="Position"/> instance represents an absolute position</param>
        /// <param name="addData">Describes tool specific data.</param>
        /// <param name="stGlobalId">The global id of this connection.</param>
        /// <param name="nRefLocalId">Specifies the local id of the connected object.</param>
        /// <param name="stFormalParameter">Specifies the formal parameter or NULL.</param>
        public Connection(
            IList<Position> positions,
            AddData addData,
            string stGlobalId,
            ulong nRefLocalId,
            string stFormalParameter)
        {			
			_positions = positions;
			_addData = addData;
			_stGlobalId = stGlobalId;
			_nRefLocalId = nRefLocalId;
			_stFormalParameter = stFormalParameter;
        }
        #endregion

        #region Public Properties

        public IList<Position> Positions
        {
            get { return _positions; }
        }

        public ulong RefLocalId
        {
            get { return _nRefLocalId; }
        }

        public string FormalParameter
        {
            get { return _stFormalParameter; }
        }

        /// <summary>
        /// The getter reads the ldbranchid entry from addData; when addData or that entry is
        /// missing it returns the stored value, and a non-numeric value throws a
        /// FormatException.
        /// </summary>
        public ulong BranchId
        {
            get
            {
                XmlDocument branchIdData = _addData != null ? _addData[Connection.DataNameBranchId] : null;
                // The stored value is replaced when the entry exists, so a value set through the
                // setter is only kept while addData holds no branch id.
                if (branchIdData != null && branchIdData.DocumentElement != null)
                    branchId = XmlConvert.ToUInt64(branchIdData.DocumentElement.InnerText);
                return branchId;
            }
            set
            {
                branchId = value;
            }
        }

        #endregion

        public void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("connection");
            // The reference id is always written, even when it is 0 after a failed import.
            if (_stGlobalId != null)
                writer.WriteAttributeString("globalId", _stGlobalId);
            writer.WriteAttributeString("refLocalId",
                XmlConvert.ToString(_nRefLocalId));
            if (_stFormalParameter != null)
                writer.WriteAttributeString("formalParameter", _stFormalParameter);

            if (_positions != null)
            {
                foreach (Position pos in _positions)
                    pos.Dump(writer, "position");
            }

            if (_addData != null)
                _addData.Dump(writer);

            writer.WriteEndElement();			
        }

		/// <summary>
		/// Data name for the addData element
		/// </summary>
        public static readonly string DataNameBranchId = "http://www.3s-software.com/plcopenxml/ldbranchid";
    };

    /// <summary>
    /// Input point of an object; it holds either a list of connections or a single expression,
    /// never both.
    /// </summary>
    public class ConnectionPointIn
    {
        private Position _relPosition;
        private IConnectionsOrExpression _connectionsOrExpression;
        private AddData _addData;
        private string _stGlobalId;

        public ConnectionPointIn(XmlElement element, object reporter)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (reporter == null)
                throw new ArgumentNullException("reporter");

            if (element["relPosition"] != null)
                _relPosition = new Position(element["relPosition"], reporter);

            // Both start null so the loop can tell which form was seen first.
            List<Connection> lstConnection = null;
            string stExpression = null;
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    switch (node.Name)
                    {
                        case "connection":
                            // A connection after an expression is reported and skipped; the
                            // expression is kept.
                            if (stExpression != null)
                                ImportReporter.ReportError(
                                    reporter,
                                    Properties.Resources.ImportError_ConnectionPointIn_ConnectionUnexpected);
                            else
                            {
                                Connection connection =
                                    new Connection((XmlElement)node, reporter);

                                if (lstConnection == null)
                                    lstConnection =
                                        new List<Connection>();

                                lstConnection.Add(connection);
                            }
                            break;
                        case "expression":
                            // A second expression, or an expression after connections, is reported
                            // and dropped; the first form seen wins.
                            if (stExpression != null)
                                ImportReporter.ReportError(
                                    reporter,
                                    Properties.Resources.ImportError_ConnectionPointIn_ExpressionUnexpected1);
                            else if (lstConnection != null)
                                ImportReporter.ReportError(
                                    reporter,
                                    Properties.Resources.ImportError_ConnectionPointIn_ExpressionUnexpected2);
                            else
                                stExpression = node.InnerText;
                            break;
                        default:
                            break;
                    };
                }
            }

            // With neither form present the point has no source and GetInputConnections returns
            // null.
            if (lstConnection != null)
                _connectionsOrExpression = new Connections(lstConnection);
            else if (stExpression != null)
                _connectionsOrExpression = new Expression(stExpression);

            if (element["addData"] != null)
                _addData = new AddData(element["addData"], reporter);

            if (element.HasAttribute("globalId"))
                _stGlobalId = element.GetAttribute("globalId");
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ConnectionPointIn"/> class 
        /// with the specified information.
        /// </summary>
        /// <param name="relPosition">The relative Position of the connection from the top
        /// left corner of the graphical object to which the connection is attached.</param>
        /// <param name="connectionsOrExpression">Either a connection or an expression.</param>
        /// <param name="addData">Describes tool specific data.</param>
        /// <param name="stGlobalId">The global id of this connection.</param>
        public ConnectionPointIn(
            Position relPosition,
            IConnectionsOrExpression connectionsOrExpression,
            AddData addData,
            string stGlobalId)
        {
            _relPosition = relPosition;
            _connectionsOrExpression = connectionsOrExpression;
            _addData = addData;
            _stGlobalId = stGlobalId;
        }

        /// <summary>
        /// Gets the input connections.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Connection> GetInputConnections()
        {
            // Returns null, not an empty sequence, when no connections or expression exist;
            // callers check for null.
            return _connectionsOrExpression == null ?
                null : _connectionsOrExpression.GetInputConnections();
        }

        public IConnectionsOrExpression ConnectionsOrExpression
        {
            get { return _connectionsOrExpression; }
        }

        public Position RelPosition
        {
            get { return _relPosition; }
        }

        /// <summary>
        /// Writes globalId, relPosition, the connections or expression, then addData.
        /// </summary>
        public void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("connectionPointIn");

            if (_stGlobalId != null)
                writer.WriteAttributeString("globalId", _stGlobalId);

            if (_relPosition != null)
                _relPosition.Dump(writer, "relPosition");

            if (_connectionsOrExpression != null)
                _connectionsOrExpression.Dump(writer);

            if (_addData != null)
                _addData.Dump(writer);

            writer.WriteEndElement();
        }
    };

    /// <summary>
    /// Output point; when the action flag is set it is written as "connectionPointOutAction"
    /// instead of "connectionPointOut".
    /// </summary>
    public class ConnectionPointOut
    {
        private Position _relPosition;
        private string _stExpression;
        private AddData _addData;
        private string _stGlobalId;
        private string _stFormalParameter;
        private bool _bAction;

		public ConnectionPointOut(
            XmlElement element,
            object reporter,
			bool bFormalParameterRequired,
			bool bAction = false)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (reporter == null)
                throw new ArgumentNullException("reporter");

			_bAction = bAction;
            if (element["relPosition"] != null)
                _relPosition = new Position(element["relPosition"],
                  reporter);

            if (element["expression"] != null)
                _stExpression = element["expression"].InnerText;

            if (element["addData"] != null)
                _addData = new AddData(element["addData"], reporter);

            if (element.HasAttribute("globalId"))
                _stGlobalId = element.GetAttribute("globalId");

            // A missing formalParameter is only reported when the caller requires one; otherwise
            // it stays null.
            if (element.HasAttribute("formalParameter"))
                _stFormalParameter =
                    element.GetAttribute("formalParameter");
            else if (bFormalParameterRequired)
                ImportReporter.ReportError(
                    reporter,
                    Properties.Resources.ImportError_FormalParameterForConnectionPointOutMissing);
        }

		/// <summary>
        /// Initializes a new instance of the <see cref="ConnectionPointOut"/> 
        /// class with the specified information.
        /// </summary>
        /// <param name="relPosition">The relative Position of the connection from the top
        /// left corner of the graphical object to which the connection is attached.</param>
        /// <param name="stExpression">Expression to use for the connection.</param>
        /// <param name="addData">Describes tool specific data.</param>
        /// <param name="stGlobalId">The global id of this connection.</param>
        /// <param name="stFormalParameter">Specifies the formal parameter or NULL.</param>
		/// <param name="bAction">Specifies if this is an action or not.</param>
        public ConnectionPointOut(
            Position relPosition,
            string stExpression,
            AddData addData,
            string stGlobalId,
            string stFormalParameter,
		    bool bAction = false)
        {
            _relPosition = relPosition;
            _stExpression = stExpression;
            _addData = addData;
            _stGlobalId = stGlobalId;
            _stFormalParameter = stFormalParameter;
			_bAction = bAction;
        }

        public string Expression
        {
            get { return _stExpression; }
        }

        public Position RelPosition
        {
            get { return _relPosition; }
        }

        public string FormalParameter
        {
            get { return _stFormalParameter; }
        }
		public bool Action
		{
			get { return _bAction; }
		}

		public void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

			if (_bAction)
				writer.WriteStartElement("connectionPointOutAction");
			else
				writer.WriteStartElement("connectionPointOut");
            // An empty formal parameter is omitted just like null, so an empty string does not
            // survive a round trip.
            if (!String.IsNullOrEmpty(_stFormalParameter))
                writer.WriteAttributeString("formalParameter", _stFormalParameter);

            if (_stGlobalId != null)
                writer.WriteAttributeString("globalId", _stGlobalId);

            if (_relPosition != null)
                _relPosition.Dump(writer, "relPosition");

            if (_stExpression != null)
                writer.WriteElementString("expression", _stExpression);

            if (_addData != null)
                _addData.Dump(writer);

            writer.WriteEndElement();
        }
		/// <summary>
		/// Shared instance with every field null, written by Contact and Coil when no output point
		/// exists; it produces an element with no attributes or children.
		/// </summary>
		public static readonly ConnectionPointOut Empty = new ConnectionPointOut(
			null,
			null,
			null,
			null,
			null,
			false);
    }

	/// <summary>
	/// Output point that always requires a formal parameter on import and is always written as an
	/// action element.
	/// </summary>
	public class ConnectionPointOutAction : ConnectionPointOut
	{
		public ConnectionPointOutAction(XmlElement element, object reporter) :
			base(element, reporter, true, true)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectionPointOut"/> 
		/// class with the specified information.
		/// </summary>
		/// <param name="relPosition">The relative Position of the connection from the top
		/// left corner of the graphical object to which the connection is attached.</param>
		/// <param name="stExpression">Expression to use for the connection.</param>
		/// <param name="addData">Describes tool specific data.</param>
		/// <param name="stGlobalId">The global id of this connection.</param>
		/// <param name="stFormalParameter">Specifies the formal parameter or NULL.</param>
		public ConnectionPointOutAction(
			Position relPosition,
			string stExpression,
			AddData addData,
			string stGlobalId,
			string stFormalParameter)
			: base(relPosition, stExpression, addData, stGlobalId, stFormalParameter, true)
		{

		}
	}

    /// <summary>
    /// Connection-list form of an input point; the list is required and stays non-null.
    /// </summary>
    public class Connections : IConnectionsOrExpression
    {
        private IList<Connection> _connections;

        public Connections(IList<Connection> connections)
        {
            if (connections == null)
                throw new ArgumentNullException("connections");

            _connections = connections;
        }

        public IList<Connection> GetInputConnections()
        {
            return _connections;
        }

        public void Dump(XmlWriter writer)
        {
            if (_connections != null)
            {
                foreach (Connection connection in _connections)
                    connection.Dump(writer);
            }
        }
    }

    /// <summary>
    /// Named connector that takes an input and never counts as terminal.
    /// </summary>
    public class Connector : CommonObjectBase
    {
        private ConnectionPointIn _connectionPointIn;
        private string _stName;

        /// <summary>
        /// Initializes a new instance of the <see cref="Connector"/> 
        /// class with the contents of the specified XmlElement.
        /// </summary>
        /// <param name="element">System.Xml.XmlElement to read from</param>
        /// <param name="reporter">The error reporter.</param>
        /// <param name="bRequiresGeometrics">Specifies if the given element should contain 
        /// all geometrical information.</param>
        public Connector(XmlElement element, object reporter, bool bRequiresGeometrics)
            : base(element, reporter, bRequiresGeometrics)
        {
            if (element["connectionPointIn"] != null)
                _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);

            // A missing name is reported; Dump then writes an empty name attribute.
            if (element.HasAttribute("name"))
                _stName = element.GetAttribute("name");
            else
                ImportReporter.ReportError(
                    reporter, Properties.Resources.ImportError_Connector_NameMissing);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Connector"/> 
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
        /// <param name="stName">Specifies the connectors name.</param>
        public Connector(
            Position position,
            AddData addData,
            string stDocumentation,
            ulong nLocalId,
            decimal nHeight,
            decimal nWidth,
            string stGlobalId,
            ConnectionPointIn connectionPointIn,
            string stName)
            : base(position, addData, stDocumentation,
            nLocalId, nHeight, nWidth, stGlobalId)
        {
            _connectionPointIn = connectionPointIn;
            _stName = stName;
        }

        /// <inheritdoc />
        public override bool IsTerminal(IGraphicalLanguage graphicalLanguage)
        {
            return false;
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

        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("connector");
            DumpAttributes(writer, false);
            writer.WriteAttributeString("name", _stName == null ? string.Empty : _stName);
            DumpPosition(writer);

            if (_connectionPointIn != null)
                _connectionPointIn.Dump(writer);

            DumpAddData(writer);
            DumpDocumentation(writer);
            writer.WriteEndElement();
        }
    }
}
