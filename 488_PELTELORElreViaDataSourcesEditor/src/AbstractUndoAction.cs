using System;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Basic class, which <see cref="IUndoableAction" /> classes of the data source editor could derrive from.
	/// </summary>
	public abstract class AbstractUndoAction
		: IUndoableAction
	{
		DataSourceEditor _editor;

		/// <summary>
		/// Constructor with initial necessary arguments.
		/// </summary>
		/// <param name="editor"><see cref="DataSourceEditor"/> that will be affected by the
		/// undo and redo methods.</param>
		protected AbstractUndoAction(DataSourceEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException("editor");
			this._editor = editor;
		}

		/// <summary>
		/// Returns the description of this undo action.
		/// </summary>
		/// <returns>"NoDescription" as default text(not implementd).</returns>
		public virtual string Description
		{
			get
			{
				return "NoDescription";
			}
		}

		/// <summary>
		/// Triggers the undoing of the action.
		/// </summary>
		/// <returns>result of <see cref="DoUndo"/></returns>
		public virtual object Undo()
		{
			try
			{
				this.Editor.Cursor = Cursors.WaitCursor;
				// The modifiable object is fetched here, outside DoUndo, as the remark on
				// GetModifiableDataSourceObject requires. Derived actions use the argument
				// instead.
				IDataSourceObject clone = this.GetModifiableDataSourceObject();
				// The affected page is selected before DoUndo runs, so the derived action always
				// works with its page active.
				this.Editor.SelectDataSourceEditorPageType(AffectedPage);
				return DoUndo(clone);
			}
			finally
			{
				// Runs even if DoUndo throws. It sets the Default cursor, not the one that was
				// shown before.
				this.Editor.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Triggers the redoing of the action.
		/// </summary>
		/// <returns>result of <see cref="DoRedo"/></returns>
		public virtual object Redo()
		{
			try
			{
				this.Editor.Cursor = Cursors.WaitCursor;
				IDataSourceObject clone = this.GetModifiableDataSourceObject();
				this.Editor.SelectDataSourceEditorPageType(AffectedPage);
				return DoRedo(clone);
			}
			finally
			{
				this.Editor.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Merges this action with the subsequent action if possible,
		/// otherwise returns false.
		/// </summary>
		/// <param name="action">The subsequent action.</param>
		/// <returns><see langword="false"/> (not implemented).</returns>
		public virtual bool Merge(IUndoableAction action)
		{
			// Never merging keeps every action a separate undo step.
			return false;
		}

		/// <summary>
		/// Method of derriving classes to do the undo depending operations.
		/// </summary>
		/// <param name="dataSourceObject">Modifible clone of wrapped <see cref="IDataSourceObject"/></param>
		/// <returns>undone object, if sensful, else <see langword="null"/></returns>
		protected abstract object DoUndo(IDataSourceObject dataSourceObject);

		/// <summary>
		/// Method of derriving classes to the redo depending operations.
		/// </summary>
		/// <param name="dataSourceObject">Modifible clone of wrapped <see cref="IDataSourceObject"/></param>
		/// <returns>redone object, if sensful, else <see langword="null"/></returns>
		protected abstract object DoRedo(IDataSourceObject dataSourceObject);

		/// <summary>
		/// Gets the currently modifiable <see cref="IDataSourceObject"/> object in the editor
		/// for undoing and redoing.
		/// </summary>
		/// <returns>modifiable <see cref="IDataSourceObject"/> object.</returns>
		/// <remarks>
		/// <para>
		/// Note: Must not called in a un-/redo method directly to ensure access to the correct
		/// version of the modifiable clone.
		/// </para>
		/// </remarks>
		/// <seealso cref="DataSourceEditor.ObjectToModify"/>
		protected IDataSourceObject GetModifiableDataSourceObject()
		{
			return this._editor.ObjectToModify;
		}

		/// <summary>
		/// Gets the <see cref="DataSourceEditor"/> of this undo action.
		/// </summary>
		protected DataSourceEditor Editor
		{
			get
			{
				return this._editor;
			}
		}



		/// <summary>
		/// Decides which page is selected before each undo and redo; derived actions also pass it
		/// to Editor.TreeTableView.
		/// </summary>
		internal abstract DataSourceEditorPageType AffectedPage
		{
			get;
		}
	}
}
