/*
 * An FBD return element with at most one incoming connection point. It is parsed from XML or built
 * from values, always reports itself as terminal, and is written back by Dump. Two flags, Negated
 * and Intermediate, are not stored fields; each is read on demand from a named AddData entry.
 */
using System;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Represents a return element in FBD.
    /// </summary>
    public class Return
      : FBDObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Return"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="reporter">The reporter.</param>
        public Return( XmlElement element, object reporter, bool bRequiresGeometrics )
          : base( element, reporter, bRequiresGeometrics )
        {
            // A return without a connectionPointIn child is allowed. The field then stays null,
            // and Dump and GetInputConnections skip it.
            if( element[ "connectionPointIn" ] != null )
                _connectionPointIn = new ConnectionPointIn( element[ "connectionPointIn" ], reporter );
        }


        public Return( Position position, AddData addData,
          string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
          ulong nExecutionOrder,
          ConnectionPointIn connectionPointIn )
          : base( position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder )
        {
            _connectionPointIn = connectionPointIn;
        }


        /// <summary>
        /// A return always ends a network, whatever the graph contains.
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
        /// Gets the connection point of the return object, and offers access to connections going in therein.
        /// </summary>
        public ConnectionPointIn ConnectionPointIn
        {
            get { return _connectionPointIn; }
        }


        /// <summary>
        /// Reads the return_negation AddData entry. The text is lowercased and trimmed before it is
        /// compared. Example: " TRUE " gives true, while "1" gives false, unlike Intermediate,
        /// which accepts "1".
        /// </summary>
        public bool Negated
        {
            get
            {
                System.Xml.XmlDocument dataElem = this.AddData != null ? this.AddData[ "http://www.3s-software.com/plcopenxml/return_negation" ] : null;
                return dataElem != null && dataElem.DocumentElement.InnerText.ToLowerInvariant().Trim() == "true";
            }
        }


        public override void Dump( XmlWriter writer )
        {
            // Writes the return element in a fixed order: attributes, position, the optional input
            // point, add data, then documentation.
            if ( writer == null )
                throw new ArgumentNullException( "writer" );

            writer.WriteStartElement( "return" );
            DumpAttributes( writer, false/*bWidthHeightRequired*/ );
            DumpPosition( writer );
            if ( _connectionPointIn != null )
                _connectionPointIn.Dump( writer );
            DumpAddData( writer );
            DumpDocumentation( writer );
            writer.WriteEndElement(); //return
        }


        /// <summary>
        /// Same rule as on OutVariable: true only when the ldintermediate entry's text parses as a
        /// boolean; otherwise false.
        /// </summary>
        public bool Intermediate
        {
            get
            {
                bool bIntermediate = false;

                System.Xml.XmlDocument intermediateDataDoc = this.AddData != null ? this.AddData[ "http://www.3s-software.com/plcopenxml/ldintermediate" ] : null;
                if ( intermediateDataDoc != null )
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


        private ConnectionPointIn _connectionPointIn;
    }
}
