/*
 * Byte-sized variable type codes that start at VT_TIME = 0 and count upward.
 */
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	enum VarType : byte
	{
		VT_TIME = 0,
		VT_DWORD,
		VT_DINT,
		VT_INT,
		VT_STATE
	}
}
