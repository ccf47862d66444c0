using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDriverInfo14</para>
	/// <para>extended DriverInfo interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDriverInfo14 : IDriverInfo13
	{
		/// <summary> Get the names of all referenced tasks through all connectors. </summary>
		/// <value>A non-null list of referenced task names.</value>
		IEnumerable<string> RequiredTaskNames
		{
			// The value is documented as never null, so callers can enumerate it without checking
			// for null.
			get;
		}
	}
}
