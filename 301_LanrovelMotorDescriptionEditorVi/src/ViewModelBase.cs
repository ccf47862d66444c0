namespace Lanrovel.MotorDescriptionEditor.ViewModel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;

	/// <summary>
	/// Base of the editor's view models: change notification, the current error text for the
	/// grid (IDataErrorInfo), errors reported per property name (INotifyDataErrorInfo) and a
	/// dirty flag.
	/// </summary>
	internal abstract class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo, INotifyDataErrorInfo
	{
		private readonly Dictionary<string, string> notifiedErrors = new Dictionary<string, string>();

		private bool hasErrors;

		private bool isDirty;

		public event PropertyChangedEventHandler PropertyChanged;

		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

		public string Error { get; protected set; } = string.Empty;

		public bool HasErrors
		{
			get
			{
				return this.hasErrors;
			}

			protected set
			{
				this.hasErrors = value;
				this.InvokePropertyChanged("HasErrors");
			}
		}

		public bool IsDirty
		{
			get
			{
				return this.isDirty;
			}

			protected set
			{
				this.isDirty = value;
				this.InvokePropertyChanged("IsDirty");
			}
		}

		public virtual string this[string columnName]
		{
			get
			{
				return string.Empty;
			}
		}

		public IEnumerable GetErrors(string propertyName)
		{
			if (this.HasErrors && propertyName != null && this.notifiedErrors.TryGetValue(propertyName, out string error))
			{
				return new[] { error };
			}

			return new string[0];
		}

		/// <summary>
		/// Returns whether the data is valid; with <paramref name="notifyError"/> an invalid value is
		/// also reported to the view. A view model without values to check is valid.
		/// </summary>
		public virtual bool Validate(bool notifyError = false)
		{
			return true;
		}

		protected void InvokePropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Reports the current error text for the named property.
		/// </summary>
		protected void NotifyError(string propertyName)
		{
			this.notifiedErrors[propertyName] = this.Error;
			this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
		}
	}
}
