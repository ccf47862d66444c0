/*
 * Implements IAnimatedRectangularElementCreator with eight string properties. Four cover absolute
 * movement (X, Y, rotation and scaling), and four cover relative movement of the top-left and
 * bottom-right corners. Every get and set accessor throws System.Exception, so the class holds no
 * fields and has no method that writes to a visual element. Callers should not assign any of these
 * properties, since the assignment itself raises the exception.
 */
namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation.CheckBoxAnimatedCreator"/>
	/// and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class AnimatedRectangularElementCreatorHelper : IAnimatedRectangularElementCreator
	{
		#region property definitions to be exposed in the API
		/// <summary>
		/// System.Exception is written out in full because this file has no using directive for
		/// System.
		/// </summary>
		public string AbsoluteMovementX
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
		public string AbsoluteMovementY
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
		public string AbsoluteMovementRotation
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
		public string AbsoluteMovementScaling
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
		/// <summary>
		/// The four relative-movement properties follow the same pattern, one per corner
		/// coordinate.
		/// </summary>
		public string RelativeMovementTopLeftX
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
		public string RelativeMovementTopLeftY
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
		public string RelativeMovementBottomRightX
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
		public string RelativeMovementBottomRightY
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
