/*
 * Adds the compare-tree entry for a file limit of type no limit. A single title node that carries
 * the provider goes under the root and is tagged as a file-limit root. It gets no children,
 * because this limit has no value to compare or edit.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.FileLimits
{
    internal sealed class NoLimitFileLimitTreeBuilder : ITreeBuilder
    {
        /// <summary>
        /// The limit argument is neither stored nor read; the constructor keeps the same shape as
        /// the other file-limit builders.
        /// </summary>
        internal NoLimitFileLimitTreeBuilder(IFileLimit fileLimit)
        {

        }

        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            var noLimitFileLimitNode = new TitledDiffNodeWithProvider(provider, Strings.CompareFileLimitNoLimit_Text, null);
            rootNode.AddChild(noLimitFileLimitNode);

            noLimitFileLimitNode.AddAttribute(NodeUtilities.ATTRIBUTE_FILE_LIMIT_ROOT_NODE);
        }
    }
}
