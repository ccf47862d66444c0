using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>IDriverInfo13</para>
	/// <para>extended DriverInfo interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDriverInfo13 : IDriverInfo12
	{
		/// <summary>
		/// <para>GetSet the value for the backwards-compatibility case</para>
		/// <para>Currently used to force Diag-Channel to bit type.</para>
		/// </summary>
		DiagnosisCheckboxEnum DiagnosisCheckboxMode { get; set; }
	}
}
