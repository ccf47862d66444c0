namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia.VisuGenerated;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Interface for Visualisation frame access
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationIECFrameAccess
	{
		/// <summary>
		/// Find the Frame with the given ID
		/// </summary>
		/// <param name="elementIdentification">The element identification.</param>
		/// <returns>the element base of the element or null if it is not found</returns>
		IFrameElementBase FindFrameInstance(Guid elementIdentification);
	}
}
