using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor
{
///<summary>Base class for all library manager actions that can change the library manager's underlying data.
///</summary>
	internal abstract class AbstractLibManAction : IUndoableAction
	{
		#region Undo/Redo helper objects

		/// <summary>
		/// Gets an ILibManUndoRedoPerformer instance that can be used to change the library
		/// manager's underlying data.
		/// </summary>
		internal ILibManUndoRedoPerformer UndoRedoPerformer { get; private set; }

		#endregion

		/// <summary>
		/// The performer is held for the action's whole lifetime, and every subclass makes all its
		/// Undo and Redo data changes through it.
		/// </summary>
		protected AbstractLibManAction(ILibManUndoRedoPerformer undoRedoPerformer)
		{
			this.UndoRedoPerformer = undoRedoPerformer;
		}

		public virtual string Description
		{
			get
			{
				return string.Empty;
			}
		}

		public abstract object Undo();

		public abstract object Redo();

		/// <summary>
		/// Returning false keeps each action as its own undo step. A subclass may override this to
		/// fold a following action into itself.
		/// </summary>
		public virtual bool Merge(IUndoableAction action)
		{
			return false;
		}
	}
}
