/*
 * Base class for the editor's undo steps. It holds the editor it acts on and forwards Undo and
 * Redo to the subclass hooks DoUndo and DoRedo. Merge always returns false, so each action stays a
 * separate undo step.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using System;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	public abstract class AbstractUndoAction : IUndoableAction
	{
		private readonly HierarchicalPropertiesEditor _editor;

		protected AbstractUndoAction(HierarchicalPropertiesEditor editor)
		{
			_editor = editor ?? throw new ArgumentNullException(nameof(editor));
		}

		public virtual string Description => "NoDescription";

		public virtual object Undo()
		{
			return DoUndo();
		}

		public virtual object Redo()
		{
			return DoRedo();
		}

		public virtual bool Merge(IUndoableAction action)
		{
			return false;
		}

		/// <summary>
		/// Requests the configuration with the flag set to true. The subclasses call this at the
		/// start of every undo and redo and do nothing when it returns null.
		/// </summary>
		protected IHierarchicalProperties GetModifiableConfiguration()
		{
			return _editor.GetConfiguration(true);
		}

		protected HierarchicalPropertiesEditor Editor
		{
			get { return _editor; }
		}

		protected abstract object DoUndo();
		protected abstract object DoRedo();
	}
}
