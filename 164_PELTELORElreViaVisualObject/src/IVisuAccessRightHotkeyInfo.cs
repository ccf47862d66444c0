using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// A light version of IVisuGroup for playing with user rights editor (new with V3.5.4.0)
	/// </summary>
	[ReleasedInterface("VisualObject", null, null)]	
	public interface IVisuAccessRightHotkeyInfo
	{
        /// <summary>
        /// Rights of one group, with its name, id and whether it may operate.
        /// </summary>
        string GroupName { get; set; }
        int GroupId { get; set; }
        bool IsOperable { get; set; }
	}
}
