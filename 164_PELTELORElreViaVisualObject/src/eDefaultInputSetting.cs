using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Describes the default input mode of a visualization.
    /// </summary>
    [TypeGuid("{BD122C9A-5824-461F-8B56-D89816D314BF}")]
    public enum eDefaultInputSetting
    {
        /// <summary>
        /// Values are stored and not contiguous: Keyboard is 8, not 2.
        /// </summary>
        [ReleasedEnumMember]
        Undefined = 0x00,
        [ReleasedEnumMember]
        Touchscreen = 0x01,
        [ReleasedEnumMember]
        Keyboard = 0x08
    }
}
