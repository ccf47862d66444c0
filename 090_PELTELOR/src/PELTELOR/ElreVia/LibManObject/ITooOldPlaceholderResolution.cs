namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System;
	using PELTELOR.ElreVia.Core.Components;
	#endregion
    /// <summary>
    /// Definition of an interface to get provided objects for placeholder resolution
    /// </summary>
	[ReleasedInterface]
    public interface ITooOldPlaceholderResolution
    {
		/// <summary>
		/// Gets the name of the placeholder.
		/// </summary>
		/// <value>The name of the placeholder.</value>
		string PlaceholderName { get; }
		/// <summary>
		/// Gets the version in use.
		/// </summary>
		/// <value>The version in use.</value>
		Version VersionInUse { get; }
		/// <summary>
		/// Gets the version required.
		/// </summary>
		/// <value>The version required.</value>
		Version VersionRequired { get; }
		/// <summary>
		/// Gets the lib man item.
		/// </summary>
		/// <value>The lib man item.</value>
		ILibManItem LibManItem { get; }
		/// <summary>
		/// Gets the lib man object.
		/// </summary>
		/// <value>The lib man object.</value>
		Guid LibManObject { get; }
    }
}
