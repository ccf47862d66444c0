/*
 * Holds one editable text value of the motor description, with its display name and unit read from
 * resources and settings by name, its validators and its edit state. A value comes from a default
 * given at construction, once from the LXD file, or from the user. User changes go through the
 * Value setter, which records the old value, validates and raises change notifications. EndEdit
 * then sets the dirty flag by comparing with the LXD value or the default, and rolls back an
 * invalid entry. ValidateValue runs the validators in order and keeps the first failure message in
 * Error, which the data-error indexer returns.
 */
namespace Lanrovel.MotorDescriptionEditor.ViewModel.PropertyImplementations
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	using Lanrovel.Engineering;
	using Lanrovel.MotorDescriptionEditor.Contract;
	using Lanrovel.MotorDescriptionEditor.Properties;

	internal class Property : ViewModelBase, IProperty, INotifyPropertyChanged, IEditableObject
	{
		private readonly bool hasDefaultValue;

		private readonly Func<IProperty, bool> isMandatory;

		private string backupValue;

		private PropertyGroup group;

		private bool hasInitialValue;

		private bool hasValue;

		private string inititalValueFromLXD;

		private bool isEditing;

		private string value;

		public Property(string name)
			: this(string.Empty, name, string.Empty, null, null)
		{
		}

		public Property(string partitionId, string name, string lxdName, Func<IProperty, bool> isMandatory, IProperty dependency = null)
		{
			if (dependency != null)
			{
				this.Dependency = dependency;
				// Mandatory state may depend on the dependency, so every change to it refreshes
				// the watermark text.
				dependency.PropertyChanged += new PropertyChangedEventHandler((s, e) => this.InvokePropertyChanged("WaterMarkText"));
			}

			this.LxdName = lxdName;
			this.PartitionId = partitionId;
			this.Name = name;
			this.DisplayName = DisplayNames.ResourceManager.GetString(name, Engineering.CultureSettings.Language);

			this.Unit = null;
			if (this.IsHeader == false)
			{
				// The unit comes from the Units settings keyed by name; a missing or blank entry
				// leaves Unit null.
				if (Units.Default.Properties[name] != null)
				{
					var unit = Units.Default.Properties[name].DefaultValue.ToString();
					if (string.IsNullOrWhiteSpace(unit) == false)
					{
						this.Unit = unit.ToString(Engineering.CultureSettings.Language);
					}
				}
			}

			this.isMandatory = isMandatory;
		}

		public Property(string partitionId, string name, string lxdName, Func<IProperty, bool> isMandatory, string defaultValue, IProperty dependency = null)
			: this(partitionId, name, lxdName, isMandatory, dependency)
		{
			this.DefaultValue = defaultValue;
			this.hasDefaultValue = true;
			// The value starts as the default, and EndEdit compares against it when no LXD value
			// was loaded.
			this.value = this.DefaultValue;
		}

		public string DefaultValue { get; }

		public virtual string InititalValueFromLXD
		{
			get
			{
				return this.inititalValueFromLXD;
			}

			set
			{
				// Assignment happens once: after a valid non-null value is stored, any later set
				// throws. A null or invalid value is dropped silently and leaves the slot open.
				if (!this.hasInitialValue)
				{
					if (this.ValidateValue(value))
					{
						if (value != null)
						{
							this.inititalValueFromLXD = value;
							// The loaded value also becomes the current and backup value, so a
							// cancelled edit returns to it.
							this.value = value;
							this.backupValue = value;
							this.hasInitialValue = true;
						}
					}
				}
				else
				{
					throw new InvalidOperationException(Resources.NoInitialValueMultipleAssignment);
				}
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}

			set
			{
				if (this.value != value)
				{
					// BeginEdit records the old value only when no edit is open, so several
					// changes within one edit keep the first value as the backup.
					this.BeginEdit();
					this.value = value;
					this.hasValue = true;
					this.IsDirty = true;
					this.Validate(true);
					// Null, by the INotifyPropertyChanged convention, stands for all properties,
					// so Value, WaterMarkText and error state refresh together.
					this.InvokePropertyChanged(null);
				}
			}
		}

		public string WaterMarkText
		{
			get
			{
				if (!this.IsMandatory)
				{
					return DisplayNames.WaterMarkText_Optional;
				}

				return DisplayNames.WaterMarkText_Mandatory;
			}
		}

		public override string this[string columnName]
		{
			get
			{
				// Only the "Value" column is checked. A blank value clears Error and counts as
				// valid; otherwise the message left by ValidateValue is returned.
				if (string.Compare(columnName, "Value", System.StringComparison.InvariantCulture) == 0)
				{
					if (!string.IsNullOrWhiteSpace(this.Value))
					{
						if (this.ValidateValue(this.Value) == false)
						{
							return this.Error;
						}
					}
					else
					{
						this.Error = string.Empty;
					}
				}

				return string.Empty;
			}
		}

		public void BeginEdit()
		{
			if (!this.isEditing)
			{
				this.backupValue = this.value;
				this.isEditing = true;
			}
		}

		public void CancelEdit()
		{
			if (this.isEditing)
			{
				// Restores through the Value setter, so validation and notifications run again;
				// nothing changes when the value already equals the backup.
				this.Value = this.backupValue;
				this.isEditing = false;
			}
			else
			{
				// With no edit open, this only notifies, so bound controls read Value again.
				this.InvokePropertyChanged("Value");
			}
		}

		public void EndEdit()
		{
			if (this.isEditing)
			{
				// Example: LXD loaded "5" and the user types "7" and then "5"; the value matches
				// the LXD text, so IsDirty becomes false. With no LXD value and no default, every
				// valid commit is dirty.
				if (this.ValidateValue(this.Value))
				{
					if (this.hasInitialValue)
					{
						this.IsDirty = !this.InititalValueFromLXD.Equals(this.value);
					}
					else if (this.hasDefaultValue)
					{
						this.IsDirty = !this.DefaultValue.Equals(this.value);
					}
					else
					{
						this.IsDirty = true;
					}

					this.InvokePropertyChanged("Value");
				}
				else
				{
					if (this.ValidateValue(this.Value) == false)
					{
						// An invalid entry goes back to the value recorded at BeginEdit.
						this.Value = this.backupValue;
					}
				}

				this.isEditing = false;
			}
			else
			{
				this.InvokePropertyChanged("Value");
			}
		}

		public IProperty Dependency { get; }

		public string ErrorString
		{
			get
			{
				return this.Error;
			}
		}

		public string DisplayName { get; }

		public PropertyGroup Group
		{
			get
			{
				return this.group;
			}

			set
			{
				// A property can be placed in a group only once; a second assignment throws.
				if (this.group != null)
				{
					throw new InvalidOperationException();
				}

				this.group = value;
			}
		}

		public bool IsHeader { get; set; }

		public bool IsMandatory
		{
			get
			{
				// Evaluated on each read by calling the delegate given at construction with this
				// property.
				return this.isMandatory(this);
			}
		}

		public string LxdName { get; }

		public string Name { get; }

		public string PartitionId { get; }

		public string Unit { get; }

		object IProperty.DefaultValue
		{
			get
			{
				return this.DefaultValue;
			}
		}

		object IProperty.InititalValueFromLXD
		{
			get
			{
				return this.InititalValueFromLXD;
			}

			set
			{
				// Null is ignored, which leaves the LXD value unset.
				if (value != null)
				{
					this.InititalValueFromLXD = value.ToString();
				}
			}
		}

		object IProperty.Value
		{
			get
			{
				return this.Value;
			}

			set
			{
				// Null is ignored, so this object-typed setter cannot clear Value.
				if (value != null)
				{
					this.Value = value.ToString();
				}
			}
		}

		public void AddValidator(IValidator validator)
		{
			this.validators.Add(validator);
		}

		public override string ToString()
		{
			string toString = string.Empty;
			// A value loaded only through InititalValueFromLXD does not set hasValue, so without a
			// default this returns the empty string.
			if (this.hasValue || this.hasDefaultValue)
			{
				toString = this.value;
			}

			return toString;
		}

		public override bool Validate(bool notifyError = false)
		{
			bool isDataValid = this.ValidateValue(this.Value);
			// HasErrors is set here only when the value is invalid and notifyError is true; this
			// method never clears it.
			if (!isDataValid && notifyError)
			{
				this.HasErrors = true;
				this.NotifyError("Name");
			}

			return isDataValid;
		}

		private bool ValidateValue(string valueToValidate)
		{
			// Validators run in the order they were added, and the first failure wins. Error is
			// reset before each one, so a full pass leaves it empty; with no validators Error is
			// left as it was.
			foreach (var validator in this.validators)
			{
				this.Error = string.Empty;
				string message;
				if (!validator.Validate(valueToValidate, out message))
				{
					// The message is prefixed with the display name and a space.
					this.Error = string.Format("{0}", this.DisplayName + " " + message);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Initialized at declaration, so the list exists before any constructor body, including
		/// InitializeProperty in a derived class, adds validators.
		/// </summary>
		private readonly List<IValidator> validators = new List<IValidator>(2);
	}
}
