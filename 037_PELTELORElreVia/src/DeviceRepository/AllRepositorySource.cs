using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	#region IRepositorySource implementation for "(All Locations)"

	/// <summary>
	/// An implementation of IRepositorySource for "(All Locations)"
	/// </summary>
	internal class AllRepositorySource : IRepositorySource2
	{
		#region IRepositorySource Members

		/// <summary>
		/// Gets the device repository name. This property belongs to
		/// IRepositorySource interface.
		/// </summary>
		public string RepositoryName
		{
			// Read from the resources on each call, so the entry follows the current UI language.
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EntryAllLocations"); }
			// The setters ignore the value, because this entry keeps no state.
			set { }
		}

		/// <summary>
		/// Gets the repository location URL. This property belongs to
		/// IRepositorySource interface.
		/// </summary>
		public string LocationUrl
		{
			// Null, because this entry stands for all locations rather than one folder.
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets a value indicating if the repository is internal. This property belongs to
		/// IRepositorySource interface.
		/// </summary>
		public bool Internal
		{
			get { return true; }
		}

		/// <summary>
		/// Gets or sets the enabled state. This property belongs to
		/// IRepositorySource2 interface.
		/// </summary>
		public bool Enabled
		{
			get { return true; }
			set { }
		}

		/// <summary>
		/// Return a string that represents the current object
		/// </summary>
		public override string ToString()
		{
			return this.RepositoryName;
		}

		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		public override bool Equals(Object obj)
		{
			// Only an exact type match counts, so two AllRepositorySource instances are always
			// equal and a subclass instance never is.
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Calculates the hash code for an instance of type. Optimized in ths case to reduce
		/// calculation time.
		/// </summary>
		public override int GetHashCode()
		{
			// The same value for every instance, which keeps it consistent with Equals.
			return "AllRepositorySource".GetHashCode();
		}

		#endregion
	}

	#endregion
}
