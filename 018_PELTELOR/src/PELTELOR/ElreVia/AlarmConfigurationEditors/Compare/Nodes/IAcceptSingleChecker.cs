/*
 * Decides whether one differing node pair in a diff viewer may be accepted on its own.
 */
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
	interface IAcceptSingleChecker
	{
		bool CanAcceptSingle(IDiffGenericViewer viewer, IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight);
	}
}
