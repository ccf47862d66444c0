/*
 * Holds an object's GUID with a display name and a name as one fixed value, whose equality and
 * hash use all three fields and compare the two strings case-insensitively under the invariant
 * culture.
 */
#region Using directives

using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.LibManObject;

#endregion

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
	[DebuggerDisplay("({DisplayName}, {Name}")]
	internal sealed class NavigationHistoryItem
	{
		internal Guid ObjectGuid { get; private set; }
		
		internal string DisplayName { get; private set; }
		
		internal string Name { get; private set; }
		
		internal NavigationHistoryItem(Guid gdObject, string stDisplayName, string stName)
		{
			ObjectGuid = gdObject;
			DisplayName = stDisplayName;
			Name = stName;
		}
		
		public override int GetHashCode()
		{
			// Uses the same case-insensitive comparer as Equals, so items that compare equal also
			// hash alike; for example "Lib" and "LIB" give the same hash.
			return ObjectGuid.GetHashCode() ^ StringComparer.InvariantCultureIgnoreCase.GetHashCode(DisplayName) ^ StringComparer.InvariantCultureIgnoreCase.GetHashCode(Name);
		}
		
		public override bool Equals(object obj)
		{
			NavigationHistoryItem item = obj as NavigationHistoryItem;
			if (item == null)
			{
				return false;
			}
			
			// The static string.Equals treats two null strings as equal.
			return ObjectGuid.Equals(item.ObjectGuid) &&
			       string.Equals(DisplayName, item.DisplayName, StringComparison.InvariantCultureIgnoreCase) &&
			       string.Equals(Name, item.Name, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
