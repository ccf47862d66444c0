using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Robust HMI object interface of the class HMIBuildType
	/// </summary>
    [ReleasedInterface("VisualObject", "5.0", "5.0.0.1")]
	public interface IHMIBuildType
	{
		/// <summary>Gets or sets the type of HMI build export</summary>
		HMIBuildType BuildType { get; set; }
		/// <summary>Gets or sets the path of pocket device build export</summary>
		string HMIPackagePath { get; set; }

	}
}
