/*
 * Defines five permission states, including cleared variants and None.
 */
namespace PELTELOR.ElreVia.UserManagementUI
{
	internal enum GroupPermission
	{
		Granted,
		Denied,
		ClearedGranted,
		ClearedDenied,
		None
	}
}
