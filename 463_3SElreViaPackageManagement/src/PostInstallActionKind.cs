using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Predefined post-install action types.
    /// </summary>
    public enum PostInstallActionKind
    {
        /// <summary>
        /// Request automatic project opening
        /// </summary>
        [ReleasedEnumMember("3.5.10.0")]
        OpenProject
    }
}
