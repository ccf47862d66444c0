namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System;
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// Placeholderresolver variant of a IPlaceholderLibManItem.
	/// Placeholderresolving can thusly be done not only by user interaction, but also via callback, to
	/// either get the resolution or assist the user interaction.
	/// Can be used for DynLib placeholders.
	/// For a detailed example, look at how the AmlPlaceholderResolver works.
	/// </summary>
	[ReleasedInterface]
	public interface IPlaceholderLibManItem2: IPlaceholderLibManItem
	{
		/// <summary>
		/// Gets or sets the IPlaceholderResolver guid.
		/// </summary>
		/// <value>The resolver GUID.</value>
		Guid ResolverGuid { get; set; }
	}
}
