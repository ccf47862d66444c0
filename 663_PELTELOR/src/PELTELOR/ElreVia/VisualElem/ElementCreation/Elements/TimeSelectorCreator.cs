/*
 * Builds a time selector visual element. Three helpers handle position, the attached element's
 * name and the resolution, while the text, the list of time values, the "provide all" option and
 * the orientation are kept here. In SetVisualElementMembers the helpers write first. Then the text
 * is written if it is set, and the times are rebuilt inside the element's existing times node.
 * Last, the all-selection flag and the orientation are written on every call.
 */
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
	#region TimeSelectorCreator

		internal sealed class TimeSelectorCreator : AbstractVisualElemCreator, ITimeSelectorCreator2
		{
		#region Fields

		private SimpleRectangularElementCreator _simpleRectangularElementCreator = new SimpleRectangularElementCreator();
		private AttachedElementSupportingElementCreator _attachedElementSupportingElementCreator = new AttachedElementSupportingElementCreator("m_sTimeSelectorClientInstanceName");
		private TimeResolutionElementCreator _timeResolutionElementCreator = new TimeResolutionElementCreator();
		/// <summary>
		/// Null means the text member is not written.
		/// </summary>
		private string _stText;
		/// <summary>
		/// Null leaves the element's times alone. An empty array empties the existing list, but
		/// only when the times node is found.
		/// </summary>
		private long[] _lTimes;
		/// <summary>
		/// Defaults to true, and unlike the text and the times it is written on every call.
		/// </summary>
		private bool _bProvideAllSelection = true;
		private EElementOrientation _eElementOrientation;

		#endregion



		#region AbstractVisualElemCreator members

		protected override string TypeName
		{
			get { return "VisuFbElemTimeSelector"; }
		}

		protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			_simpleRectangularElementCreator.SetVisualElementMembers(genericVisualElem);
			_attachedElementSupportingElementCreator.SetVisualElementMembers(genericVisualElem);
			_timeResolutionElementCreator.SetVisualElementMembers(genericVisualElem);

			if (_stText != null)
			{
				SetVisualElementMember(genericVisualElem, "m_Texts.pstText", _stText);
			}

			// The times are written into the element's node tree rather than set as one value. The
			// existing member is fetched, its first child must be a dynamic array, and that array
			// is emptied and refilled with one entry per time.
			if (_lTimes != null)
			{
				ITypeNode timesNode = null;
				IVisualElemMember currentTimesMember =
					genericVisualElem.GetVisualElemMember("m_Times.m_Times", true);
				if (currentTimesMember != null && currentTimesMember.Value != null && currentTimesMember.Value is ITypeNode)
				{
					timesNode = (ITypeNode)currentTimesMember.Value;
				}
				// Only a times node with more than one child is used. With zero or one child, no
				// times are written.
				if (timesNode != null && timesNode.ChildCount > 1 )
				{
					timesNode = timesNode.GetChild(0);

					if(timesNode is IDynamicArrayNode)
					{
						IDynamicArrayNode timesArrayNode = (IDynamicArrayNode)timesNode;
						// Removing index 0 until the count reaches zero empties the array,
						// whatever its size.
						while (0 < timesArrayNode.ChildCount)
						{
							timesArrayNode.RemoveChild(0);
						}
						// Each pass adds one entry, so entry i already exists when GetChild(i)
						// reads it. The value goes into that entry's first child and is also set
						// by member path; for example, i = 2 gives
						// "m_Times.m_Times.m_paTimes.[2].m_liTime".
						for (int i = 0; i < _lTimes.Length; i++)
						{
							timesArrayNode.AddChildren(1);
							(timesArrayNode.GetChild(i).GetChild(0) as IBasicTypeNode).Value = _lTimes[i];
							SetVisualElementMember(genericVisualElem, string.Format("m_Times.m_Times.m_paTimes.[{0}].m_liTime", i), _lTimes[i]);
						}
					}
				}
			}

			SetVisualElementMember(genericVisualElem, "m_Times.m_xProvideAllSelection", _bProvideAllSelection);

			// Any orientation other than Vertical, including the enum default, is written as
			// "HORIZONTAL".
			string orientation = "HORIZONTAL";
			if (EElementOrientation.Vertical == _eElementOrientation)
			{
				orientation = "VERTICAL";
			}
			SetVisualElementMember(genericVisualElem, "m_Orientation", orientation);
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

		#region ITimeSelectorCreator Members

		public string Text
		{
			get { return _stText; }
			set
			{
				_stText = value;
			}
		}

		/// <summary>
		/// The array reference is stored, not copied, so changes made to it before
		/// SetVisualElementMembers runs are what gets written.
		/// </summary>
		public long[] Times
		{
			get { return _lTimes; }
			set { _lTimes = value; }
		}

		#endregion

		#region ITimeSelectorCreator2 Members

		public bool ProvideAllSelection
		{
			get { return _bProvideAllSelection; }
			set { _bProvideAllSelection = value; }
		}

		#endregion

		#region ITimeResolutionElementCreator Members

		public VisuEnumResolution Resolution
		{
			get { return _timeResolutionElementCreator.Resolution; }
			set { _timeResolutionElementCreator.Resolution = value; }
		}

		#endregion

		#region ITimeSelectorCreator2 Members


		public EElementOrientation Orientation
		{
			get
			{
				return _eElementOrientation;
			}
			set
			{
				_eElementOrientation = value;
			}
		}

		#endregion
	}

	#endregion
}
