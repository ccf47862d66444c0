/*
 * Models two PLCopen XML graphical objects, a left power rail and an output variable, each built
 * either by parsing an XmlElement or from explicit values. When parsing, a missing or malformed
 * part is passed to the reporter instead of throwing, and the affected field keeps its default.
 * The other graph code uses GetInputConnections and IsTerminal to walk the wiring between objects.
 * CreateImplementationPart hands each object to an implementation factory. Dump writes the object
 * back as XML, producing its attributes first and then its child elements in a fixed sequence.
 */
using System;
using System.Linq;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Represents a line of one or several LD contacts and/or coils, linked by a left power rail.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("LeftPowerRail. Id = {LocalId}")]
    public class LeftPowerRail
      : CommonObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LeftPowerRail"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="reporter">The reporter.</param>
        /// <param name="bRequiresGeometrics">if set to <see langword="true"/> [b requires geometrics].</param>
        public LeftPowerRail( XmlElement element, object reporter, bool bRequiresGeometrics )
          : base( element, reporter, bRequiresGeometrics )
        {
            // The outgoing connection point is optional when parsing. If the element has none, the
            // field stays null and Dump writes the shared empty placeholder in its place.
            if( element[ "connectionPointOut" ] != null )
                _connectionPointOut = new ConnectionPointOut( element[ "connectionPointOut" ], reporter, true, false );
        }


        public LeftPowerRail( Position position, AddData addData,
          string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
          ulong nExecutionOrder,
          ConnectionPointIn connectionPointIn, ConnectionPointOut connectionPointOut )
          : base( position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId )
        {
            // Either point may be null. Every member that reads these fields checks for null
            // first.
            _connectionPointIn = connectionPointIn;
            _connectionPointOut = connectionPointOut;
        }


        /// <summary>
        /// A single shared, read-only placeholder connection point with a zero position. It is
        /// created once when the type is first used.
        /// </summary>
        public static readonly ConnectionPointOut Empty = new ConnectionPointOut( Position.Empty, string.Empty/*stGlobalId*/, null/*addData*/, string.Empty/*stDocumentation*/, "none", false/*redundant*/ );


        /// <summary>
        /// A left power rail is never reported as terminal, whatever the graph contains.
        /// </summary>
        public override bool IsTerminal( IGraphicalLanguage graphicalLanguage )
        {
            return false;
        }


        /// <summary>
        /// Returns null rather than an empty sequence when there is no incoming point, so callers
        /// must test for null before enumerating.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Connection> GetInputConnections()
        {
            return _connectionPointIn != null ? _connectionPointIn.GetInputConnections() : null;
        }


        /// <summary>
        /// Passes this with its static type LeftPowerRail, so the compiler picks the factory
        /// overload for this exact type.
        /// </summary>
        public override T CreateImplementationPart<T>( IImplementationPartFactory<T> factory )
        {
            return factory.CreateImplementationPart( this );
        }


        public ConnectionPointIn ConnectionPointIn
        {
            get { return _connectionPointIn; }
        }


        /// <summary>
        /// Each child is written only after the attributes and position are out. The sequence below
        /// fixes the order of children in the output, so moving a step reorders the XML that is
        /// produced.
        /// </summary>
        public override void Dump( XmlWriter writer )
        {
            if( writer == null )
                throw new ArgumentNullException( "writer" );

            writer.WriteStartElement( "leftPowerRail" );
            DumpAttributes( writer, false/*bWidthHeightRequired*/ );
            DumpPosition( writer );

            if( _connectionPointIn != null )
                _connectionPointIn.Dump( writer );

            // The output always contains a connectionPointOut child. If none was read or given,
            // the placeholder is written instead.
            if( _connectionPointOut != null )
                _connectionPointOut.Dump( writer );
            else
                ConnectionPointOut.Empty.Dump( writer );

            DumpAddData( writer );
            DumpDocumentation( writer );
            writer.WriteEndElement(); //leftPowerRail
        }


        private ConnectionPointIn _connectionPointIn;
        private ConnectionPointOut _connectionPointOut;
    }


    /// <summary>
    /// An FBD output variable. It has one incoming connection point and an expression naming its
    /// target, plus negation, edge and storage modifiers.
    /// </summary>
    public class OutVariable
      : FBDObjectBase
    {
        public ConnectionPointIn ConnectionPointIn
        {
            get { return _connectionPointIn; }
        }


        public string Expression
        {
            get { return _stExpression; }
        }


        public bool Negated
        {
            get { return _bNegated; }
        }


        public EdgeModifier Edge
        {
            get { return _edge; }
        }


        public StorageModifier Storage
        {
            get { return _storage; }
        }


        /// <summary>
        /// Parsing constructor. A missing expression is reported and leaves the expression null. A
        /// malformed negated attribute is reported and leaves negation false.
        /// </summary>
        public OutVariable( XmlElement element, object reporter, bool bRequiresGeometrics )
          : base( element, reporter, bRequiresGeometrics )
        {
            if( element[ "connectionPointIn" ] != null )
                _connectionPointIn = new ConnectionPointIn( element[ "connectionPointIn" ], reporter );

            if( element[ "expression" ] != null )
                _stExpression = element[ "expression" ].InnerText;
            else
                ImportReporter.ReportError( reporter, Properties.Resources.ImportError_OutVariable_ExpressionMissing );

            if( element.HasAttribute( "negated" ) )
            {
                try
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; any other text
                    // throws and is caught below.
                    _bNegated = XmlConvert.ToBoolean( element.GetAttribute( "negated" ) );
                }
                catch
                {
                    ImportReporter.ReportError( reporter, Properties.Resources.ImportError_OutVariable_NegatedMalformed );
                }
            }

            // The edge and storage modifiers are read by the shared helper, which receives the
            // reporter so it can report its own errors.
            _edge = GraphicalXmlHelper.ReadPPXEdgeModifierType( element, "edge", reporter );
            _storage = GraphicalXmlHelper.ReadPPXStorageModifierType( element, "storage", reporter );
        }


        public OutVariable( Position position, AddData addData,
          string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
          ulong nExecutionOrder,
          ConnectionPointIn connectionPointIn, string stExpression, bool bNegated,
          EdgeModifier edge, StorageModifier storage )
          :
          base( position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder )
        {
            _connectionPointIn = connectionPointIn;
            _stExpression = stExpression;
            _bNegated = bNegated;
            _edge = edge;
            _storage = storage;
        }


        /// <summary>
        /// Only the first input connection is examined. The result is false only when that
        /// connection's source is a Block and the connection's formal parameter matches one of the
        /// block's in-out variables, ignoring case. Example: a connection with formal parameter "Q"
        /// from a block that has an in-out variable "q" gives false. Having no connection, a
        /// non-block source, or no match all give true.
        /// </summary>
        public override bool IsTerminal( IGraphicalLanguage graphicalLanguage )
        {
            System.Collections.Generic.IEnumerable<Connection> connections = GetInputConnections();
            Connection connection = connections != null ? connections.FirstOrDefault() : null;
            if( connection != null )
            {
                ulong nID = connection.RefLocalId;
                // Resolves the source object by the local id the connection refers to. If the
                // result is not a Block, the checks below are skipped.
                GraphicalObjectBase connectedObject = graphicalLanguage[nID];
                if( connectedObject is Block )
                {
                    System.Collections.Generic.IList<BoxInOutVariable> inOutVariables = ( connectedObject as Block ).InOutVariables;
                    if( inOutVariables != null )
                    {
                        foreach( BoxInOutVariable variable in inOutVariables )
                        {
                            if( 0 == string.Compare( variable.FormalParameter, connection.FormalParameter, StringComparison.OrdinalIgnoreCase ) )
                                return false;
                        }
                    }
                }
            }

            return true;
        }


        public override System.Collections.Generic.IEnumerable<Connection> GetInputConnections()
        {
            return _connectionPointIn != null ? _connectionPointIn.GetInputConnections() : null;
        }


        public override T CreateImplementationPart<T>( IImplementationPartFactory<T> factory )
        {
            return factory.CreateImplementationPart( this );
        }


        /// <summary>
        /// True only when the ldintermediate AddData entry exists and its root text parses with
        /// XmlConvert.ToBoolean. Example: "1" gives true. A missing entry or unparsable text such
        /// as "yes" gives false.
        /// </summary>
        public bool Intermediate
        {
            get
            {
                bool bIntermediate = false;

                System.Xml.XmlDocument intermediateDataDoc = this.AddData != null ? this.AddData[ "http://www.3s-software.com/plcopenxml/ldintermediate" ] : null;
                if( intermediateDataDoc != null )
                {
                    try
                    {
                        bIntermediate = XmlConvert.ToBoolean( intermediateDataDoc.DocumentElement.InnerText );
                    }
                    catch
                    {
                        // continue with bIntermediate == false
                    }
                }

                return bIntermediate;
            }
        }


        public override void Dump( XmlWriter writer )
        {
            if( writer == null )
                throw new ArgumentNullException( "writer" );

            writer.WriteStartElement( "outVariable" );
            DumpAttributes( writer, false/*bWidthHeightRequired*/ );
            // The negated attribute is written only when it is true, so an absent attribute and
            // "false" come out the same.
            if( _bNegated )
                writer.WriteAttributeString( "negated", "true" );

            GraphicalXmlHelper.WritePPXEdgeModifierType( writer, "edge", _edge );
            GraphicalXmlHelper.WritePPXStorageModifierType( writer, "storage", _storage );

            DumpPosition( writer );

            if( _connectionPointIn != null )
                _connectionPointIn.Dump( writer );

            // The expression element is always written. A null expression is written as empty
            // text.
            writer.WriteElementString( "expression", _stExpression != null ? _stExpression : string.Empty );

            DumpAddData( writer );
            DumpDocumentation( writer );
            writer.WriteEndElement(); //outVariable
        }


        private ConnectionPointIn _connectionPointIn;
        private string _stExpression;
        private bool _bNegated;
        private EdgeModifier _edge;
        private StorageModifier _storage;
    }
}
