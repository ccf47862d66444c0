/*
 * Declares small contracts for the property tree views. They cover node colors, a diff snippet
 * context that also carries a meta object, a delegate that writes a value to a visual property, a
 * per-column placeholder query and the kinds of tree node.
 */
using System.Drawing;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Common interface for treeview visu node handling with colors.
    /// </summary>
    public interface IColorableTreeTableViewNode
    {
        Color BackColor { get; }
        Color ForeColor { get; }
    }

    internal interface IVisualPropertyGenericSnippetContext : IDiffGenericSnippetContext
    {
        IMetaObject MetaObject { get; set; }
    }

    internal delegate void VisualPropertyDiffDelegate(IVisualProperty6 visualProperty, object value);
}

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal interface IHasPlaceholderTexts
    {
        /// <summary>
        /// The query is made per column index, so a node can show a placeholder in one column and
        /// real text in another.
        /// </summary>
        bool IsPlaceholderDisplayed(int nColumnIndex);
    }

    public enum NodeType
    {
        CategoryNode, PropertyNode, DescriptionNode, StandardPropertyNode
    }
}
