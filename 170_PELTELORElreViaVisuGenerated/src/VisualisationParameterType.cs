namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.IECCodeConverter;
	
	/// <summary>
	/// describes variable usage.
	/// </summary>
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public enum VisualisationParameterType
	{
        /// <summary>
        /// The parameter type is undefined, e.g. the parameter is an expression.
        /// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Undefined,
		/// <summary>
		/// The parameter is bound as an input variable; values follow declaration order, so
		/// inserting or reordering members changes them.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		VarInput,
		/// <summary>
		/// The parameter is bound as an in-out variable.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		VarInout,
		/// <summary>
		/// The parameter is bound as a local variable.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		VarLocal,
		// The kinds 671's parameters and online manager tell apart: the names above in its words, an instance, a parameter standing for its real value, a local variable already processed, and what the placeholders of an expression were
		None = Undefined, Unknown = Undefined, InOut = VarInout, Instance = 4, RealValue = 5, ProcessedVisuLocalVariable = 6, OnlyAssigned = 7, OnlyNonAssigned = 8, OnlyLocalConstant = 9
	}
}
