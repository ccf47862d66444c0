namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class AnimatedFilledElementCreatorHelper : IAnimatedFilledElementCreator
	{
		#region property definitions to be exposed in the API
		/// <summary>
		/// Both accessors throw, and the helper writes nothing to an element.
		/// </summary>
		public string FillAttributesExpression
		{
			set
			{
				throw new System.Exception("Not yet implemented.");
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		#endregion
	}
}
