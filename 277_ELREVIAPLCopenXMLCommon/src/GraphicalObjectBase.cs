using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

namespace ELREVIA.PLCopenXMLCommon
{
	/// <summary>
	/// Base class of all graphical objects.
	/// </summary>
	public abstract class GraphicalObjectBase
	{
        /// <summary>
        /// Mandatory implementation of terminal evaluation for all operand entities
        /// </summary>
        /// <param name="graphicalLanguage">The current graphical language</param>
        /// <returns>True if the element is considered as a terminal, false otherwise.</returns>
        public abstract bool IsTerminal(IGraphicalLanguage graphicalLanguage);

        /// <summary>
        /// Mandatory implementation of getting input connections for all operand and operator entities.
        /// </summary>
        /// <returns>The input connection(s) of the entity.</returns>
        public abstract IEnumerable<Connection> GetInputConnections();

        /// <summary>
        /// Each concrete class forwards itself so the factory picks the matching overload.
        /// </summary>
        public abstract T CreateImplementationPart<T>(IImplementationPartFactory<T> factory);

        /// <summary>
        /// Mandatory dump function for all entities.
        /// called by the corresponding Ppx element dump wrapper.
        /// </summary>
        /// <param name="writer">Where to write</param>
        public abstract void Dump(XmlWriter writer);

        #region Attributes
		
		private Position	_position;
		private AddData	    _addData;
		private string		_stDocumentation;
        private ulong       _nLocalId;
		private decimal		_nHeight;
		private decimal		_nWidth;
        private string      _stGlobalId;
		
		#endregion	
		
		/// <summary for="constructor" type="method">
		/// Instance of a PLCOpen GraphicalObjectBase
        /// Base constructor for Graphical (FBD, LD, IL/ST) entities
		/// </summary>
		/// <param name="element">XmlElement representing the GraphicalObjectBase</param>
        /// <param name="reporter">required to report import errors, must not be null</param>
        /// <param name="bRequiresGeometrics">set to true if the geometric attributes are mandatory</param>
		public GraphicalObjectBase(XmlElement element, object reporter, bool bRequiresGeometrics)
		{
            // Both checks come first because every later step reads the element and may report
            // through the reporter.
            if(element == null)
                throw new ArgumentNullException("element");
            if(reporter == null)
                throw new ArgumentNullException("reporter");

			#region Position

            // Position is always read when present; a missing position is reported only when
            // geometry is required.
            if (element["position"] != null)
				_position = new Position(element["position"], reporter);
            else if (bRequiresGeometrics)
                ImportReporter.ReportError(reporter, string.Format(Properties.Resources.ImportError_PositionMissing, element.Name));

			#endregion
			
			#region AddData

			if (element["addData"] != null)
				_addData = new AddData(element["addData"], reporter);
		   
		    #endregion

            // Only the text of the first child element of the documentation is kept; its
            // formatting is not preserved.
            if (element["documentation"] != null)
				_stDocumentation = GraphicalXmlHelper.ReadPPXFormattedText(element["documentation"]);
			
            // A missing or malformed localId is reported and leaves the id at 0, so connections
            // that refer to it by id may not resolve.
            if (element.HasAttribute("localId"))
            {
                try
                {
                    _nLocalId = XmlConvert.ToUInt64(element.GetAttribute("localId"));
                }
                catch
                {
                    ImportReporter.ReportError(reporter, string.Format(Properties.Resources.ImportError_LocalIdMalformed, element.Name));
                }
            }
            else
            {
                ImportReporter.ReportError(reporter, string.Format(Properties.Resources.ImportError_LocalIdMissing, element.Name));
            }

            // Height and width are optional. A bad value is reported and leaves 0, which
            // DumpAttributes treats as absent.
            if (element.HasAttribute("height"))
			{
				try
				{
                    _nHeight = XmlConvert.ToDecimal(element.GetAttribute("height"));
				}
				catch
				{
                    ImportReporter.ReportError(reporter, string.Format(Properties.Resources.ImportError_HeightMalformed, element.Name));
				}
			}
			
			if (element.HasAttribute("width"))
			{
				try
				{
                    _nWidth = XmlConvert.ToDecimal(element.GetAttribute("width"));
				}
				catch
				{
                    ImportReporter.ReportError(reporter, string.Format(Properties.Resources.ImportError_WidthMalformed, element.Name));
				}
			}

			if (element.HasAttribute("globalId"))
			{
                _stGlobalId = element.GetAttribute("globalId");
			}
		}
		
		/// <summary>
		/// Instance of a PLCOpen GraphicalObjectBase
		/// </summary>
		/// <param name="position">Position of the object (can be <c>null</c>).</param>
		/// <param name="addData">Additional implementation data (can be <c>null</c>).</param>
		/// <param name="stDocumentation">Documentation text for this object (can be empty).</param>
        public GraphicalObjectBase(Position position, AddData addData, string stDocumentation,
            ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId)
		{
			_position			= position;
			_addData			= addData;
			_stDocumentation	= stDocumentation;
            _nLocalId           = nLocalId;
			_nHeight			= nHeight;
			_nWidth				= nWidth;
			_stGlobalId			= stGlobalId;
		}
		
		/// <summary for="attribute" type="System.UInt64">
		/// Local id of the element.
		/// </summary>
        public ulong LocalId
        {
            get { return _nLocalId; }
        }
        /// <summary for="attribute" type="ELREVIA.PLCopenXMLCommon.AddData">
        /// Additional data for the object.
        /// </summary>
        public AddData AddData
        {
            get { return _addData; }
        }
        /// <summary for="attribute" type="System.Decimal">
        /// Width of the gaphical element.
        /// </summary>
        public decimal Width
        {
            get { return _nWidth; }
        }
        /// <summary for="attribute" type="System.Decimal">
        /// Height of the gaphical element.
        /// </summary>
        public decimal Height
        {
            get { return _nHeight; }
        }
        /// <summary for="attribute" type="ELREVIA.PLCopenXMLCommon.Position">
        /// Position on the gaphical element.
        /// </summary>
        public Position Position
        {
            get { return _position; }
        }

        /// <summary>
        /// The position element is always written, using Position.Empty when no position is set.
        /// </summary>
        protected void DumpPosition(XmlWriter writer)
        {
            if (_position != null)
            {
                _position.Dump(writer, "position");
            }
            else
            {
                Position.Empty.Dump(writer, "position");
            }
        }
        protected void DumpAddData(XmlWriter writer)
        {
            if (_addData != null)
                _addData.Dump(writer);
        }
        protected void DumpDocumentation(XmlWriter writer)
        {
            // Null or empty documentation writes nothing, so empty documentation read on import is
            // dropped on export.
            if (!string.IsNullOrEmpty(_stDocumentation))
                GraphicalXmlHelper.WritePPXFormattedText(writer, "documentation", _stDocumentation);
        }
        /// <summary>
        /// A zero height or width is left out unless bWidthHeightRequired is set. For example,
        /// height 0 and width 40 write only width="40".
        /// </summary>
        protected virtual void DumpAttributes(XmlWriter writer, bool bWidthHeightRequired)
        {
            writer.WriteAttributeString("localId", XmlConvert.ToString(_nLocalId));

            if (bWidthHeightRequired || _nHeight != 0)
                writer.WriteAttributeString("height", XmlConvert.ToString(_nHeight));
            if (bWidthHeightRequired || _nWidth != 0)
                writer.WriteAttributeString("width", XmlConvert.ToString(_nWidth));

            if (!string.IsNullOrEmpty(_stGlobalId))
                writer.WriteAttributeString("globalId", _stGlobalId);
        }
	}
}
