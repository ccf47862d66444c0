/*
 * An SFC transition with an incoming point, an optional outgoing point, a condition point and a
 * priority. The parsing constructor keeps a condition only when it is given as a connection point.
 * Reference and inline conditions are reported as warnings and dropped, and any other child is
 * reported as an error. Dump wraps the condition point in a condition element.
 */
using System;
using System.Xml;
namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Represents a transition in a Sequential Function Chart (SFC).
    /// </summary>
    public class Transition
      : SFCObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Transition"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="reporter">The reporter.</param>
        /// <param name="bRequiresGeometrics">if set to <see langword="true"/> [b requires geometrics].</param>
        public Transition( XmlElement element, object reporter, bool bRequiresGeometrics )
          : base( element, reporter, bRequiresGeometrics )
        {
            if( element[ "connectionPointIn" ] != null )
                _connectionPointIn = new ConnectionPointIn( element[ "connectionPointIn" ], reporter );
            if( element[ "connectionPointOut" ] != null )
                _connectionPointOut = new ConnectionPointOut( element[ "connectionPointOut" ], reporter, false, false );

            if( element[ "condition" ] != null )
            {
                // Every element child is examined. If several connectionPointIn children appear,
                // the last one replaces the earlier ones.
                foreach( XmlNode condition in element[ "condition" ].ChildNodes )
                {
                    if( condition.NodeType == XmlNodeType.Element )
                    {
                        switch( condition.Name )
                        {
                            case "connectionPointIn":
                                _conditionConnectionPointIn = new ConnectionPointIn( (XmlElement)condition, reporter );
                                break;
                            case "reference":
                                ImportReporter.ReportWarning( reporter, Properties.Resources.ImportWarning_Reference_ConditionIgnored );
                                break;
                            case "inline":
                                ImportReporter.ReportWarning( reporter, Properties.Resources.ImportWarning_Inline_ConditionIgnored );
                                break;
                            default:
                                ImportReporter.ReportError( reporter, Properties.Resources.ImportError_ConditionMalformed );
                                break;
                        }
                    }
                }
            }

            if( element.HasAttribute( "priority" ) )
            {
                try
                {
                    // A malformed priority is reported and leaves the priority at 0.
                    _ulPriority = XmlConvert.ToUInt64( element.GetAttribute( "priority" ) );
                }
                catch
                {
                    ImportReporter.ReportError( reporter, Properties.Resources.ImportError_Transition_PriorityMalformed );
                }
            }
        }


        public Transition( Position position, AddData addData,
          string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
          ConnectionPointIn connectionPointIn, ConnectionPointIn conditionConnectionPointIn,
          ulong nExecutionOrder )
          : base( position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder )
        {
            _connectionPointIn = connectionPointIn;
            _conditionConnectionPointIn = conditionConnectionPointIn;
        }


        /// <summary>
        /// Returns only the main incoming connections. Wiring that feeds the condition is available
        /// through GetConditionConnections.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Connection> GetInputConnections()
        {
			return _connectionPointIn != null ? _connectionPointIn.GetInputConnections() : null;
        }


        public ConnectionPointIn GetConditionConnections
        {
            get { return _conditionConnectionPointIn; }
        }


        public override T CreateImplementationPart<T>( IImplementationPartFactory<T> factory )
        {
            return factory.CreateImplementationPart( this );
        }


        public override void Dump( XmlWriter writer )
        {
            if( writer == null )
                throw new ArgumentNullException( "writer" );

            writer.WriteStartElement( "transition" );
            DumpAttributes( writer, false/*bWidthHeightRequired*/ );
            DumpPosition( writer );

            if( _connectionPointIn != null )
                _connectionPointIn.Dump( writer );
            if( _connectionPointOut != null )
                _connectionPointOut.Dump( writer );
            // The condition point is written inside its own condition element, the same wrapper
            // the parser reads from.
            if( _conditionConnectionPointIn != null )
            {
                writer.WriteStartElement( "condition" );
                _conditionConnectionPointIn.Dump( writer );
                writer.WriteEndElement(); //condition
            }

            DumpAddData( writer );
            DumpDocumentation( writer );
            writer.WriteEndElement(); //transition
        }


        private ConnectionPointIn _connectionPointIn;
        private ConnectionPointOut _connectionPointOut;
        private ConnectionPointIn _conditionConnectionPointIn;
        private ulong _ulPriority;
    }
}
