using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>Interface for filtering device parameter objects when execting diff.</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDiffViewerDeviceParameterFilterFactory
	{
		/// <summary>
		/// <para>Gets a value indicating how suitable this filter is.</para>
		/// </summary>
		/// <param name="mo">The object in question</param>
		/// <returns>A matching value</returns>
		int GetMatch(IMetaObject mo);

		/// <summary>
		/// <para>Checks if the parameter should be hidden</para>
		/// </summary>
		/// <param name="mo">The meta object</param>
		/// <param name="parameter">The parameter object</param>
		/// <returns>true if the parameter should be hidden, false otherwise</returns>
		bool HideParameter(IMetaObject mo, IParameter parameter);

	}
}
