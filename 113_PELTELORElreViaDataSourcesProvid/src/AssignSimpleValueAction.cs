using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	#region AssignSimpleValueAction
	/// <summary>
	/// Action for a setting that only consist of one value.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	class AssignSimpleValueAction<T> : SettingsControlAction
	{
		private readonly SettingsControl _control;
		private readonly T _newValue, _oldValue;
		/// <summary>
		/// The default _clone ignores the value and copies the current settings. The default
		/// _assign does nothing, so subclasses override Assign.
		/// </summary>
		private readonly Func<Settings, T, Settings> _clone;
		private readonly Action<Settings, T> _assign;

		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AssignSimpleValueAction{T}"/> class.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="newValue">The new value.</param>
		/// <param name="oldValue">The old value.</param>
		/// <exception cref="System.ArgumentNullException">control</exception>
		internal AssignSimpleValueAction(SettingsControl control, T newValue, T oldValue)
			: this(control, newValue, oldValue, (settings, value) => (Settings)settings.Clone(), (settings, value) => { })
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AssignSimpleValueAction{T}"/> class.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="newValue">The new value.</param>
		/// <param name="oldValue">The old value.</param>
		/// <exception cref="System.ArgumentNullException">control</exception>
		internal AssignSimpleValueAction(SettingsControl control, T newValue, T oldValue, Func<Settings, T, Settings> clone, Action<Settings, T> assign)
			: base(control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			_control = control;
			_newValue = newValue;
			_oldValue = oldValue;

			_clone = clone;
			_assign = assign;
		}
		#endregion

		#region methods

		/// <summary>
		/// Assign the value for this action.
		/// </summary>
		/// <param name="settings">The settings.</param>
		/// <param name="value">The value.</param>
		protected virtual void Assign(Settings settings, T value)
		{
			_assign(settings, value);
		}

		/// <summary>
		/// Refreshes the (embedded) control.
		/// </summary>
		protected virtual void RefreshControl()
		{
			_control.RefreshControls();
		}

		#endregion

		#region actions

		/// <summary>
		/// Clones the model object to a new model object.
		/// </summary>
		/// <returns>The new model object.</returns>
		protected override sealed Settings CloneModel()
		{
			// With the default clone, the new value goes onto a copy, so the current model stays
			// intact for undo.
			Settings oRes = _clone(_control.CurrentSettings, _newValue);

			Assign(oRes, _newValue);

			return oRes;
		}

		/// <summary>
		/// Undoes the action and returns (maybe new) model object to be assigned as current model object.
		/// </summary>
		/// <returns>
		/// The model object to be assigned as new current model object.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">Model Object for Settings not set!</exception>
		protected override sealed List<SettingsControlAction> Undo()
		{
			// Undo needs a current model to copy; without one it throws.
			if (Owner.CurrentSettings == null)
				throw new InvalidOperationException("Model Object for Settings not set!");

			// Undo starts from the settings as they are now and sets back only this value, so
			// fields changed by later actions are kept.
			Settings oRes = _clone(_control.CurrentSettings, _oldValue);
			Assign(oRes, _oldValue);

			// The model is assigned before the refresh so that the control reads the restored
			// values.
			AssignModelObject(oRes);

			RefreshControl();

			return null;
		}

		#endregion
	}
	#endregion
}
