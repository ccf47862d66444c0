/*
 * Builds the comparison tree for a database file alarm storage object and writes accepted
 * differences back in two parts. The tree holds the subdirectory setting plus a file-limit subtree
 * supplied by a separate snippet provider, which tracks its own pending changes apart from the
 * shared modifications table. IsDirty and Finish therefore combine both sources. GetFileLimit and
 * SetFileLimit read and replace the file limit on an object passed in.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.SnippetContext;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
    internal sealed class AlarmStorageDiffContentProvider : AbstractDiffContentProvider,
                                                                IFileLimitDiffGenericContentProvider
    {
        #region Fields
        /// <summary>
        /// Created once per provider, so the same snippet provider builds both sides' file-limit
        /// subtrees and later applies its changes in Finish.
        /// </summary>
        private IDiffGenericSnippetProvider _fileLimitSnippetProvider;
        #endregion Fields

        #region Constructor(s)
        internal AlarmStorageDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid,
                                                    int nRightProjectHandle, Guid rightObjectGuid) :
                   base(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid)
        {
            _fileLimitSnippetProvider = new FileLimitDiffContentProvider();
        }
        #endregion Constructor(s)

        #region Public Methods
        /// <summary>
        /// Unlike the base Finish, the snippet provider first writes its file-limit changes to the
        /// modified object, then the shared table applies the rest. SetObject in the finally block
        /// runs even if either step throws.
        /// </summary>
        public override void Finish(bool commit)
        {
            if ((false == commit) || (false == IsDirty()))
            {
                return;
            }

            IMetaObject left = null;
            try
            {
                left = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);

                // modifications on the FileLimitDiffNode
                _fileLimitSnippetProvider.Finish(left.Object, commit);

                // modifications on all other diffnodes
                _modifications.AssignModifications(left.Object);
            }
            finally
            {
                if (null != left)
                {
                    APEnvironment.ObjectMgr.SetObject(left, commit, this);
                }
            }
        }

        public override bool IsDirty()
        {
            // Either source of pending changes makes the provider dirty, which lets Finish proceed
            // when only the file limit changed.
            return _modifications.IsDirty() || _fileLimitSnippetProvider.IsDirty();
        }
        #endregion Public Methods

        #region Private Methods
        protected override IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
        {
            // The cast requires the object to implement IDatabaseFileAlarmStorageObject; any other
            // type throws InvalidCastException.
            IDatabaseFileAlarmStorageObject alarmStorage = (IDatabaseFileAlarmStorageObject) 
                APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;

            InvisibleRootDiffNode root = new InvisibleRootDiffNode();

            TitledDiffNode titledNode = new TitledDiffNode(Strings.CompareSubdirectory_Text, null);
            root.AddChild(titledNode);
            EditableDiffNode node = new EditableDiffNode(alarmStorage.SubDirectory, ConfigurationEntry.Subdirectory);
            titledNode.AddChild(node);

            // add a node listing all characteristics of a file limit
            FileLimitDiffGenericSnippetContext context = new FileLimitDiffGenericSnippetContext();
            // The context carries this side's file limit and the current viewer, so ParentViewer
            // must already be set when the tree is built.
            context.FileLimit = alarmStorage.FileLimit;
            context.ParentViewer = ParentViewer;
            _fileLimitSnippetProvider.Parent = this;
            root.AddChild(_fileLimitSnippetProvider.GetTree(alarmStorage, context));

            return root;
        }
        #endregion Private Methods

        #region IFileLimitDiffGenericContentProvider Member
        /// <summary>
        /// The cast requires the passed object to implement IDatabaseFileAlarmStorageObject.
        /// </summary>
        public IFileLimit GetFileLimit(IObject modifiableObject)
        {
            IDatabaseFileAlarmStorageObject alarmStorage =
                    (IDatabaseFileAlarmStorageObject)modifiableObject;

            return alarmStorage.FileLimit;
        }

        /// <summary>
        /// Replaces the file limit on the passed object, which must implement
        /// IDatabaseFileAlarmStorageObject.
        /// </summary>
        public void SetFileLimit(IObject modifiableObject, IFileLimit fileLimit)
        {
            IDatabaseFileAlarmStorageObject alarmStorage =
                (IDatabaseFileAlarmStorageObject)modifiableObject;

            alarmStorage.FileLimit = fileLimit;
        }
        #endregion
    }
}
