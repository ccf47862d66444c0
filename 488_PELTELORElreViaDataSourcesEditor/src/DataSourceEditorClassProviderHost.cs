/*
 * Adapts the editor for the provider's settings control. It exposes the project and object
 * identity, the read and modify copies of the provider settings, and the editor's undo manager.
 * Each action from the settings control is wrapped in a communication-page modification action
 * before the editor applies and records it.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;


namespace PELTELOR.ElreVia.DataSourcesEditor {
	partial class DataSourceEditor {
		/// <summary>
		/// Integrating an editor into the provider settings user control.
		/// </summary>
		private class EditorProviderSettingsControlHost : IProviderSettingsControlHost {
			private DataSourceEditor _parent;

			internal EditorProviderSettingsControlHost(DataSourceEditor ed) {
				this._parent = ed;
			}

			public int ProjectHandle {
				get { return _parent.ProjectHandle; }
			}

			public Guid ObjectGuid {
				get { return _parent.ObjectGuid; }
			}

			/// <summary>
			/// A null action throws; any other action is wrapped and goes through the editor's
			/// PerformUndoAction, so it is applied and recorded in one history.
			/// </summary>
			public void PerformUndoAction(IUndoableAction action) {
				if (action == null) {
					throw new ArgumentNullException("action");
				}
				this._parent.PerformUndoAction(new CommPageModificationAction(this._parent, action));
			}

			public IProviderSettings GetSettingsToRead() {
				return this._parent.ObjectToRead.ProviderSettings;
			}

			/// <summary>
			/// Returns null when no modify copy can be obtained, so the settings control must
			/// handle a read-only case.
			/// </summary>
			public IProviderSettings GetSettingsToModify() {
				IDataSourceObject dso = this._parent.ObjectToModify;
				if (dso == null) {
					return null;
				}
				return dso.ProviderSettings;
			}

			/// <summary>
			/// Opens compounds on the editor's own manager, so settings edits group with the rest
			/// of the editor's history.
			/// </summary>
			public void BeginCompoundAction(string description) {
				this._parent._undoMgr.BeginCompoundAction(description);
			}

			public void EndCompoundAction() {
				this._parent._undoMgr.EndCompoundAction();
			}
		}

	}
}
