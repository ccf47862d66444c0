namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// Definition of an interface to identify a placeholder library.
	/// </summary>
	[ReleasedInterface]
	public interface IRequiredPlaceholderLibrary: IRequiredLibrary
	{
		/// <summary>
		/// Gets or sets the placeholder.
		/// </summary>
		/// <value>The placeholder.</value>
		string Placeholder { get; set; }

		/// <summary>
		/// Name of the library the placeholder resolves to by default, as opposed to the
		/// placeholder name itself.
		/// </summary>
		string DefaultResolution { get; set; }
	}
}
