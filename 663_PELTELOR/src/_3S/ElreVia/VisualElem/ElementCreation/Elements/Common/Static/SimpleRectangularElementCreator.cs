/*
 * Holds an optional rectangle and writes it as four static position members. Fill reads those
 * members back and marks the position as set.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	class SimpleRectangularElementCreator : ISimpleRectangularElementCreator , ICreatorFillingFromElement
	{
		#region ISimpleRectangularElementCreator Members

		Rectangle _position;
		bool _bPositionSet;

		/// <summary>
		/// Virtual, so derived creators can add members while keeping the position writing.
		/// </summary>
		internal virtual void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if ( _bPositionSet)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticPosition.iX", _position.X);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticPosition.iY", _position.Y);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticPosition.iWidth", _position.Width);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticPosition.iHeight", _position.Height);
			}
		}

		public Rectangle Position
		{
			get { return _position; ; }
			set {_position = value; _bPositionSet = true ; }
		}

		#endregion

		#region ICreatorFillingFromElement Members

		/// <summary>
		/// Missing members read as 0. Because the flag is set anyway, a later
		/// SetVisualElementMembers writes all four values, including zeros for members that were
		/// absent.
		/// </summary>
		public virtual void Fill(GenericVisualElem genericVisualElem)
		{
			_position.X = AbstractVisualElemCreator.GetNumericVisualElementMemberValueAsInt(genericVisualElem, "m_StaticPosition.iX");
			_position.Y = AbstractVisualElemCreator.GetNumericVisualElementMemberValueAsInt(genericVisualElem, "m_StaticPosition.iY");
			_position.Width = AbstractVisualElemCreator.GetNumericVisualElementMemberValueAsInt(genericVisualElem, "m_StaticPosition.iWidth");
			_position.Height = AbstractVisualElemCreator.GetNumericVisualElementMemberValueAsInt(genericVisualElem, "m_StaticPosition.iHeight");
			_bPositionSet = true;
		}

		#endregion
	}
}
