using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Implicit values 0, 1, 2 are stored, so don't reorder the members.
    /// </summary>
    [TypeGuid("{34718B76-91F6-43de-8C65-B77E0B1EE621}")]
    public enum VisualVisuSizeMode : uint
    {
        [ReleasedEnumMember]
        AutoDetect,
        [ReleasedEnumMember]
        AutoDetectWithBgImage,
        [ReleasedEnumMember]
        Specified,
        // The visual object's properties page names the two automatic modes so (aliases): with the background image's
        // size taken in, and without it.
        Auto = AutoDetectWithBgImage,
        AutoWithoutBackgroundImage = AutoDetect,
        // The visual editor's (661) name of the size given by the visualization manager's settings.
        FromVisuManager = 3,
        // The size manager and the documentation name them so: a constant size, the background image's size, and
        // the automatic modes (the default one takes the background image in).
        Fixed = Specified, SetToConstValue = Specified, UseBackgroundImageSize = AutoDetectWithBgImage,
        Automatic = AutoDetect, Default = AutoDetectWithBgImage,
    }
}
