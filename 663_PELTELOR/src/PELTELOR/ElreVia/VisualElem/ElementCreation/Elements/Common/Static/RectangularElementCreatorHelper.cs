using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class RectangularElementCreatorHelper : SimpleRectangularElementCreator,
		IRectangularElementCreator, ICreatorFillingFromElement
	{
		#region member variables
		private Point _center;
		private bool _bCenterSet;
		#endregion
		#region setting the members in the element
		/// <summary>
		/// The members specified in this helper will be set in the visual element.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		internal override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// Set the members of the superclass:
			base.SetVisualElementMembers(genericVisualElem);
			// X and Y are always written as a pair. A center of (0, 0) is written too, because the
			// flag, not the value, marks it as set.
			if (this._bCenterSet)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticCenter.iX",
					this._center.X);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_StaticCenter.iY",
					this._center.Y);
			}
		}
#endregion
		#region setter and getter methods to be exposed in the API

		public Point Center
		{
			set
			{
				this._center = value;
				this._bCenterSet = true;
			}
			get
			{
				return this._center;
			}
		}
#endregion
		#region method for filling the object from a visual element
		/// <see cref="ICreatorFillingFromElement.Fill"/> 
		public override void Fill(GenericVisualElem genericVisualElem)
		{
			// The base members are read first. The center is then marked as set, so a later
			// SetVisualElementMembers writes the values read here back to the element.
			base.Fill(genericVisualElem);
			this._center.X = AbstractVisualElemCreator.GetNumericVisualElementMemberValueAsInt(genericVisualElem,
				"m_StaticCenter.iX");
			this._center.Y = AbstractVisualElemCreator.GetNumericVisualElementMemberValueAsInt(genericVisualElem,
				"m_StaticCenter.iY");
			this._bCenterSet = true;
		}
#endregion
	}
}
