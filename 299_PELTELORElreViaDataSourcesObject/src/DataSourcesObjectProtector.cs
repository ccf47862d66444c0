using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	public partial class DataSourcesObjectProtector
	{
		/// <summary>The undo manager of the project, whose compound action a "for all" answer lasts.</summary>
		private static IUndoManager2 UndoManager(int nProj)
		{
			return (IUndoManager2)OH.GetUndoManager(nProj);
		}
	}
}
