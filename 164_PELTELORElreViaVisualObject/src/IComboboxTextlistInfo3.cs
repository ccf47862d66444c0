namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Additional properties to IComboboxTextlistInfo and IComboboxTextlistInfo2.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IComboboxTextlistInfo3:IComboboxTextlistInfo2 {
		
		/// <summary>
		/// Whether or not the textlist belongs to a textlist enumeration.
		/// </summary>
		bool BelongsToTextListEnumeration {
			// Added in version 3; true when the textlist belongs to a textlist enumeration.
			get;
		}
	}
}
