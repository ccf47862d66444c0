using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// Base class for undo actions in the hotkeys editor. Forces to implement to abstract methods
	/// for undo and redo.
	/// <p>
	/// In addition, the editor is notified when anything happens that invalidates the hotkeys. 
	/// </p>
	/// </summary>
	public abstract class AbstractUndoAction : IUndoableAction
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="editor"></param>
		protected AbstractUndoAction (HotkeysEditor editor)
		{
			if (editor == null)
			{
				throw new ArgumentNullException ("editor");
			}
			_editor = editor;
		}

		/// <summary>
		/// Actually perform the undo. An implementing class must override this method in order to provide its logic.
		/// </summary>
		/// <returns></returns>
		protected abstract object DoUndo();

		/// <summary>
		/// Actually perform the redo. An implementing class must override this method in order to provide its logic.
		/// </summary>
		/// <returns></returns>
		protected abstract object DoRedo();

		#region IUndoableAction implementation

		///<inheritdoc/>
		public virtual string Description
		{
			get { return "NoDescription"; }
		}

		///<inheritdoc/>
		public virtual object Undo()
		{
			// The editor is notified after the undo work is done, so listeners see the finished
			// state.
			object result = DoUndo();
			_editor.RaiseModificationDone (this);
			return result;
		}

		///<inheritdoc/>
		public virtual bool Merge (IUndoableAction action)
		{
			// Actions are never merged, so each add or remove stays its own undo step.
			return false;
		}

		///<inheritdoc/>
		public virtual object Redo()
		{
			object result = DoRedo();
			_editor.RaiseModificationDone (this);
			return result;
		}
		
		#endregion

		/// <summary>
		/// Provides the modifiable hotkeys configuration
		/// </summary>
		protected IHotkeysConfiguration GetModifiableHotkeys()
		{
			// Requests the hotkeys in modifiable form because undo and redo change them.
			return _editor.GetHotkeys (true);
		}

		/// <summary>
		/// Returns the editor given to the constructor
		/// </summary>
		protected HotkeysEditor Editor
		{
			get { return _editor; }
		}

		#region Member variables

		HotkeysEditor _editor;

		#endregion
	}
}
