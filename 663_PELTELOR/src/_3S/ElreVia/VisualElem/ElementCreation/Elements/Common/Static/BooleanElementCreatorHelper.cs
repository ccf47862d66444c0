using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	/// <summary>
	/// This helper class can be used by all visualelements which expose a single boolean member variable.
	/// It is used to implement the <see cref="IBooleanElementCreator"/> interface for these kind of elements.
	/// It will set the element member variable, <see cref="Invisible"/> variable and the <see cref="Tooltip"/>.
	/// </summary>
	sealed class BooleanElementCreatorHelper : IBooleanElementCreator, ICreatorFillingFromElement
	{
		/// <summary>
		/// Member path of the boolean variable, given by the owning creator.
		/// </summary>
		private string _variablePath;

		#region IBooleanElementCreator Members

		/// <summary>
		/// Each "Set" flag records that its property was assigned. Only assigned values are
		/// written, so anything left unassigned keeps the element's default.
		/// </summary>
		private bool _bVariableSet;
		private bool _bInvisibleSet;
		private bool _bTooltipSet;
		private bool _bPositionSet;

		private string _stVariable;
		private string _stInvisible;
		private string _stTooltip;
		private Rectangle _position;

		/// <summary>
		/// Initializes the boolean element creator helper - specifying the path of the boolean variable
		/// inside the element.
		/// </summary>
		/// <param name="variablePath">
		/// Path of the boolean variable inside the element.
		/// </param>
		public BooleanElementCreatorHelper(string variablePath)
		{
			_variablePath = variablePath;
		}

		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			AbstractVisualElemCreator.CheckAndSet(genericVisualElem, _bVariableSet, _variablePath, _stVariable);
			// The double dot is part of the member path as the element expects it.
			AbstractVisualElemCreator.CheckAndSet(genericVisualElem, _bInvisibleSet, "m_pStateVariables..State.bInvisible", _stInvisible);
			AbstractVisualElemCreator.CheckAndSet(genericVisualElem, _bTooltipSet, "m_StaticTexts.pstToolTip", _stTooltip);

			if (_bPositionSet)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticPosition.iX", _position.X);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticPosition.iY", _position.Y);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticPosition.iWidth", _position.Width);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticPosition.iHeight", _position.Height);
			}
		}

		#endregion

		#region IBooleanElementCreator Members

		public string Variable
		{
			get { return _stVariable; }
			set
			{
				_bVariableSet = true;
				_stVariable = value;
			}
		}

		public string Invisible
		{
			get { return _stInvisible; }
			set
			{
				_bInvisibleSet = true;
				_stInvisible = value;
			}
		}

		public string Tooltip
		{
			get { return _stTooltip; }
			set
			{
				_bTooltipSet = true;
				_stTooltip = value;
			}
		}

		public Rectangle Position
		{
			get { return _position; }
			set
			{
				_bPositionSet = true;
				_position = value;
			}
		}

		#endregion

		#region ICreatorFillingFromElement Members

		/// <summary>
		/// Fill always marks the position as set, even when the members are missing and read back
		/// as 0. The string fields are marked set only when the element holds a string for them.
		/// </summary>
		public void Fill(GenericVisualElem elem)
		{
			_position.X = AbstractVisualElemCreator.GetNumericVisualElementMemberValueAsInt(elem, "m_StaticPosition.iX");
			_position.Y = AbstractVisualElemCreator.GetNumericVisualElementMemberValueAsInt(elem, "m_StaticPosition.iY");
			_position.Width = AbstractVisualElemCreator.GetNumericVisualElementMemberValueAsInt(elem, "m_StaticPosition.iWidth");
			_position.Height = AbstractVisualElemCreator.GetNumericVisualElementMemberValueAsInt(elem, "m_StaticPosition.iHeight");
			_bPositionSet = true;

			_stVariable = AbstractVisualElemCreator.GetVisualElemStringMember2(elem, _variablePath, out _bVariableSet);
			_stInvisible = AbstractVisualElemCreator.GetVisualElemStringMember2(elem, "m_pStateVariables..State.bInvisible", out _bInvisibleSet);
			_stTooltip = AbstractVisualElemCreator.GetVisualElemStringMember2(elem, "m_StaticTexts.pstToolTip", out _bTooltipSet);
		}

		#endregion
	}

}
