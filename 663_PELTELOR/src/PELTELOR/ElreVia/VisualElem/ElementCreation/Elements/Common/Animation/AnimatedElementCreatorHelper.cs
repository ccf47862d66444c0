using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class AnimatedElementCreatorHelper : IAnimatedElementCreator
	{
		#region member variables
		private string _stDeactivateInputsExpression;
		private string _stInvisibleExpression;
		#endregion
		#region setter methods to be exposed in the API

		public string InvisibleExpression
		{
			set
			{
				this._stInvisibleExpression = value;
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		public string DeactivateInputsExpression
		{
			set
			{
				this._stDeactivateInputsExpression = value;
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		#endregion

		#region setting the members in the element
		/// <summary>
		/// The members specified in this helper will be set in the visual element.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// A null expression leaves its state member untouched. The two members are independent
			// of each other.
			if (this._stDeactivateInputsExpression != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, PATH_DEACT_INPUTS,
					this._stDeactivateInputsExpression);
			}
			if (this._stInvisibleExpression != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, PATH_INVISIBLE,
					this._stInvisibleExpression);
			}
		}
#endregion

		#region private members
		/// <summary>
		/// Static but not readonly, so these paths are shared by and changeable for all instances.
		/// </summary>
		private static string PATH_DEACT_INPUTS = "m_pStateVariables..State.bInputDeactivated";
		private static string PATH_INVISIBLE = "m_pStateVariables..State.bInvisible";
#endregion
	}
}
