/*
 * A vendor-specific LD or FBD element. It is described by alternative text, an optional execution
 * order and optional lists of input, in-out and output variables. Parsing reports a malformed
 * order or missing text and creates a list only when its container element is present.
 * GetInputConnections gathers the connections of all input and in-out variables into one list.
 * Dump writes a variable container only when its list has entries.
 */
using System;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Represents any sort of LD or FBD element.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("VendorElement {_stAlternativeText}, Id = {LocalId}")]
    public class VendorElement
      : CommonObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VendorElement"/> class.
        /// </summary>
        /// <param name="element">The XML element to parse.</param>
        /// <param name="reporter">The reporter instance to inform encountered errors.</param>
        public VendorElement( XmlElement element, object reporter, bool bRequiresGeometrics )
          : base( element, reporter, bRequiresGeometrics )
        {
            if( element.HasAttribute( "executionOrderId" ) )
            {
                try
                {
                    // A malformed id is reported and leaves the order at 0. A zero order is later
                    // left out of the output.
                    _nExecutionOrder = XmlConvert.ToUInt64( element.GetAttribute( "executionOrderId" ) );
                }
                catch
                {
                    ImportReporter.ReportError( reporter, string.Format( Properties.Resources.ImportError_ExecutionOrderIdMalformed, element.Name ) );
                }
            }

            // Missing alternative text is reported and leaves the text null, which Dump then
            // writes as empty.
            if( element[ "alternativeText" ] != null )
                _stAlternativeText = GraphicalXmlHelper.ReadPPXFormattedText( element[ "alternativeText" ] );
            else
                ImportReporter.ReportError( reporter, Properties.Resources.ImportError_VendorElement_AlternativeTextMissing );

            if( element[ "inputVariables" ] != null )
            {
                // The list exists only when the container does. A missing container leaves it
                // null, and an empty container gives an empty list.
                _inputVariables = new System.Collections.Generic.List<BoxInputVariable>();
                // Only child elements named "variable" are taken. Comments, text and other
                // elements are skipped.
                foreach( XmlNode variable in element[ "inputVariables" ].ChildNodes )
                    if( variable.NodeType == XmlNodeType.Element && variable.Name == "variable" )
                        _inputVariables.Add( new BoxInputVariable( (XmlElement)variable, reporter ) );
            }

            if( element[ "inOutVariables" ] != null )
            {
                _inOutVariables = new System.Collections.Generic.List<BoxInOutVariable>();
                foreach( XmlNode variable in element[ "inOutVariables" ].ChildNodes )
                    if( variable.NodeType == XmlNodeType.Element && variable.Name == "variable" )
                        _inOutVariables.Add( new BoxInOutVariable( (XmlElement)variable, reporter ) );
            }

            if( element[ "outputVariables" ] != null )
            {
                _outputVariables = new System.Collections.Generic.List<BoxOutputVariable>();
                foreach( XmlNode variable in element[ "outputVariables" ].ChildNodes )
                    if( variable.NodeType == XmlNodeType.Element && variable.Name == "variable" )
                        _outputVariables.Add( new BoxOutputVariable( (XmlElement)variable, reporter ) );
            }
        }


        /// <summary>
        /// The alternative text takes the place of documentation here, so the base receives null
        /// documentation.
        /// </summary>
        public VendorElement( Position position, AddData addData,
          string stAlternativeText, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
          ulong nExecutionOrder,
          System.Collections.Generic.IList<BoxInputVariable> inputVariables,
          System.Collections.Generic.IList<BoxInOutVariable> inOutVariables,
          System.Collections.Generic.IList<BoxOutputVariable> outputVariables )
          :
  base( position, addData, null /*documentation*/, nLocalId, nHeight, nWidth, stGlobalId )
        {
            _stAlternativeText = stAlternativeText;
            _nExecutionOrder = nExecutionOrder;
            _inputVariables = inputVariables;
            _inOutVariables = inOutVariables;
            _outputVariables = outputVariables;
        }


        /// <summary>
        /// Same scan as on SFC objects: terminal only when no object in the language has an input
        /// connection with this local id.
        /// </summary>
        public override bool IsTerminal( IGraphicalLanguage graphicalLanguage )
        {
            // Sigh, inefficient but it is what it is...
            foreach( GraphicalObjectBase obj in graphicalLanguage.GetAllObjects() )
            {
                var conns = obj.GetInputConnections();
                if( conns != null )
                {
                    foreach( Connection conn in conns )
                    {
                        if( conn.RefLocalId == this.LocalId )
                            return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Gets the input connections.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Connection> GetInputConnections()
        {
            // Never returns null. The result is empty when there are no variables. Input-variable
            // connections come first, then in-out ones. Output variables are not included.
            var conn = new System.Collections.Generic.List<Connection>();
            if( _inputVariables != null )
            {
                foreach( BoxInputVariable v in _inputVariables )
                {
                    var r = v.GetInputConnections();
                    if( r != null )
                        conn.AddRange( r );
                }
            }

            if( _inOutVariables != null )
            {
                foreach( BoxInOutVariable v in _inOutVariables )
                {
                    var r = v.GetInputConnections();
                    if( r != null )
                        conn.AddRange( r );
                }
            }

            return conn;
        }


        public override T CreateImplementationPart<T>( IImplementationPartFactory<T> factory )
        {
            return factory.CreateImplementationPart( this );
        }


        /// <summary>
        /// Gets the execution order.
        /// </summary>
        public ulong ExecutionOrder
        { get { return _nExecutionOrder; } }


        public string AlternativeText
        { get { return _stAlternativeText; } }


        public System.Collections.Generic.IList<BoxInputVariable> InputVariables
        { get { return _inputVariables; } }


        public System.Collections.Generic.IList<BoxInOutVariable> InOutVariables
        { get { return _inOutVariables; } }


        public System.Collections.Generic.IList<BoxOutputVariable> OutputVariables
        { get { return _outputVariables; } }


        public override void Dump( XmlWriter writer )
        {
            if( writer == null )
                throw new ArgumentNullException( "writer" );

            writer.WriteStartElement( "vendorElement" );
            DumpAttributes( writer, false/*bWidthHeightRequired*/ );
            // Written only when non-zero, matching how a missing or malformed id is read as 0.
            if( _nExecutionOrder != 0 )
                writer.WriteAttributeString( "executionOrderId", XmlConvert.ToString( _nExecutionOrder ) );
            DumpPosition( writer );

            // Alternative text is always written, as empty text when null.
            GraphicalXmlHelper.WritePPXFormattedText( writer, "alternativeText", _stAlternativeText != null ? _stAlternativeText : string.Empty );

            // An empty or null list produces no container element. So an empty container that was
            // read is not written back.
            if( _inputVariables != null && _inputVariables.Count > 0 )
            {
                writer.WriteStartElement( "inputVariables" );
                foreach( BoxInputVariable var in _inputVariables )
                    var.Dump( writer );
                writer.WriteEndElement(); //inputVariables
            }

            if( _inOutVariables != null && _inOutVariables.Count > 0 )
            {
                writer.WriteStartElement( "inOutVariables" );
                foreach( BoxInOutVariable var in _inOutVariables )
                    var.Dump( writer );
                writer.WriteEndElement(); //inOutVariables
            }

            if( _outputVariables != null && _outputVariables.Count > 0 )
            {
                writer.WriteStartElement( "outputVariables" );
                foreach( BoxOutputVariable var in _outputVariables )
                    var.Dump( writer );
                writer.WriteEndElement(); //outputVariables
            }

            // Only add data follows the variable lists before the element is closed.
            DumpAddData( writer );
            writer.WriteEndElement(); //vendorElement
        }


        private ulong _nExecutionOrder;
        private string _stAlternativeText;
        private System.Collections.Generic.IList<BoxInputVariable> _inputVariables;
        private System.Collections.Generic.IList<BoxInOutVariable> _inOutVariables;
        private System.Collections.Generic.IList<BoxOutputVariable> _outputVariables;
    }
}
