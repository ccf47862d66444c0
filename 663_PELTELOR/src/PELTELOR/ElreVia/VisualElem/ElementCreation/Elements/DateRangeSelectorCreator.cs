/*
 * Builds a date range selector visual element. Position, the attached element's instance name and
 * the time resolution are handed to three helper creators; the optional font and its colour are
 * held in this class. When the element's members are set, each helper writes its members first,
 * and the font is written after them. GetUnderlyingCreators returns the same three helper
 * instances that the forwarding properties read and write, so each value is kept in one place.
 */
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
	#region DateRangeSelectorCreator

		internal sealed class DateRangeSelectorCreator : AbstractVisualElemCreator, IDateRangeSelectorCreator
		{
		#region Fields

		private SimpleRectangularElementCreator _simpleRectangularElementCreator = new SimpleRectangularElementCreator();
		/// <summary>
		/// The string passed is the member path that receives the attached element's instance name
		/// for this element type.
		/// </summary>
		private AttachedElementSupportingElementCreator _attachedElementSupportingElementCreator = new AttachedElementSupportingElementCreator("m_sDateRangeSelectorClientInstanceName");
		private TimeResolutionElementCreator _timeResolutionElementCreator = new TimeResolutionElementCreator();
		/// <summary>
		/// Null until SetFont is called, and null means the font member is not written at all.
		/// </summary>
		private System.Drawing.Font _font;
		private System.Drawing.Color _fontColor;
		#endregion



		#region AbstractVisualElemCreator members

		protected override string TypeName
		{
			get { return "VisuFbElemDateRangeSelector"; }
		}

		/// <summary>
		/// The helpers run in a fixed order before the font. Because of the null guard, an element
		/// whose font was never set keeps its font member untouched rather than having it
		/// overwritten.
		/// </summary>
		protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			_simpleRectangularElementCreator.SetVisualElementMembers(genericVisualElem);
			_attachedElementSupportingElementCreator.SetVisualElementMembers(genericVisualElem);
			_timeResolutionElementCreator.SetVisualElementMembers(genericVisualElem);

			if (_font != null)
			{
				SetFont(genericVisualElem, "m_TextProperties.Font", _font, _fontColor);
			}
		}

		protected override IEnumerable<object> GetUnderlyingCreators()
		{
			return new object[] {
				_simpleRectangularElementCreator,
				_attachedElementSupportingElementCreator,
				_timeResolutionElementCreator};
		}

		#endregion

		#region ISimpleRectangularElementCreator Members

		public Rectangle Position
		{
			get { return _simpleRectangularElementCreator.Position; }
			set { _simpleRectangularElementCreator.Position = value; }
		}

		#endregion

		#region IAttachedElementSupportingElementCreator Members

		public string AttachedElementInstanceName
		{
			get { return _attachedElementSupportingElementCreator.AttachedElementInstanceName; }
			set { _attachedElementSupportingElementCreator.AttachedElementInstanceName = value; }
		}

		#endregion

		#region ITimeResolutionElementCreator Members

		public VisuEnumResolution Resolution
		{
			get { return _timeResolutionElementCreator.Resolution; }
			set { _timeResolutionElementCreator.Resolution = value; }
		}

		#endregion

		#region IDateRangeSelectorCreator Members

		/// <summary>
		/// Both values are only stored here and go out together in one SetFont call later. If the
		/// font is null, the colour is not written either, whatever it is.
		/// </summary>
		public void SetFont(System.Drawing.Font font, Color color)
		{
			_font = font;
			_fontColor = color;
		}

		#endregion
	}

	#endregion
}
