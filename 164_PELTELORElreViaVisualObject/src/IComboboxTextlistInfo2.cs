namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Additional properties to IComboboxTextlistInfo.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IComboboxTextlistInfo2:IComboboxTextlistInfo {

		/// <summary>
		/// The project ID of the project from which the textlist was selected.
		/// </summary>
		string ProjectId {
			// Added in version 2 to record which project the textlist was chosen from.
			get;
		}
	}
}
