namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Interface for visualisation parameters
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationParameters2 : IVisualisationParameters
	{
		/// <summary>
		/// Return the array of frame parameter assignments
		/// </summary>
		IFrameParameterAssignment[] Assignments { get; }
	}
}
