/*
 * Result node for an object inside a library whose name or comment matched the search. The primary
 * data combines an icon, the object name, its path of parent names and its comment truncated to
 * 512 characters. The icon comes from the object's default editor view factory, else from the
 * first non-properties view, else from the first object factory for its type, and the empty sheet
 * icon is used otherwise. CompareQuality lets the ResultSet keep one result per object: the
 * variant whose match type has the higher enum value.
 */
namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Controls.Controls;

    /// <summary>
    /// Tree node for browser library object full text search result.
    /// </summary>
    /// <seealso cref="AbstractFullTextSearchLibraryBrowserTreeTableNode" />
    internal class FullTextSearchObjectResultTreeTableNode
        : AbstractFullTextSearchLibraryBrowserTreeTableNode
    {
        /// <summary>
        /// An icon which is used in case no suitable view can be found for the object type.
        /// </summary>
        private static readonly Icon ICON_EMPTYSHEET = APEnvironment.Engine.ResourceManager.GetIcon(typeof(FullTextSearchObjectResultTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.EmptySheet.ico");

        /// <summary>
        /// Browser node the result came from; it provides the name, comment, type guids and parents
        /// for display.
        /// </summary>
        private readonly ILibraryBrowserNode _node;

        /// <summary>
        /// The object guid is passed to the base so that the ResultSet key separates objects of the
        /// same library.
        /// </summary>
        internal FullTextSearchObjectResultTreeTableNode(string libraryTitle, Version libraryVersion, string libraryCompany, ILibraryBrowserNode node, FullTextSearchMatchType match, AbstractTreeTableModel model)
            : base(libraryTitle, libraryVersion, libraryCompany, node.ObjectGuid, match, model)
        {
            _node = node;
        }

        internal override LibraryBrowserPrimaryNodeData GetPrimaryNodeData()
        {
            return new LibraryBrowserPrimaryNodeData(GetIcon(), _node.Name, GetPath(), GetComment(), FontStyle.Regular);
        }

        internal override string GetComparisonString()
        {
            // Falls back to the parent path when the node has no name.
            return _node.Name ?? GetPath();
        }

        protected override string GetSecondaryNodeData()
        {
            return LibraryDisplayName;
        }

        /// <summary>
        /// Runs after the base comparison reports Equal. Different guids make the nodes distinct
        /// entries. Otherwise the higher match type value counts as Better, so when the stored node
        /// is Worse the ResultSet replaces it.
        /// </summary>
        internal override FullTextSearchQualityComparison CompareQuality(AbstractFullTextSearchLibraryBrowserTreeTableNode node)
        {
            var quality = base.CompareQuality(node);
            if(quality != FullTextSearchQualityComparison.Equal)
            {
                return quality;
            }
            var nodeTypedNode = (FullTextSearchObjectResultTreeTableNode) node;
            var nodeToCompare = nodeTypedNode._node;
            if(_node.ObjectGuid != nodeToCompare.ObjectGuid)
            {
                return FullTextSearchQualityComparison.Different;
            }

            var match1 = Match;
            var match2 = node.Match;
            if(match1 > match2)    return FullTextSearchQualityComparison.Better;
            if(match1 < match2)    return FullTextSearchQualityComparison.Worse;
            return FullTextSearchQualityComparison.Equal;
        }

        private Icon GetIcon()
        {
            try
            {
                // Resolves the object type and any embedded types from their guids, because view
                // factories are chosen by both.
                var type = APEnvironment.GetType(_node.TypeGuid);
                Type[] embeddedTypes;
                if(_node.EmbeddedTypeGuids != null)
                {
                    embeddedTypes = new Type[_node.EmbeddedTypeGuids.Length];
                    for(int i = 0; i < embeddedTypes.Length; ++i)
                    {
                        embeddedTypes[i] = APEnvironment.GetType(_node.EmbeddedTypeGuids[i]);
                    }
                }
                else
                {
                    embeddedTypes = null;
                }

                var factory = FindEditorViewFactory(type, embeddedTypes);
                if(factory != null)
                {
                    return factory.SmallIcon;
                }

                // if there is no view... provide an icon anyway from the factory!
                var factories = ((IObjectManager)APEnvironment.ObjectMgr).ObjectFactoryManager.GetFactories(type);
                // With no editor view, the first registered object factory for the type still
                // supplies an icon.
                if(factories != null && factories.Length > 0)
                {
                    return factories[0].SmallIcon;
                }
            }
            catch
            {
                // Whatever goes wrong... providing no icon is not that bad...
            }
            // Reached when no factory is found or when any lookup throws.
            return ICON_EMPTYSHEET;
        }

        /// <summary>
        /// Walks up from the parent to the root, putting each name in front. E.g. a node under B,
        /// which sits under root A, gives "A: B"; the node's own name is left out.
        /// </summary>
        private string GetPath()
        {
            var node = _node;
            var path = string.Empty;
            while(node.Parent != null)
            {
                node = node.Parent;
                if(path.Length == 0)
                {
                    path = node.Name;
                }
                else
                {
                    path = string.Format("{0}: {1}", node.Name, path);
                }
            }
            return path;
        }

        private string GetComment()
        {
            var comment = _node.Comment;
            if(comment == null)
            {
                return string.Empty;
            }
            // Comments up to 512 characters are shown whole; longer ones are cut to 512 characters
            // and "[...]" is appended.
            if(comment.Length <= 512)
            {
                return comment;
            }
            return comment.Substring(0, 512) + "[...]";
        }

        /// <summary>
        /// Prefers the default editor view factory; if there is none, takes the first listed
        /// factory that is not a properties view, and returns null when neither exists.
        /// </summary>
        private static IEditorViewFactory FindEditorViewFactory(Type type, Type[] embeddedTypes)
        {
            var guid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedTypes);

            // find another one - not the properties view please
            if(guid == Guid.Empty)
            {
                var viewGuids = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactories(type, embeddedTypes);
                Debug.Assert(viewGuids != null);
                foreach(var viewGuid in viewGuids)
                {
                    var f = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(viewGuid);
                    Debug.Assert(f != null);
                    if(f is IPropertiesEditorViewFactory)
                    {
                        continue;
                    }
                    guid = viewGuid;
                    break;
                }
            }

            if(guid != Guid.Empty)
            {
                return APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(guid);
            }
            return null;
        }
    }
}
