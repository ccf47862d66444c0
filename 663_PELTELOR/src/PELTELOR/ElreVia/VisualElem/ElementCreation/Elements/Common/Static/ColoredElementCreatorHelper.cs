using System;
using System.Collections;

using PELTELOR.ElreVia.VisualElem;

using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class ColoredElementCreatorHelper : IColoredElementCreator2
	{
		#region constructor and member variables
		/// <summary>
		/// Each value has its own _b...Set flag because Color is a struct with no null to mean "not
		/// assigned". Only the values the caller actually set are written to the element.
		/// </summary>
		private Color _color;
		private Color _colorAlarm;
		private INamedStyleColor _styleColor;
		private INamedStyleColor _alarmStyleColor;
		private bool _bColorSet;
		private bool _bColorAlarmSet;
		private bool _bStyleColorSet;
		private bool _bAlarmStyleColorSet;
		/// <summary>
		/// The plain colour and the style colour share one path, and so do the plain alarm colour
		/// and the alarm style colour.
		/// </summary>
		private string _stPathColor;
		private string _stPathColorAlarm;

		/// <summary>
		/// Create a new helper that stores all its values in the member with the given path.
		/// </summary>
		/// <param name="stPathColor"> The path of the color member. </param>
		/// <param name="stPathColorAlarm"> The path of the alarm color member. </param>
		internal ColoredElementCreatorHelper(string stPathColor, string stPathColorAlarm)
		{
			this._stPathColor = stPathColor;
			this._stPathColorAlarm = stPathColorAlarm;
		}
#endregion
		#region setter methods to be exposed in the API
		public Color Color
		{
			set
			{
				this._color = value;
				this._bColorSet = true;
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		public Color ColorAlarm
		{
			set
			{
				this._colorAlarm = value;
				this._bColorAlarmSet = true;
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		public INamedStyleColor StyleColor
		{
			set
			{
				this._styleColor = value;
				this._bStyleColorSet = true;
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		public INamedStyleColor StyleColorAlarm
		{
			set
			{
				this._alarmStyleColor = value;
				this._bAlarmStyleColorSet = true;
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		#endregion
		#region setting the members with INamedStyle-Capabilities
		/// <summary>
		/// The members specified in this helper will be set in the visual element.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// Plain colours are written before style colours. If a caller sets both for the same
			// path, the style colour is the second write to that member.
			if (_bColorSet)
			{
				AbstractVisualElemCreator.SetColor(genericVisualElem, this._stPathColor, this._color);
			}
			if (_bColorAlarmSet)
			{
				AbstractVisualElemCreator.SetColor(genericVisualElem, this._stPathColorAlarm, this._colorAlarm);
			}
			if (this._bStyleColorSet)
			{
				// The style colour is passed to the element member as a one-item list, not as a
				// bare value.
				ArrayList lstStyles = new ArrayList();
				lstStyles.Add(_styleColor);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, this._stPathColor, lstStyles);
			}
			if (this._bAlarmStyleColorSet)
			{
				ArrayList lstStyles = new ArrayList();
				lstStyles.Add(_alarmStyleColor);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, this._stPathColorAlarm, lstStyles);
			}
		}
		#endregion
	}
}
