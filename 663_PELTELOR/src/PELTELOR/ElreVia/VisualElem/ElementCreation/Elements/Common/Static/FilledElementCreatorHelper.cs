namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class FilledElementCreatorHelper : IFilledElementCreator
	{
		#region setting the members in the element
		/// <summary>
		/// The members specified in this helper will be set in the visual element.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// -1 means "not set". Otherwise the enum name is written as a string to the fixed
			// fill-flags path.
			if (0 <= (int)this._fillAttributes)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_StaticElementLook.dwFillFlags", this._fillAttributes.ToString());
			}
		}
		#endregion
		#region setter methods to be exposed in the API
		public VisuEnumBrushStyle FillAttributes
		{
			set
			{
				this._fillAttributes = value;
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		#endregion
		#region private member variables
		/// <summary>
		/// The -1 start value is the "not set" marker checked in SetVisualElementMembers.
		/// </summary>
		private VisuEnumBrushStyle _fillAttributes = (VisuEnumBrushStyle)(-1);
		#endregion
	}
}
