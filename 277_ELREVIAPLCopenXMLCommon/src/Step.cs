/*
 * A Sequential Function Chart step. It holds its name, whether it is the initial step, an incoming
 * point, an outgoing point and an action outgoing point. The parsing constructor reports missing
 * or malformed attributes. It does not keep negation: a negated step is reported and imported
 * without it. The value constructor always creates its own outgoing point. Dump writes the
 * optional points only when they are present.
 */
using System;
using System.Xml;
namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Represents a step in a Sequential Function Chart (SFC)
    /// </summary>
    public class Step
      : SFCObjectBase
    {
        /// <summary>Initializes a new instance of the Step class</summary>
        /// <param name="element">The XML element to parse</param>
        /// <param name="reporter">The object that will summarize the errors encountered during XML parsing</param>
        /// <param name="bRequiresGeometrics">if set to <see langword="true"/> [b requires geometrics].</param>
        public Step( XmlElement element, object reporter, bool bRequiresGeometrics )
          : base( element, reporter, bRequiresGeometrics )
        {
            if( element[ "connectionPointIn" ] != null )
                _connectionPointIn = new ConnectionPointIn( element[ "connectionPointIn" ], reporter );
            if( element[ "connectionPointOut" ] != null )
                _connectionPointOut = new ConnectionPointOut( element[ "connectionPointOut" ], reporter, true, false );
            if( element[ "connectionPointOutAction" ] != null )
                _connectionPointOutAction = new ConnectionPointOutAction( element[ "connectionPointOutAction" ], reporter );

            // A missing initialStep attribute means false. A malformed one is reported and also
            // leaves false.
            if( element.HasAttribute( "initialStep" ) )
            {
                try
                {
                    _bInitialStep = XmlConvert.ToBoolean( element.GetAttribute( "initialStep" ) );
                }
                catch
                {
                    ImportReporter.ReportError( reporter, Properties.Resources.ImportError_Step_InitialStepMalformed );
                }
            }
            else
            {
                _bInitialStep = false;
            }

            // The name is required. When it is missing, an error is reported and the name stays
            // null, which Dump then writes as an empty string.
            if( element.HasAttribute( "name" ) )
                _stName = element.GetAttribute( "name" );
            else
                ImportReporter.ReportError( reporter, Properties.Resources.ImportError_StepNameMissing );

            if( element.HasAttribute( "negated" ) )
            {
                try
                {
                    // Negation is only checked, never stored. A true value is reported as ignored,
                    // and a false value is accepted silently.
                    if( XmlConvert.ToBoolean( element.GetAttribute( "negated" ) ) )
                        ImportReporter.ReportError( reporter, Properties.Resources.ImportWarning_StepNegationIgnored );
                }
                catch
                {
                    ImportReporter.ReportError( reporter, Properties.Resources.ImportError_Step_NegatedMalformed );
                }
            }
        }


        /// <summary>
        /// There is no parameter for the outgoing point, because it is always created below.
        /// </summary>
        public Step( Position position, AddData addData,
          string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
          ConnectionPointIn connectionPointIn,
          ConnectionPointOutAction connectionPointOutAction, string stName, bool bInitialStep, ulong nExecutionOrder )
          : base( position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder )
        {
            _connectionPointIn = connectionPointIn;
            _stName = stName;
            _bInitialStep = bInitialStep;
            // SFC steps in this mode of use do not refer other objects, use only step name (in Actions and transitions).
            _connectionPointOut = new ConnectionPointOut( null, null, null, null, "sfc", false );
            _connectionPointOutAction = connectionPointOutAction;
        }


        /// <summary>
        /// Returns the action point under its base type ConnectionPointOut, which the assignment
        /// needs to compile.
        /// </summary>
        public ConnectionPointOut ConnectionPointOutAction
        {
            get { return _connectionPointOutAction; }
        }


        public string Name
        {
            get { return _stName; }
        }


        public bool IsInitial
        {
            get { return _bInitialStep; }
        }


        public override System.Collections.Generic.IEnumerable<Connection> GetInputConnections()
        {
            return _connectionPointIn != null ? _connectionPointIn.GetInputConnections() : null;
        }


        public override T CreateImplementationPart<T>( IImplementationPartFactory<T> factory )
        {
            return factory.CreateImplementationPart( this );
        }


        public override void Dump( XmlWriter writer )
        {
            if( writer == null )
                throw new ArgumentNullException( "writer" );

            writer.WriteStartElement( "step" );
            DumpAttributes( writer, false/*bWidthHeightRequired*/ );
            // initialStep is written only when it is true. The name attribute is always written.
            if( _bInitialStep )
                writer.WriteAttributeString( "initialStep", "true" );
            writer.WriteAttributeString( "name", _stName != null ? _stName : string.Empty );
            DumpPosition( writer );

            if( _connectionPointIn != null )
                _connectionPointIn.Dump( writer );
            if( _connectionPointOut != null )
                _connectionPointOut.Dump( writer );
            if( _connectionPointOutAction != null )
                _connectionPointOutAction.Dump( writer );

            DumpAddData( writer );
            DumpDocumentation( writer );
            writer.WriteEndElement(); //step
        }


        private bool _bInitialStep;
        private ConnectionPointIn _connectionPointIn;
        private ConnectionPointOut _connectionPointOut;
        private ConnectionPointOutAction _connectionPointOutAction;
        private string _stName;
    }
}
