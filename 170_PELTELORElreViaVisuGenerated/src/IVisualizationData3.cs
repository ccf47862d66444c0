namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.OnlineExpressionInterpreter;

	/// <summary>
	/// Interface for visualization data
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers((IECCodeConverter.RegisterIdentifiersOrdinal)6200)]
	public interface IVisualizationData3 : IVisualizationData2
	{
		/// <summary>
		/// Sets the <see cref="IOnlineVarRefCreateArgumentsFactory"/>.
		/// </summary>
		/// <param name="factory">The factory.</param>
		void SetOnlineVarRefCreateArgumentsFactory(IOnlineVarRefCreateArgumentsFactory factory);
		
		/// <summary>
		/// Gets the <see cref="IOnlineVarRefCreateArgumentsFactory"/>.
		/// </summary>
		/// <returns>The factory.</returns>
		IOnlineVarRefCreateArgumentsFactory GetOnlineVarRefCreateArgumentsFactory();
	}
}
