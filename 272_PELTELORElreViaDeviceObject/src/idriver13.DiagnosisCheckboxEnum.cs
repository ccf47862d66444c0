namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>Enum to add some mode to the input channel "Diagnosis".</para>
	/// <para>None is the default for all possible values</para>
	/// </summary>
	/// <remarks>
	/// <para>Currently used for backward compatibility support</para>
	/// </remarks>
	public enum DiagnosisCheckboxEnum
	{
		/// <summary>Default behaviour</summary>
		None = 0,
		/// <summary>Diagnosis shall be handled as simple input bit, overriding the default behaviour</summary>
		DiagToInputBits = 1

	}
}
