namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class AnimatedColoredElementCreatorHelper : IAnimatedColoredElementCreator
	{
		#region property definitions to be exposed in the API

		/// <summary>
		/// A null expression leaves its member untouched.
		/// </summary>
		public string ToggleColorExpression { get; set; }

		public string ColorExpression { get; set; }

		public string ColorAlarmExpression { get; set; }
		#endregion

		#region setting the members in the element
		/// <summary>
		/// The members specified in this helper will be set in the visual element.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if (this.ToggleColorExpression != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_pColorVariables..ToggleColor",
					this.ToggleColorExpression);

			}
			// Normal and alarm colours each map to one path, with no separate fill and frame
			// colours.
			if (this.ColorExpression != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_pColorVariables..ColorVars.dwNormalColor",
					this.ColorExpression);
			}
			if (this.ColorAlarmExpression != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_pColorVariables..ColorVars.dwAlarmColor",
					this.ColorAlarmExpression);

			}
		}
#endregion
	}
}
