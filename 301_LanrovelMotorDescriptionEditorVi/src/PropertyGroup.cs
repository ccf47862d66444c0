namespace Lanrovel.MotorDescriptionEditor.ViewModel
{
	using System.Collections.Generic;

	using Lanrovel.MotorDescriptionEditor.ViewModel.PropertyImplementations;

	/// <summary>
	/// A named group of properties of the package, shown together in the editor.
	/// </summary>
	internal class PropertyGroup : ViewModelBase
	{
		public PropertyGroup(string name, int capacity)
		{
			this.Name = name;
			this.Properties = new List<Property>(capacity);
		}

		public string Name { get; }

		public List<Property> Properties { get; }

		/// <summary>
		/// Adds the property and makes this its group; a property belongs to one group only.
		/// </summary>
		public void Add(Property property)
		{
			property.Group = this;
			this.Properties.Add(property);
		}

		/// <summary>
		/// Validates every property, so each invalid one can report its error.
		/// </summary>
		public override bool Validate(bool notifyError = false)
		{
			var isDataValid = true;
			foreach (var property in this.Properties)
			{
				isDataValid &= property.Validate(notifyError);
			}

			return isDataValid;
		}
	}
}
