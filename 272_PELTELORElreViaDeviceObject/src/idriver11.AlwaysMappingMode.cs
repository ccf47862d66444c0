namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>device application mapping mode</para>
	/// </summary>
	public enum AlwaysMappingMode
	{
		/// <summary>no output mapping</summary>
		None,
		/// <summary>output mapping on warning</summary>
		Warning,
		/// <summary>output mapping anyway</summary>
		Always
	}
}
