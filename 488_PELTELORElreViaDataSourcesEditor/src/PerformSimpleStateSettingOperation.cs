/*
 * Generic undo operation for a single browse setting. It stores the value from before and after a
 * change and hands one of them to the subclass's SetValue on Undo or Redo; both return null.
 */
using PELTELOR.ElreVia.DataSourcesEditor.Browse;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Operatoin where only one properity has changed.
	/// </summary>
	/// <typeparam name="TState">The type of the state</typeparam>
	internal abstract class PerformSimpleStateSettingOperation<TState>
		: AbstractBrowseOperation
	{
		protected readonly BrowseControl browseControl;
		private readonly TState _bNewState;
		private readonly TState _bOldState;

		protected PerformSimpleStateSettingOperation(BrowseControl browseControl,
			TState newState, TState oldState)
		{
			this.browseControl = browseControl;
			this._bNewState = newState;
			this._bOldState = oldState;
		}

		/// <summary>
		/// Undo calls this with the old value and Redo with the new one, so it must apply exactly
		/// the value it is given.
		/// </summary>
		protected abstract void SetValue(TState bValue);

		public override object Undo()
		{
			SetValue(this._bOldState);
			return null;
		}

		public override object Redo()
		{
			SetValue(this._bNewState);
			return null;
		}
	}
}
