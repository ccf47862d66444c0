using System;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Represents a vertical line, link contact and/or coil ending a rung, to the right.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("RightPowerRail, Id = {LocalId}")]
    public class RightPowerRail
      : CommonObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RightPowerRail"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="reporter">The reporter.</param>
        /// <param name="bRequiresGeometrics">if set to <see langword="true"/> [b requires geometrics].</param>
        public RightPowerRail( XmlElement element, object reporter, bool bRequiresGeometrics )
          : base( element, reporter, bRequiresGeometrics )
        {
            if ( element[ "connectionPointIn" ] != null )
                _connectionPointIn = new ConnectionPointIn( element[ "connectionPointIn" ], reporter );
        }


        public RightPowerRail( Position position, AddData addData,
          string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
          ConnectionPointIn connectionPointIn )
          : base( position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId )
        {
            _connectionPointIn = connectionPointIn;
        }


        /// <summary>
        /// This overload takes nExecutionOrder but drops it, since the rail's base keeps no
        /// execution order.
        /// </summary>
        public RightPowerRail( Position position, AddData addData,
          string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
          ulong nExecutionOrder,
		  ConnectionPointIn connectionPointIn )
          : base( position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId )
        {
            _connectionPointIn = connectionPointIn;
        }


        /// <summary>
        /// A right rail closes a rung, so it is always terminal.
        /// </summary>
        public override bool IsTerminal( IGraphicalLanguage graphicalLanguage )
        {
            return true;
        }


        /// <summary>
        /// Gets the input connections.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Connection> GetInputConnections()
        {
			return _connectionPointIn != null ? _connectionPointIn.GetInputConnections() : null;
        }


        public override T CreateImplementationPart<T>( IImplementationPartFactory<T> factory )
        {
            return factory.CreateImplementationPart( this );
        }


        /// <summary>
        /// Gets the connection point of the RightPowerRail, and offers access to connections going in therein
        /// </summary>
        public ConnectionPointIn ConnectionPointIn
        {
            get { return _connectionPointIn; }
        }


        public override void Dump( XmlWriter writer )
        {
            if( writer == null )
                throw new ArgumentNullException( "writer" );

            writer.WriteStartElement( "rightPowerRail" );
            DumpAttributes( writer, false/*bWidthHeightRequired*/ );
            DumpPosition( writer );
            if( _connectionPointIn != null )
                _connectionPointIn.Dump( writer );
            DumpAddData( writer );
            DumpDocumentation( writer );
            writer.WriteEndElement(); //rightPowerRail
        }


        private ConnectionPointIn _connectionPointIn;
    }
}
