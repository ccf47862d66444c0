namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Access flags.
	/// </summary>
	public enum PropertyViewAccess
	{
        /// <summary>
        /// Value cannot be accessed or modified.
        /// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        NO_ACCESS,
        /// <summary>
        /// Value can be accessed.
        /// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
        READ_ACCESS,
        /// <summary>
        /// Value can be modified.
        /// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		WRITE_ACCESS,
		// The names the visual element model (663) of another version gives the same access.
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		Read = READ_ACCESS,
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		ReadOnly = READ_ACCESS,
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		Info = READ_ACCESS,
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		ReadWrite = WRITE_ACCESS
	}
}
