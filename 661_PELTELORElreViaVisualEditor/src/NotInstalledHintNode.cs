using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// When a visualization element is not part of the visu profile, special handling needs to be triggeredto prevent the 
    /// invocation of methods with null references.
    /// </summary>
    internal sealed class NotInstalledHintNode : IconStringDiffNode
    {
        internal NotInstalledHintNode(IDiffGenericContentProviderBase provider)
            : base(provider, APEnvironment.VisualProfileMgr.ActiveProfile != null ? 
                Strings.Diff_CannotCompareNotInstalled : Strings.Diff_CannotCompareWithoutVisuProfile, null)
        {

        }

        /// <summary>
        /// Always unequal, so elements that cannot be compared are always shown as differing.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            return false;
        }
    }
}
