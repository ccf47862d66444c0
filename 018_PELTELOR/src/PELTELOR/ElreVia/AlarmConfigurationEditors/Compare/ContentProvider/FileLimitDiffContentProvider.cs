using System.Drawing;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
    /// <summary>
    /// A content provider for the file limit configuration, if used as part of a diff tree
    /// </summary>
    [TypeGuid("{C4E325A6-D497-4B80-9E70-BBF0AB58B06B}")]
    internal sealed class FileLimitDiffContentProvider : IDiffGenericSnippetProvider
    {
        /// <summary>
        /// Set by the owning provider; AcceptSingle needs it to find the viewer and can replace
        /// whole snippets only when it is set.
        /// </summary>
        private IDiffGenericContentProviderBase _parent;
        private readonly IDiffGenericModificationsTable _modifications;



        /// <summary>
        /// Default constructor
        /// </summary>
        public FileLimitDiffContentProvider()
        {
            _modifications = APEnvironment.CreateDiffModificationsTable();
        }


        /// <summary>
        /// Get the specified icon
        /// </summary>
        private Icon GetIcon(string stIconName)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), string.Format("PELTELOR.ElreVia.VisualElem.Resources.{0}.ico", stIconName));
        }


        #region IDiffGenericSnippetProvider Members

        /// <summary>
        /// Parent provider
        /// </summary>
        public IDiffGenericContentProviderBase Parent
        {
            get 
            {
                return _parent;
            }
            set 
            {
                _parent = value;
            }
        }

        /// <summary>
        /// Construct tree of diff nodes for the specified model object
        /// </summary>
        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            // The cast throws unless the context is a file limit snippet context.
            IFileLimit limit = ((IFileLimitDiffGenericSnippetContext)ctx).FileLimit;

            FileLimitRootDiffNode root = new FileLimitRootDiffNode(this, limit);

            ITreeBuilder builder = TreeBuilderFactory.Instance.CreateInstance(limit);
            // When no builder exists for this limit type, only the root node is shown.
            if (builder != null)
            {
                builder.AddChildNodes(root, null, this);
            }

            return root;
        }
        
        /// <summary>
        /// Finish editing
        /// </summary>
        /// <param name="obj">Object to modify</param>
        /// <param name="commit">Determines whether or not the changes should be committed to the model</param>
        public void Finish(IObject obj, bool commit)
        {
            if (!commit || !IsDirty())
            {
                return;
            }

            // The caller supplies the object to modify; this provider never fetches or writes it
            // back itself.
            _modifications.AssignModifications(obj);
        }



        /// <summary>
        /// Determines whether or not AcceptSingle() can accept the specified selection
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            // Only pairs where both sides exist can be taken over; insertions and deletions are
            // rejected.
            if ((selection.Left == null) || (selection.Right == null))
            {
                return false;
            }

            // Selecting the file limit root takes over the whole file limit snippet at once.
            if ((selection.Left is IDiffGenericNodeWithAttribute) && (((IDiffGenericNodeWithAttribute)selection.Left).HasAttribute(NodeUtilities.ATTRIBUTE_FILE_LIMIT_ROOT_NODE)))
            {
                // Accept complete File Limit settings
                return true;
            }

            return ((selection.Left is IDiffGenericNodeWithSimpleValue) &&
                (selection.Right is IDiffGenericNodeWithSimpleValue));
        }

        /// <summary>
        /// Accept a single selection, i.e. update the property of the the left object to the value
        /// which appears in right tree
        /// </summary>
        /// <returns><c>True</c> if more changes may be accepted, <c>false</c> if the selected nodes were removed</returns>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if ((selection.Left == null) || (selection.Right == null))
            {
                return false;
            }

            IDiffGenericContentProvider parent = _parent as IDiffGenericContentProvider;
            if (parent != null)
            {
                // When the parent node can replace its children, the right snippet replaces the
                // left one at child index 0 and the method returns true; otherwise only the single
                // value is taken over.
                IDiffGenericNodePair pair = parent.ParentViewer.GetParentNode(selection.Left);
                if ((pair != null) && (pair.Left is IDiffGenericNodeWithReplacableChildren))
                {
                    IDiffGenericNodeWithReplacableChildren container = (IDiffGenericNodeWithReplacableChildren)pair.Left;
                    // Replace complete file limit snippet

                    _modifications.AcceptChildReplacements(container, 0, pair.Right);
                    return true;
                }
            }

            _modifications.AcceptValueModification(selection);
            return false;
        }
        #endregion


        #region IDiffGenericContentProviderBase Members

        /// <summary>
        /// Determines whether or not this provider holds any changes
        /// </summary>
        public bool IsDirty()
        {
            return _modifications.IsDirty();
        }
        #endregion
    }
}
