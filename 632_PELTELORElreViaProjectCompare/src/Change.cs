/*
 * One hunk of an edit script: start indices in both sequences, deleted and inserted counts, and
 * Link to the next hunk.
 */
namespace PELTELOR.ElreVia.ProjectCompare
{
	internal class Change
	{
		internal Change(int nLine0, int nLine1, int nDeleted, int nInserted, Change old)
		{
			this.Link = old;
			this.Inserted = nInserted;
			this.Deleted = nDeleted;
			this.Line0 = nLine0;
			this.Line1 = nLine1;
		}

		internal Change Link;

		internal int Inserted;

		internal int Deleted;

		internal int Line0;

		internal int Line1;
	}
}
