using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Basic class for the undoable operations of the browse page.
	/// </summary>
	internal abstract class AbstractBrowseOperation
		: IUndoableAction
	{
		/// <summary>
		/// Browse operations bypass AbstractUndoAction: no wait cursor and no page switch. Merge
		/// returns false, so each operation is its own undo step.
		/// </summary>
		protected AbstractBrowseOperation()
		{
		}

		public abstract object Undo();

		public abstract object Redo();

		public string Description
		{
			get
			{
				return "NoDescription";
			}
		}

		public bool Merge(IUndoableAction action)
		{
			return false;
		}
	}
}
