namespace PELTELOR.ElreVia.LibManObject
{
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// The interface representing a placeholder library.
	/// </summary>
	[ReleasedInterface]
	public interface IPlaceholderLibManItem3 : IPlaceholderLibManItem2
	{
		/// <summary>
		/// Gets a value indicating whether this instance's resolution is not necessary.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance's resolution is not necessary; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>This is useful mostly for library blacklisting via placeholderlibraries</remarks>
		bool ResolutionNotRequired { get; }
	}
}
