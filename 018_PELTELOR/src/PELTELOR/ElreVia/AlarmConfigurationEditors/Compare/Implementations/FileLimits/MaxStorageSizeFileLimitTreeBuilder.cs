/*
 * Builds the compare-tree branch for a file limit given as a maximum storage size. Under the root
 * it adds a title node that carries the content provider and is tagged as a file-limit root. That
 * node gets two titled children, size and then unit. Each child holds one editable node that
 * carries the provider and is bound to its own configuration entry, MaxFileSize and
 * MaxFileSizeUnit.
 */
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.FileLimits
{
    internal sealed class MaxStorageSizeFileLimitTreeBuilder : ITreeBuilder
    {
        private IStorageSizeLimit _storageSizeLimit;

        internal MaxStorageSizeFileLimitTreeBuilder(IFileLimit fileLimit)
        {
            // The factory picks this builder when the limit's Type is StorageSize; a limit that
            // does not implement IStorageSizeLimit makes this cast throw InvalidCastException.
            _storageSizeLimit = (IStorageSizeLimit)fileLimit;
        }

        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            var maximumStorageSizeNode = new TitledDiffNodeWithProvider(provider, Strings.CompareFileLimitMaxStorageSize_Text, null);
            rootNode.AddChild(maximumStorageSizeNode);

            maximumStorageSizeNode.AddAttribute(NodeUtilities.ATTRIBUTE_FILE_LIMIT_ROOT_NODE);

            // Size and unit get separate sibling title nodes, size first, so each value appears as
            // its own labelled row with its own editable entry.
            var sizeNode = new TitledDiffNode(Strings.CompareSize_Text, null);
            maximumStorageSizeNode.AddChild(sizeNode);

            sizeNode.AddChild(new FileLimitEditableDiffNodeWithProvider(provider, _storageSizeLimit.Size,
                                                                       ConfigurationEntry.MaxFileSize));

            var unitNode = new TitledDiffNode(Strings.CompareUnit_Text, null);
            maximumStorageSizeNode.AddChild(unitNode);

            // The unit row is bound to MaxFileSizeUnit, so it is compared and edited apart from
            // the numeric size above it.
            unitNode.AddChild(new FileLimitEditableDiffNodeWithProvider(provider, _storageSizeLimit.Unit,
                                                                        ConfigurationEntry.MaxFileSizeUnit));
        }
    }
}
