namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// The parameters a frame hands its visualization; IVisualisationParameters2 to 4 add to it. The file held no
	/// declaration: written from its callers.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IVisualisationParameters
	{
	}


}
