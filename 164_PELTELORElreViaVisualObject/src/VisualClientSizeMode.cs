/*
 * Two uint size modes, read through IWebVisualizationViewSettings.ClientSizeMode; AutoDetect is
 * zero and so the default.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{C37FE731-4F69-4d98-82FE-4F9AEFBE200D}")]
    public enum VisualClientSizeMode : uint
    {
        [ReleasedEnumMember]
        AutoDetect = 0,
        [ReleasedEnumMember]
        Specified = 1,

    }
}
