/*
 * Severity levels as separate bits 1, 2, 4 and 8, with zero meaning not yet defined.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{4952EE3C-8F36-46f5-ABAE-3BF6430AA461}")]
    public enum VisualErrorSeverity : uint
    {
        [ReleasedEnumMember]
        NotYetDefined = 0,
        [ReleasedEnumMember]
        FatalError = 1 << 0,
        [ReleasedEnumMember]
        Error = 1 << 1,
        [ReleasedEnumMember]
        Warning = 1 << 2,
        /// <summary>
        /// Each level is its own bit, so it can be OR-ed with ShowOnlyForTargetVisu; for example
        /// Error | ShowOnlyForTargetVisu = 2 | 16 = 18.
        /// </summary>
        [ReleasedEnumMember]
        Information = 1 << 3,
        /// <summary>
        /// Shows only for target level visualizations
        /// </summary>
        [ReleasedEnumMember]
        ShowOnlyForTargetVisu = 1 << 4,
    }
}
