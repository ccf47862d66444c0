/*
 * Common base for SFC objects. It adds an optional executionOrderId to the shared graphical
 * parsing and writing. When parsing, a malformed id is reported and left at 0. A zero id is never
 * written, so an id of 0 and a missing id produce the same XML. IsTerminal treats an object as
 * terminal when no object in the language has an input connection referring to its local id.
 */
using System.Xml;
namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Represents the common base functionality for all Sequential Function Chart classes.
    /// </summary>
    public abstract class SFCObjectBase
      : GraphicalObjectBase
    {
        public SFCObjectBase( XmlElement element, object reporter, bool bRequiresGeometrics )
          : base( element, reporter, bRequiresGeometrics )
        {
            if( element.HasAttribute( "executionOrderId" ) )
            {
                try
                {
                    // ToUInt64 rejects negative and non-numeric text, and anything above
                    // ulong.MaxValue. All of these are reported and leave the id at 0.
                    _nExecutionOrderId = XmlConvert.ToUInt64( element.GetAttribute( "executionOrderId" ) );
                }
                catch
                {
                    ImportReporter.ReportError( reporter, string.Format( Properties.Resources.ImportError_ExecutionOrderIdMalformed, element.Name ) );
                }
            }
        }


        public ulong ExecutionOrderId
        {
            get { return _nExecutionOrderId; }
        }


        public SFCObjectBase( Position position, AddData addData,
          string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
          ulong nExecutionOrder )
          : base( position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId )
        {
            _nExecutionOrderId = nExecutionOrder;
        }


        /// <summary>
        /// Costs one pass over every object and each of its input connections. Example: if a
        /// transition's input refers to this step's local id, the step is not terminal. An object
        /// with no incoming references anywhere is terminal.
        /// </summary>
        public override bool IsTerminal( IGraphicalLanguage graphicalLanguage )
        {
            // Sigh, inefficient. Maybe this shall be cached by whoever is using/requesting it.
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
        /// Writes the base attributes first, then adds executionOrderId only when it is non-zero.
        /// </summary>
        protected override void DumpAttributes( XmlWriter writer, bool bWidthHeightRequired )
        {
            base.DumpAttributes( writer, bWidthHeightRequired );
            if( _nExecutionOrderId != 0 )
                writer.WriteAttributeString( "executionOrderId", XmlConvert.ToString( _nExecutionOrderId ) );
        }


        private ulong _nExecutionOrderId;
    }
}
