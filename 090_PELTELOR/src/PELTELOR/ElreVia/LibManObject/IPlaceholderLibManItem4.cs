namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives

	using PELTELOR.ElreVia.Core.Components;

	#endregion

	/// <summary>
	/// Actual handling of several placeholder stuff done manually by user:
	/// Redirection, Resolution,...
	/// </summary>
	[ReleasedInterface]
	public interface IPlaceholderLibManItem4 : IPlaceholderLibManItem3
	{
		/// <summary>
		/// Gets a value indicating whether the resolution was redirected by user, e.g. if the placeholder resolved library is missing,
		/// user may set this placeholder not to use the missing library, but another existing library.
		/// </summary>
		/// <value>
		/// <c>true</c> if [resolution redirected]; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>This is useful for userprojects that have missing libraries</remarks>
		bool RedirectedResolution { get; }

		/// <summary>
		/// Gets the effective resolution (MC/UL/LibName) ignoring the resolution redirection.
		/// </summary>
		/// <value>The effective resolution ignore redirection.</value>
		string EffectiveResolutionIgnoreRedirection { get; }

		/// <summary>
		/// Gets the placeholder resolution information.
		/// </summary>
		/// <value>The resolution information.</value>
		string ResolutionInfo { get; }
	}
}
