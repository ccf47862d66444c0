/*
 * Declares indexed read access to trace variables, with a count and an emptiness check.
 */
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace.Iterator
{
	internal interface ITraceMgrVariableIterator
	{
		bool HasVariables();
		int GetCount();
		ITraceMgrVariable GetVariable(int iIndex);
	}
}
