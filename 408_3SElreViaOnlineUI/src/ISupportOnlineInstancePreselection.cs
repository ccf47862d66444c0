using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Implemented for formatting the text of instance path respectively.</summary>
	[ReleasedInterface]
	public interface ISupportOnlineInstancePreselection
	{
		/// <summary>
		/// Return the name of the POU type if instance is selected in combo box InstancePaths</summary>
		/// <param name="nPosition">Position of POU type in combo box InstancePaths</param>
		/// <returns>Name of POU type</returns>
		string GetPreselectedType(long nPosition);
		
		/// <summary>
		/// Return the instance path from text of combo box "InstancePaths"</summary>
		/// <param name="nPosition">Position of instance in combo box InstancePaths</param>
		/// <returns>instance path</returns>
		string GetInstancePath(long nPosition);

	}
	
	/// <summary>
	/// Implemented for formatting the text of instance path respectively.</summary>
	[ReleasedInterface]
	public interface ISupportOnlineInstancePreselection2 : ISupportOnlineInstancePreselection
	{
		/// <summary>
		/// Set the current instance path</summary>
		/// <param name="stInstancePath">Instance path to set, may be null or empty</param>
		/// <param name="bClickable">Indicates whether the instance path string is to be set in the UI combobox </param>
		void SetInstancePath(string stInstancePath, bool bClickable);
	}
}
