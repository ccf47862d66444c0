using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class AnimatedBitmapElementCreatorHelper : IAnimatedBitmapElementCreator
	{
		#region property definitions to be exposed in the API
		/// <summary>
		/// Both accessors throw, and the helper writes nothing to an element.
		/// </summary>
		public string BitmapIDExpression
		{
			set
			{
				throw new Exception("Not yet implemented.");
			}
			get
			{
				throw new Exception("Not yet implemented.");
			}
		}
		#endregion
	}
}
