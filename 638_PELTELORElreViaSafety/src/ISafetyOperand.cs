namespace PELTELOR.ElreVia.Safety
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Expressions;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Safety.NWLObject;

	/// <summary>
	/// The interface for all safety operands.
	/// </summary>
	[ReleasedInterface()]
	public interface ISafetyOperand : IOperand5
	{
		/// <summary>
		/// Gets or sets a value indicating whether is an empty pin.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is an empty pin; otherwise, <c>false</c>.
		/// </value>
		bool EmptyPin { get; set; }
	}
}
