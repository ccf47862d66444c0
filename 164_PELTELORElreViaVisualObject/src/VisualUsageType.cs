using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Role a visualization plays when instantiated; values are stored.
    /// </summary>
    public enum VisualUsageType : uint
    {
        [ReleasedEnumMember]
        Visualization = 0,
        [ReleasedEnumMember]
        Dialog = 1,
        [ReleasedEnumMember]
        NumKeypad = 2,
        [ReleasedEnumMember]
        Login = 3
    }
}
