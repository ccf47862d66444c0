using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Platform;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>Comparer factory for device objects</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObjectComparerFactory
	{
		/// <summary>
		/// <para>Gets a value indicating how suitable this comparer is</para>
		/// <para>2: used specific
		/// 1: suitable</para>
		/// <para>0: not suitable</para>
		/// <para>-1 - -4 disabled. Will count as -2 when comparing.</para>
		/// </summary>
		/// <param name="leftObject">The left meta object</param>
		/// <param name="rightObject">The right meta object</param>
		/// <returns>A matching value</returns>
		int GetMatch(IObject leftObject, IObject rightObject);

		/// <summary>
		/// <para>Compares two objects and gibes a value indicating if these are equal</para>
		/// </summary>
		/// <param name="leftObject">The left object</param>
		/// <param name="rightObject">The right object</param>
		/// <param name="bIgnoreWhitespace">`Indicating if white spaces should be ignored</param>
		/// <param name="bIgnoreComments">Indicating if comments should be ignored</param>
		/// <param name="bIgnoreProperties">Indicating if properties should be ignored</param>
		bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
	}
}
