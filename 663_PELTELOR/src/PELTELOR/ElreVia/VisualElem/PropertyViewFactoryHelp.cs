/*
 * Creates property-view nodes and items from the PropertyView2 factory when the environment
 * supplies one, and otherwise from the basic factory. Each factory is obtained lazily on first use
 * and cached for every later call. A null result from the PropertyView2 attempt is cached as well,
 * so the choice between the two factories is made only once.
 */
using System;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Centralize ids and access of propertyview2 properties.
    /// </summary>
    internal static class PropertyViewFactoryHelp
    {
        private static readonly Lazy<IPropertyView2NodeItemFactory> _factory2 =
            new Lazy<IPropertyView2NodeItemFactory>(() =>
            {
                return APEnvironment.TryCreatePropertyView2NodeItemFactory();
            });
        private static readonly Lazy<IPropertyViewNodeItemFactory> _factory =
            new Lazy<IPropertyViewNodeItemFactory>(() =>
            {
                return APEnvironment.CreatePropertyViewNodeItemFactory();
            });

        internal static IPropertyViewItem CreateItem()
        {
            if (_factory2.Value != null)
            {
                return _factory2.Value.CreatePropertyViewItem();
            }
            return _factory.Value.CreatePropertyViewItem();
        }

        internal static IPropertyViewNode CreateNode()
        {
            if (_factory2.Value != null)
            {
                return _factory2.Value.CreatePropertyViewNode();
            }
            return _factory.Value.CreatePropertyViewNode();
        }

        internal static void CreateNodeAndItem(out IPropertyViewNode node, out IPropertyViewItem item)
        {
            // Creates the node before the item, and both go through the same factory choice.
            node = CreateNode();
            item = CreateItem();
        }
    }
}
