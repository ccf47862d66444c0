/*
 * Holds a required library identified by a display name, for use where such libraries are matched
 * by name. The key used in hashtables depends only on that name, and copies keep every reference
 * of the source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	[TypeGuid("{700B3389-F7A7-42F8-95EA-13F05D54C5BE}")]
	[DebuggerDisplay("DisplayName: {DisplayName}")]
	public class RequiredInterfaceLibrary : RequiredLibrary, IRequiredInterfaceLibrary
	{	
		/// <summary>
		/// Can only be left null or empty through the private constructor. The public setter
		/// rejects both.
		/// </summary>
		private string _stDisplayName;

		public RequiredInterfaceLibrary()
		{
		}

		private RequiredInterfaceLibrary(string stDisplayName) : this()
		{
			_stDisplayName = stDisplayName;
		}

		public string DisplayName
		{
			get
			{
				// The stored value goes through the base-class ValidateInstance before it is
				// returned.
				ValidateInstance(nameof(DisplayName), _stDisplayName);
				return _stDisplayName;
			}
			set
			{
				if (String.IsNullOrEmpty(value))
				{
					throw new ArgumentException("Value passed to DisplayName property must not be null or empty");
				}
				_stDisplayName = value;
			}
		}
		
		internal override int GetHashtableKey()
		{
			// The key is a fixed constant plus the name's hash. Overflow is allowed to wrap, and a
			// null name adds zero, so two instances with equal names get equal keys.
			return unchecked(573276439 * -1117827282) + EqualityComparer<string>.Default.GetHashCode(_stDisplayName);
		}
		
		internal override RequiredLibrary Duplicate()
		{
			// Uses the private constructor so the copy keeps the name without the setter's
			// null/empty check.
			var retVal = new RequiredInterfaceLibrary(_stDisplayName);
			retVal.AddReferences(this.GetReferences());
			return retVal;
		}

		internal override bool Represents(string stPlaceholderOrDisplayName)
		{
			// Ordinal, case-sensitive comparison through the getter, so ValidateInstance runs here
			// too. A null argument gives false.
			return DisplayName.Equals(stPlaceholderOrDisplayName);
		}
	}
}
