/*
 * Describes a combobox's text list by its name and its Guid, both read-only.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IComboboxTextlistInfo {
		
		/// <exclude />
		string TextlistName {
			get;
		}
		
		/// <exclude/>
		Guid TextlistGuid {
			get;
		}
	}
}
