namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>SymbolicAccess</para>
	/// <para>defines the symbolic access mode within the device</para>
	/// </summary>
	public enum SymbolicAccessMode
	{
		/// <summary> symbolic read and write access are being allowed (default)</summary>
		ReadWriteAccess = 0,
		/// <summary> only symbolic read access is being allowed</summary>
		ReadAccess = 2,
		/// <summary> none of symbolic read or write access are being allowed</summary>
		NoAccess = 4,

		/// <summary> crappy value that bears no semantic meaning but to make the Binder parameters to work.</summary>
		BinderAccessMask = 4 | 2 | 1
	}
}
