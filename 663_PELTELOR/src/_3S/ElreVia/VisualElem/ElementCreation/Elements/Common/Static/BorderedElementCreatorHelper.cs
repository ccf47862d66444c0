/*
 * Collects optional frame settings and writes only those that were assigned. These are the plain
 * and alarm frame colours, their named style colours, the line width and the pen style. The colour
 * paths come from the constructor.
 */
using System;
using System.Drawing;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	sealed class BorderedElementCreatorHelper : IBorderedElementCreator2
	{
		#region IBorderedElementCreator Members

		Color _frameColor;
		Color _frameColorAlarm;

		INamedStyleColor _styleFrameColor;
		INamedStyleColor _alarmStyleFrameColor;

		bool _bFrameColorSet;
		bool _bFrameColorAlarmSet;
		bool _bLineWidthSet;

		bool _bStyleFrameColorSet;
		bool _bAlarmStyleFrameColorSet;


		string _stPathColor;
		string _stPathColorAlarm;

		/// <summary>
		/// The default of 1 is written only after LineWidth has been assigned.
		/// </summary>
		int _iLineWidth = 1;
		/// <summary>
		/// -1 marks the pen style as unset. SetVisualElementMembers writes it only when it is
		/// non-negative, and stores the enum name as a string.
		/// </summary>
		VisuEnumPenStyle _frameAttributes = (VisuEnumPenStyle)(-1);

		internal BorderedElementCreatorHelper(string stPathColor, string stPathColorAlarm)
		{
			_stPathColor = stPathColor;
			_stPathColorAlarm = stPathColorAlarm;
		}


		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if (_bFrameColorSet)
			{
				AbstractVisualElemCreator.SetColor(genericVisualElem, _stPathColor, _frameColor);
			}

			if (_bFrameColorAlarmSet)
			{
				AbstractVisualElemCreator.SetColor(genericVisualElem, _stPathColorAlarm, _frameColorAlarm);
			}
			
			if (_bLineWidthSet)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticElementLook.iLineWidth", _iLineWidth);
			}

			if ((int)_frameAttributes >= 0)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticElementLook.dwFrameFlags", _frameAttributes.ToString());
			}

			// Style colours are written after plain colours on the same paths. When both are set,
			// the style colour list replaces the ARGB list.
			if (_bStyleFrameColorSet)
			{
				ArrayList list = new ArrayList();
				list.Add(_styleFrameColor);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, _stPathColor, list);
			}
			if (_bAlarmStyleFrameColorSet)
			{
				ArrayList array = new ArrayList();
				array.Add(_alarmStyleFrameColor);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, _stPathColorAlarm, array);
			}
		}

		public int LineWidth
		{
			get { return _iLineWidth; }
			set
			{
				_iLineWidth = value;
				_bLineWidthSet = true;
			}
		}


		public Color FrameColor
		{
			get
			{
				throw new Exception("Not yet implemented.");
			}
			set
			{
				_frameColor = value;
				_bFrameColorSet = true;
			}
		}

		public Color FrameColorAlarm
		{
			get
			{
				throw new Exception("Not yet implemented.");
			}
			set
			{
				_frameColorAlarm = value;
				_bFrameColorAlarmSet = true;
			}
		}


		public VisuEnumPenStyle FrameAttributes
		{
			get
			{
				throw new Exception("Not yet implemented.");
			}
			set
			{
				_frameAttributes = value;
			}
		}

		public INamedStyleColor StyleFrameColor
		{
			get
			{
				throw new Exception("Not yet implemented.");
			}
			set
			{
				_styleFrameColor = value;
				_bStyleFrameColorSet = true;
			}
		}

		public INamedStyleColor StyleFrameColorAlarm
		{
			get
			{
				throw new Exception("Not yet implemented.");
			}
			set
			{
				_alarmStyleFrameColor = value;
				_bAlarmStyleFrameColorSet = true;
			}
		}
		#endregion
	}
}
