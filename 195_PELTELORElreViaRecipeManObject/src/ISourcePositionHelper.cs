using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Interface of the object that converts source positions to recipe, recipe value and recipe variable and back.
	/// </summary>
	[ReleasedInterface()]
	public interface ISourcePositionHelper
	{
		/// <summary>
		/// Creates a transient position info that can be used to use the <see cref="GetSourcePosition"/> function (As an example when inserting a new variable).
		/// </summary>
		/// <returns>The position info.</returns>
        ISourcePositionInfo CreateNewPositionInfo();
		/// <summary>
		/// <para>Gets a position info from the source position.</para>
		/// </summary>
		/// <param name="lPosition">The position to convert.</param>
		/// <returns>The position info.</returns>
        ISourcePositionInfo GetPositionInfo(long lPosition);
		/// <summary>
		/// <para>Gets the source position from the position info.</para>
		/// </summary>
		/// <param name="info">The info to convert.</param>
		/// <returns>The source position or -1 if this cannot be determined.</returns>
        long GetSourcePosition(ISourcePositionInfo info);
	}
}
