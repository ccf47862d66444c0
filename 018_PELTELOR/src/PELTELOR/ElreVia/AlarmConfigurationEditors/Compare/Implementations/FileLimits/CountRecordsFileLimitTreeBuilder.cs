/*
 * Adds the compare-tree entry for a file limit that caps the number of records. A title node that
 * carries the content provider is hung under the given root and tagged as a file-limit root. It
 * gets one editable child that holds the record count, also carries the provider and is bound to
 * the MaxRowCount configuration entry.
 */
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.FileLimits
{
    internal sealed class CountRecordsFileLimitTreeBuilder : ITreeBuilder
    {
        /// <summary>
        /// Set once, in the constructor; the cast there throws InvalidCastException when the limit
        /// passed in does not implement ICountRecordsLimit.
        /// </summary>
        private ICountRecordsLimit _countRecordsLimit;

        internal CountRecordsFileLimitTreeBuilder(IFileLimit fileLimit)
        {
            _countRecordsLimit = (ICountRecordsLimit)fileLimit;
        }

        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            var countRecordsNode = new TitledDiffNodeWithProvider(provider, Strings.CompareFileLimitCountRecords_Text, null);
            rootNode.AddChild(countRecordsNode);

            // Marks this node as the top of a file-limit subtree, the same tag the no-limit and
            // storage-size builders put on their title nodes.
            countRecordsNode.AddAttribute(NodeUtilities.ATTRIBUTE_FILE_LIMIT_ROOT_NODE);

            countRecordsNode.AddChild(new FileLimitEditableDiffNodeWithProvider(provider, _countRecordsLimit.CountRecords, 
                                                                        ConfigurationEntry.MaxRowCount));
        }
    }
}
