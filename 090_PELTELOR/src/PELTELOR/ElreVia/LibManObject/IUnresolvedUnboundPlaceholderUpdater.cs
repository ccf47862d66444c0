namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;

	#endregion

	/// <summary>
	/// Definition of an interface to provide updates of available placeholders. 
	/// </summary>
	[ReleasedInterface]
	public interface IUnresolvedUnboundPlaceholderUpdater
	{
		/// <summary>
		/// Gets the details handler.
		/// </summary>
		/// <value>The details handler.</value>
		MessageDetailsHandler DetailsHandler { get; }
	}
}
