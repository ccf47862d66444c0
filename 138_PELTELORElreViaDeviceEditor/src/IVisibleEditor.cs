using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
	#region interface
	/// <summary>
	/// Provides an interface to get information about visibility of an editor.
	/// </summary>
	[ReleasedInterface]
	public interface IVisibleEditor
	{
    #region Properties
    #region IsHidden
    /// <summary>
    /// Get / Set Ishidden.
    /// </summary>
    /// <value>Visibility of an editor.</value>
    bool IsHidden{ get; set; }
    #endregion IsHidden
    #endregion Properties
	}
	#endregion  interface
}
