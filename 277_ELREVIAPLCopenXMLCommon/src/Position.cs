/*
 * Holds an x/y coordinate pair of a diagram object as decimals. It is read from an element's x and
 * y attributes or given directly, and written back as an element whose name the caller chooses.
 * Missing or malformed coordinates are reported through the reporter and left at zero, so parsing
 * continues.
 */
using System;
using System.Xml;
namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Represents a point - coordinates - in a graphical language diagram
    /// </summary>
    public class Position
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Position"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="reporter">The reporter.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public Position( XmlElement element, object reporter )
        {
            // Both arguments are required. Only here does a null argument throw; a problem with an
            // attribute is only reported.
            if( element == null )
                throw new ArgumentNullException( "element" );
            if( reporter == null )
                throw new ArgumentNullException( "reporter" );

            if( element.HasAttribute( "x" ) )
            {
                try
                {
                    // XmlConvert parses with invariant rules, so "12.5" is accepted and "12,5"
                    // throws and is reported as malformed.
                    _nX = XmlConvert.ToDecimal( element.GetAttribute( "x" ) );
                }
                catch
                {
                    ImportReporter.ReportError( reporter, string.Format( Properties.Resources.ImportError_XMalformed, element.Name ) );
                }
            }
            else
            {
                ImportReporter.ReportError( reporter, string.Format( Properties.Resources.ImportError_XMissing, element.Name ) );
            }

            if( element.HasAttribute( "y" ) )
            {
                try
                {
                    _nY = XmlConvert.ToDecimal( element.GetAttribute( "y" ) );
                }
                catch
                {
                    ImportReporter.ReportError( reporter, string.Format( Properties.Resources.ImportError_YMalformed, element.Name ) );
                }
            }
            else
            {
                ImportReporter.ReportError( reporter, string.Format( Properties.Resources.ImportError_YMissing, element.Name ) );
            }
        }


        /// <summary>
        /// A shared origin point (0, 0) used where an object has no real position.
        /// </summary>
        public static readonly Position Empty = new Position( 0.0m, 0.0m );


        public Position( decimal nX, decimal nY )
        {
            _nX = nX;
            _nY = nY;
        }


        /// <summary>
        /// The caller supplies the element name, so the same pair can be written under any element
        /// name. Values are formatted invariantly; for example 10.50m is written as "10.50".
        /// </summary>
        public void Dump( XmlWriter writer, string stElementName )
        {
            writer.WriteStartElement( stElementName );
            writer.WriteAttributeString( "x", XmlConvert.ToString( _nX ) );
            writer.WriteAttributeString( "y", XmlConvert.ToString( _nY ) );
            writer.WriteEndElement(); //stElementName
        }


        public decimal X
        {
            get { return _nX; }
        }


        public decimal Y
        {
            get { return _nY; }
        }


        private decimal _nX;
        private decimal _nY;
    }
}
