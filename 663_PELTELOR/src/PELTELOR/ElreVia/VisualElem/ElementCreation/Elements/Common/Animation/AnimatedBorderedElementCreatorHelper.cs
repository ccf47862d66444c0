/*
 * Implements IAnimatedBorderedElementCreator with four string expression properties for line
 * width, frame colour, alarm frame colour and frame attributes. Every get and set accessor throws
 * System.Exception, so the class keeps no state and has no method that writes to a visual element.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation.CheckBoxAnimatedCreator"/>
	/// and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class AnimatedBorderedElementCreatorHelper : IAnimatedBorderedElementCreator
	{
		#region property definitions to be exposed in the API
		/// <summary>
		/// No backing field exists here, so an assignment raises the exception before any value is
		/// kept.
		/// </summary>
		public string LineWidthExpression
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
		public string FrameColorExpression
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
		public string FrameColorAlarmExpression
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
		public string FrameAttributesExpression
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
