namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives

	using PELTELOR.ElreVia.Core.Components;

	#endregion

	/// <summary>
	/// The interface representing a placeholder library. 
	/// Placeholder libraries are used to represent container-libraries, which does not reference another library
	/// but is used to represent some specialized context or features like a functioncall via placeholder-library-call.
	/// The actual libraryname can be dynamic or may be known later on or changed by user.
	/// </summary>
	[ReleasedInterface]
	public interface IPlaceholderLibManItem: ILibManItem
	{
		/// <summary>
		/// Gets or sets the name of the default ManagedLibrary this placeholder should be resolved to.
		/// </summary>
		/// <value>The default resolution.</value>
		string DefaultResolution { get; set; }

		/// <summary>
		/// Gets the managed library this placeholder is effectively resolved to.
		/// </summary>
		/// <value>The effective resolution.</value>
		IManagedLibrary EffectiveResolution { get; }
		
		/// <summary>
		/// Gets the name of the placeholder library.
		/// </summary>
		/// <value>The name of the placeholder library.</value>
		string PlaceholderName { get; }
	}
}
