namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.IECCodeConverter;

	/// <summary>
	/// Interface to be implemented if a visualisation shall listen on visibility changes of the referenced child visualisation
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationVisibilityChangeListener
	{
		/// <summary>
		/// Method which is called from child visualisation when its visibility changes
		/// </summary>
		/// <param name="bVisible">True if the child is now visibile</param>
		/// <param name="visualization">The instance of the child visualization calling this method</param>
        /// <param name="globalContext">The global context</param>
		void OnVisibilityChanged(bool bVisible, IVisualisationIEC visualization, IGlobalContext globalContext);
	}
}
