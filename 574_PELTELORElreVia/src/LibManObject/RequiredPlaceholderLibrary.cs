/*
 * Represents a required library identified by a placeholder string and a default-resolution
 * string. The public setters reject null or empty values, and the getters pass each value to
 * ValidateInstance before returning it. The hash key combines both strings, Duplicate copies both
 * values along with the references, and Represents matches on the placeholder alone.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
[assembly: PELTELOR.ElreVia.Core.Components.ImplementsInterfaceAttribute(typeof(PELTELOR.ElreVia.LibManObject.RequiredPlaceholderLibrary), typeof(PELTELOR.ElreVia.LibManObject.IRequiredPlaceholderLibrary))]
namespace PELTELOR.ElreVia.LibManObject
{
	[TypeGuid("{DD8BFDAB-D43B-42DC-B106-87DB2C1D919F}")]
	[System.Diagnostics.DebuggerDisplay("Placeholder: {Placeholder}, DefaultResolution: {DefaultResolution}")]
	public class RequiredPlaceholderLibrary : RequiredLibrary, IRequiredPlaceholderLibrary, IRequiredLibrary
	{
		#region Fields
		/// <summary>
		/// Both fields stay null after the default constructor until their setters are called.
		/// </summary>
		string _stPlaceholder;
		string _stDefaultResolution;
		#endregion

		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public RequiredPlaceholderLibrary() : base()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stPlaceholder">Placeholder</param>
		/// <param name="stDefaultResolution">Default resolution</param>
		RequiredPlaceholderLibrary(string stPlaceholder, string stDefaultResolution) : base()
		{
			// The values are assigned without the setters' checks, so Duplicate can copy a value
			// that was never set.
			_stPlaceholder = stPlaceholder;
			_stDefaultResolution = stDefaultResolution;
		}
		#endregion

		#region IRequiredPlaceholderLibrary Members
		/// <summary>
		/// See <see cref="IRequiredPlaceholderLibrary.Placeholder"/>.
		/// </summary>
		public string Placeholder
		{
			get
			{
				ValidateInstance("Placeholder", _stPlaceholder);
                return _stPlaceholder;
			}
			set
			{
				// When the value is rejected, the stored placeholder stays unchanged.
				if (string.IsNullOrEmpty(value))
                {
					throw new System.ArgumentException("Value passed to Placeholder property must not be null or empty");
				}
                _stPlaceholder = value;
			}
		}

		/// <summary>
		/// See <see cref="IRequiredPlaceholderLibrary.DefaultResolution"/>.
		/// </summary>
		public string DefaultResolution
		{
			get
            {
				ValidateInstance("DefaultResolution", _stDefaultResolution);
                return _stDefaultResolution;
			}
            set
            {
				if (string.IsNullOrEmpty(value))
                {
					throw new System.ArgumentException("Value passed to DefaultResolution property must not be null or empty");
				}
                _stDefaultResolution = value;
			}
		}
		#endregion

		#region Overrides
		internal override int GetHashtableKey()
		{
			// The default comparer hashes null to 0, so an instance with unset fields still gets a
			// key.
			int hashtableKeyStPlaceholder = EqualityComparer<string>.Default.GetHashCode(_stPlaceholder);
			int hashtableKeyDefaultResolution = EqualityComparer<string>.Default.GetHashCode(_stDefaultResolution);
			// The placeholder hash is multiplied once more than the resolution hash, so swapping
			// the two strings generally changes the key.
			int hashtableKey = unchecked(746863817 * -1035628376 + hashtableKeyStPlaceholder) * -1035628376 + hashtableKeyDefaultResolution;

			return hashtableKey;
		}

		internal override RequiredLibrary Duplicate()
		{
			RequiredPlaceholderLibrary requiredPlaceholderLibrary = new RequiredPlaceholderLibrary(_stPlaceholder,
				_stDefaultResolution);
			// The copy receives the references of this instance as well as its two strings.
			requiredPlaceholderLibrary.AddReferences(GetReferences());
			return requiredPlaceholderLibrary;
		}


		internal override bool Represents(string stPlaceholderOrDisplayName)
		{
			// This is an exact, case-sensitive comparison through the getter, so ValidateInstance
			// runs before the match.
			return Placeholder.Equals(stPlaceholderOrDisplayName);
		}
		#endregion
	}
}
