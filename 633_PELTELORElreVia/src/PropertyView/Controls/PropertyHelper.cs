namespace PELTELOR.ElreVia.PropertyView.Controls
{
    /// <summary>
    /// Helper Class to instantiate this classes
    /// </summary>
    public class PropertyHelper
    {
        /// <summary>
        /// Helper for creating a property node.
        /// </summary>
        /// <returns>A new property node.</returns>
        public static IPropertyNode CreatePropertyNode()
        {
            // The caller gets the interface only, so it does not depend on the concrete classes.
            IPropertyNode node = new PropertyNode();
            return node;
        }

        /// <summary>
        /// Helper for creating a property item.
        /// </summary>
        /// <returns>A new property item.</returns>
        public static IPropertyItem CreatePropertyItem()
        {
            IPropertyItem item = new PropertyItem();
            return item;
        }
    }
}
