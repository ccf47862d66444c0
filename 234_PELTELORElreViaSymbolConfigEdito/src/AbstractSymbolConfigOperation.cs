/*
 * Base for the editor's undo steps: Undo and Redo run the subclass step only while the editor has
 * an object to modify, and both always return null. NotifyParents drains a ChildFirstUpdateSet
 * deepest node first.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal abstract class AbstractSymbolConfigOperation : IUndoableAction
	{
		protected readonly SymbolConfigEditor SymbolConfigEditor;

		#region IUndoableAction Members

		public string Description
		{
			get { return Strings.SymbolConfigUndoOperationDescription; }
		}

		public bool Merge(IUndoableAction action)
		{
			return false;
		}

		public object Redo()
		{
			if (SymbolConfigEditor.GetObjectToModify() == null)
				return null;
			RedoImpl();
			return null;
		}

		public object Undo()
		{
			if (SymbolConfigEditor.GetObjectToModify() == null)
				return null;
			UndoImpl();
			return null;
		}

		#endregion

		protected abstract void UndoImpl();
		protected abstract void RedoImpl();

		protected AbstractSymbolConfigOperation(SymbolConfigEditor editor)
		{
			SymbolConfigEditor = editor;
		}
		protected static void NotifyParents(ChildFirstUpdateSet notifiedParents)
		{
			// The set is handed to each call and Count is rechecked on every pass, so any parent
			// added during a call is also evaluated.
			while (notifiedParents.Count > 0)
			{
				notifiedParents.PopDeepest().EvaluateChangedChildren(
					notifiedParents);
			}
		}
	}
}
