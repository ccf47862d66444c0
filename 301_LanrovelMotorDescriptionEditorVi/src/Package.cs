/*
 * Builds the seven named property groups of a motor description and keeps them in a dictionary
 * keyed by name, each created with the same second argument of 10. Callers reach a group by name,
 * by enumerating the package, or through a list copy. Validation runs group by group.
 */
namespace Lanrovel.MotorDescriptionEditor.ViewModel
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	internal class Package : ViewModelBase, IEnumerable<PropertyGroup>
	{
		private readonly IDictionary<string, PropertyGroup> propertyGroups;

		public Package()
		{
			this.propertyGroups = new Dictionary<string, PropertyGroup>(7);
			string[] propertyGroupNames = new string[]
			{
				"PropertyGroup_CommonData",
				"PropertyGroup_EquivalentCircuit",
				"PropertyGroup_Saturation_Lss",
				"PropertyGroup_Saturation_Lh",
				"PropertyGroup_MotorUtilization",
				"PropertyGroup_MotorTemperatureMonitoring",
				"PropertyGroup_BehaviorOfMagnets"
			};

			foreach (var name in propertyGroupNames)
			{
				this.Add(name);
			}
		}

		/// <summary>
		/// Builds a new list on each read, so a caller that changes the list does not touch the
		/// dictionary.
		/// </summary>
		public List<PropertyGroup> PropertyGroups
		{
			get
			{
				return this.propertyGroups.Values.ToList();
			}
		}

		public IEnumerator<PropertyGroup> GetEnumerator()
		{
			return this.propertyGroups.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Throws KeyNotFoundException for any name other than the seven added in the constructor.
		/// </summary>
		public PropertyGroup GetPropertyGroup(string name)
		{
			return this.propertyGroups[name];
		}

		public void ReadLxdAndLoadPropertyData()
		{
		}

		/// <summary>
		/// Stops at the first invalid group, so later groups are neither checked nor asked to
		/// report errors.
		/// </summary>
		public override bool Validate(bool notifyError = false)
		{
			var isDataValid = true;
			foreach (var propetyGroup in this.propertyGroups.Values)
			{
				isDataValid = propetyGroup.Validate(notifyError);
				if (isDataValid == false)
				{
					break;
				}
			}

			return isDataValid;
		}

		private void Add(string name)
		{
			this.propertyGroups.Add(name, new PropertyGroup(name, 10));
		}
	}
}
