namespace PELTELOR.ElreVia.VisuGenerated
{
	/// <summary>
	/// Interface for visualization elements
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationElement
	{
		/// <summary>
		/// return the IEC Element
		/// </summary>
		IVisualElementIEC VisualElementIEC {get;}
	
		/// <summary>
		/// return the VisualElement
		/// </summary>
		VisualElem.IVisualElem VisualElem {get;}

		/// <summary>
		/// return the TopLevelPosition
		/// </summary>
		int TopLevelPosition {get;}

		/// <summary>
		/// Returns the <see cref="IInputConfiguration"/> for this visualization element.
		/// </summary>
		VisualElem.IInputConfiguration InputConfiguration{get;}
	}
}
