using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class AnimatedColoredElementCreatorHelperEx : IAnimatedColoredElementCreatorEx
	{
		#region property definitions to be exposed in the API

		/// <summary>
		/// Each expression is stored as given. A null expression leaves its member untouched, while
		/// any other string, including an empty one, is written.
		/// </summary>
		public string ToggleColExpression { get; set; }

		public string ColorFillExpression { get; set; }

		public string ColorAlarmFillExpression { get; set; }

		public string ColorFrameExpression { get; set; }

		public string ColorFrameAlarmExpression { get; set; }
		#endregion

		#region setting the members in the element
		/// <summary>
		/// The members specified in this helper will be set in the visual element.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// Fill and frame colours have separate normal and alarm paths here, unlike the single
			// normal and alarm colour of AnimatedColoredElementCreatorHelper.
			if (this.ToggleColExpression != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_pColorVariables..ToggleColor",
					this.ToggleColExpression);
			}

			if (this.ColorFillExpression != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_pColorVariables..ColorVars.NormalColors.dwFillColor",
					this.ColorFillExpression);
			}

			if( this.ColorFrameExpression   != null )
			{
				AbstractVisualElemCreator.SetVisualElementMember( genericVisualElem,
					"m_pColorVariables..ColorVars.NormalColors.dwFrameColor",
					this.ColorFrameExpression );
			}

			if( this.ColorAlarmFillExpression !=  null )
			{
				AbstractVisualElemCreator.SetVisualElementMember( genericVisualElem,
					"m_pColorVariables..ColorVars.AlarmColors.dwFillColor",
					this.ColorAlarmFillExpression );
			}

			if( this.ColorFrameAlarmExpression  != null )
			{
				AbstractVisualElemCreator.SetVisualElementMember( genericVisualElem,
					"m_pColorVariables..ColorVars.AlarmColors.dwFrameColor",
					this.ColorFrameAlarmExpression );
			}
		}

#endregion
	}
}
