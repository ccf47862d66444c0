/*
 * Three download choices; Always is 0, so an unset value means Always.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    public enum VisuUserDataDownload
    {
        [ReleasedEnumMember]
        Always = 0,
        [ReleasedEnumMember]
        Never = 1,
        [ReleasedEnumMember]
        Ask = 2
    }
}
