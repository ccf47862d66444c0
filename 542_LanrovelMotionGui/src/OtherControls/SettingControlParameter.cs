// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.OtherControls
{
    /// <summary>
    /// A setting of the graph's settings control.
    /// </summary>
    public enum SettingControlParameter
    {
        XMin = 0,
        XMax = 1,
        YMin = 2,
        YMax = 3,
        ReferenceSpeedX = 4,
        TraverseType = 5,
    }
}
