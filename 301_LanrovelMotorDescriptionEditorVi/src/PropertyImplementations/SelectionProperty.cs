/*
 * A Property whose value is picked from a list of display/actual pairs. Choosing a pair writes its
 * actual text into Value, so validation, dirty tracking and notifications run as they do for typed
 * input, and then all bindings refresh.
 */
namespace Lanrovel.MotorDescriptionEditor.ViewModel.PropertyImplementations
{
	using System;
	using System.Collections.Generic;

	using Lanrovel.MotorDescriptionEditor.Contract;
	using Lanrovel.MotorDescriptionEditor.ViewModel.Validator;

	internal class SelectionProperty : Property
	{
		private StringPropertyType _selectedPropertyValue;
		public SelectionProperty(string partitionId, string name, string lxdName, Func<IProperty, bool> isMandatory, string defaultValue)
			: base(partitionId, name, lxdName, isMandatory, defaultValue)
		{
		}

		public List<StringPropertyType> SelectionList { get; set; }

		public StringPropertyType SelectedPropertyValue
		{
			get => this._selectedPropertyValue;
			set
			{
				this._selectedPropertyValue = value;
				this.Value = this._selectedPropertyValue.ActualValue;
				this.InvokePropertyChanged(null);
			}
		}
	}
}
