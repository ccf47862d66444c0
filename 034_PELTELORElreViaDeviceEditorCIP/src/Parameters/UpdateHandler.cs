using System;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Parameters
{
	/// <summary>
	/// Handles changes of the UI controls and of the DeviceEditor connector parameter.
	/// Go through a series of steps to reload changed values and save new values.
	/// </summary>
	public sealed class UpdateHandler : IDisposable
	{
		/// <summary>
		/// Must not be null: the constructor subscribes to it unconditionally.
		/// </summary>
		private readonly IParameterDataModel _model;
		public IConnectorEditor Editor { get; }

		/// <summary>
		/// Creates an UpdateHandler
		/// </summary>
		public UpdateHandler(IConnectorEditor editor, IParameterDataModel model)
		{
			// A null editor is allowed. No parameter events arrive, and GetConnector then always
			// returns null.
			Editor = editor;
			if (Editor != null)
				Editor.ConnectorEditorFrame.ParameterChanged += OnParameterChanged;

			_model = model;
			_model.PropertyChanged += OnModelChanged;
		}

		private void OnParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			// Skips events raised by this handler's own save. Whether any other change needs a
			// reload is up to the model.
			if (!_model.IsSaving && _model.CheckReload(sender, e))
				LoadData();
		}

		private void OnModelChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the first UI change after a load or save is handled, and changes made while
			// loading are ignored.
			if (!_model.IsChanged && !_model.IsLoading)
			{
				_model.IsChanged = true;

				// Without a writable connector the edit cannot be kept, so the UI is reloaded from
				// the device.
				if (GetConnector(true) == null)
					LoadData();
			}
		}

		private void LoadData()
		{
			// Guards against reentry if loading raises PropertyChanged or ParameterChanged. The
			// finally block resets both flags even when LoadData throws, because after a load the
			// UI matches the device.
			if (!_model.IsLoading)
			{
				_model.IsLoading = true;
				try
				{
					_model.LoadData(GetConnector(false));
				}
				finally
				{
					_model.IsLoading = false;
					_model.IsChanged = false;
				}
			}
		}

		private void SaveData(bool force)
		{
			if (_model.IsChanged || force)
			{

				// Set before writing so the ParameterChanged events caused by this save do not
				// trigger a reload of the same data.
				_model.IsSaving = true;
				try
				{
					_model.SaveData(GetConnector(true));
				}
				finally
				{
					_model.IsSaving = false;
					_model.IsChanged = false;
				}
			}
		}

		/// <summary>
		/// Returns the current connector for reading or writing .
		/// </summary>
		/// <param name="writable">if true, a writable connector is retrieved</param>
		/// <returns>the current connector, <c>null</c> if there is no connector editor or the param <paramref name="writable"/> is true, but there is no writable connector</returns>
		public IConnector GetConnector(bool writable)
		{
			IConnector con = null;
			if (Editor != null)
				con = Editor.ConnectorEditorFrame.GetConnector(Editor.ConnectorId, writable);
			return con;
		}

		internal void Reload()
		{
			LoadData();
		}

		internal void Save(bool bCommit, bool bForce = true)
		{
			// bCommit false does nothing. bForce defaults to true, so the save happens even when
			// nothing was changed.
			if (bCommit)
				SaveData(bForce);
		}

		public void Dispose()
		{
			// Must be called to detach from the editor frame and the model. Otherwise both keep
			// this handler alive.
			if (Editor != null)
				Editor.ConnectorEditorFrame.ParameterChanged -= OnParameterChanged;

			if (_model != null)
				_model.PropertyChanged -= OnModelChanged;
		}
	}
}
