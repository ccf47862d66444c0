/*
 * Supplies shared creation-time defaults for tabular alarm elements; derived classes only set
 * DefaultElementHeight. AfterCreate sets the element size and seeds the column array under the
 * type node marked TableColumns with two columns. DynamicArrayChildInserted gives each later added
 * column its own defaults. Both write a value twice, into the type node and into the element
 * member at that node's path, while the other interface members do nothing or return neutral
 * values.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    internal abstract class AlarmTablularElemDelegate : IVisualElemDelegate3
    {
        #region IVisualElemDelegate3 Members

        /// <summary>
        /// Used as the height in AfterCreate; the width there is fixed at 450 for every derived
        /// class.
        /// </summary>
        internal abstract int DefaultElementHeight { get; }

        public void AfterCreate(IVisualElemMemberProvider visualElemMemberProvider)
        {
            // The result is discarded; the call passes true and a single space, the same
            // get-with-initial-value pattern SetDefaultValue uses.
            visualElemMemberProvider.GetVisualElemMember("ComplexElementCall", true, " ");
            SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iHeight", DefaultElementHeight);
            SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iWidth", 450);
            ITypeNode columnRootNode = FindColumnRootNode(visualElemMemberProvider);
            // Null when the provider is not a GenericVisualElem, no top-level node has
            // TableColumns, or that node holds no dynamic array; then only size and
            // ComplexElementCall are set.
            IDynamicArrayNode dynamicArrayNode = FindDynamicArrayNode(columnRootNode);
            if (dynamicArrayNode != null)
            {
                // The parent node object itself, not a scalar, is stored as the value of the
                // member at the parent's path.
                SetDefaultValue(visualElemMemberProvider, dynamicArrayNode.Parent.CompletePath, dynamicArrayNode.Parent);
                // Adds one child per default column type, two in all; the three default arrays are
                // indexed by the same column.
                dynamicArrayNode.AddChildren(DEFAULT_COLUMN_TYPES.Length);
                for (int i = 0; i < DEFAULT_COLUMN_TYPES.Length; i++)
                {
                    // This path is fixed text, not derived from dynamicArrayNode, so it reaches
                    // the new columns only while the description names them Columns.Column.
                    string path = string.Format("Columns.Column.[{0}].Selected", i);
                    SetDefaultValue(visualElemMemberProvider, path, true);
                }
                // Values pair with found nodes by position: column 0 gets TIMESTAMP_LAST, width
                // 120 and HCENTER, column 1 gets MESSAGE, width 270 and LEFT, as long as the
                // search returns nodes in column order.
                ITypeNode[] temp = Utilities.FindTypeNodesByPathSuffix(dynamicArrayNode, "].DataType");
                SetValues(temp, DEFAULT_COLUMN_TYPES, visualElemMemberProvider);
                temp = Utilities.FindTypeNodesByPathSuffix(dynamicArrayNode, "].Width");
                SetValues(temp, DEFAULT_COLUMN_WIDTHS, visualElemMemberProvider);
                temp = Utilities.FindTypeNodesByPathSuffix(dynamicArrayNode, "].TextAlignment");
                SetValues(temp, DEFAULT_COLUMN_TEXTALIGNMENTS, visualElemMemberProvider);
            }
        }

        public void AfterDeserialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider)
        {
        }

        public System.Collections.Hashtable AfterCreatePropertyTree(System.Collections.Hashtable subelements, Guid guidOwningObject, System.Collections.Hashtable htObject2PropertyViewNode, IVisualElem caller)
        {
            return subelements;
        }

        public void BeforeGetSubElements(System.Collections.Hashtable subelements, IVisualElem callingElem)
        {
        }

        public bool NeedsAfterSerialize()
        {
            return false;
        }

        public void AfterSerialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider)
        {
        }

        public object GetAdditionalData(object whichData, IVisualElemMemberProvider visualElemMemberProvider)
        {
            return null;
        }

        public IInputEvent[] GetInternalInputEvents(System.Collections.Hashtable subelements, IVisualElem callingElem)
        {
            return null;
        }

        public bool IsSubelementActive(IVisualElem element, IVisualElem subElement)
        {
            return false;
        }

        public void DynamicArrayChildInserted(IVisualElemMemberProvider visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, ITypeNode child)
        {
            // Searching only inside child keeps the inserted column's defaults (width 60, empty
            // title, HCENTER) off the other columns; each one-value array sets at most the first
            // matching node.
            ITypeNode[] temp = Utilities.FindTypeNodesByPathSuffix(child, "].Width");
            SetValues(temp, new short[] { 60 }, visualElemMemberProvider);
            temp = Utilities.FindTypeNodesByPathSuffix(child, "].Title.pstColumnTitle");
            SetValues(temp, new string[] { string.Empty }, visualElemMemberProvider);
            temp = Utilities.FindTypeNodesByPathSuffix(child, "].TextAlignment");
            SetValues(temp, new string[] { "HCENTER" }, visualElemMemberProvider);
            IVisualElemMember vem = null;
            // Unlike SetValues, Selected is set on every matching node, and only on the element
            // member, not on the type node.
            temp = Utilities.FindTypeNodesByPathSuffix(child, "].Selected");
            if (temp != null)
            {
                for (int i = 0; i < temp.Length; i++)
                {
                    if (temp[i] is IBasicTypeNode)
                    {
                        IBasicTypeNode node = (IBasicTypeNode)temp[i];
                        vem = visualElemMemberProvider.GetVisualElemMember(node.CompletePath, true, true);
                        if (vem != null)
                        {
                            vem.Value = true;
                        }
                    }
                }
            }
        }

        public void DynamicArrayChildDeleted(IVisualElemMemberProvider visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, int iDeleteIndex)
        {
        }

        public void AfterDeserialize2(IVisualElem visualElem, IVisualElemMemberProvider visualElemMemberProvider)
        {
        }

        public void AfterSerialize2(IVisualElem visualElem, IVisualElemMemberProvider visualElemMemberProvider)
        {
        }
        #endregion

        /// <summary>
        /// The value is assigned after the lookup as well, so the member ends up holding initValue
        /// whether the lookup created it or returned one that already existed.
        /// </summary>
        private void SetDefaultValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, object initValue)
        {
            IVisualElemMember temp = visualElemMemberProvider.GetVisualElemMember(stPath, true, initValue);
            if (temp != null)
            {
                temp.Value = initValue;
            }
        }

        /// <summary>
        /// Looks only at the top-level nodes of the description tree and returns the first with
        /// TableColumns.
        /// </summary>
        private ITypeNode FindColumnRootNode(IVisualElemMemberProvider visualElemMemberProvider)
        {
            ITypeNode foundNode = null;
            if (visualElemMemberProvider is GenericVisualElem)
            {
                ITypeNode[] typeNodes = ((GenericVisualElem)visualElemMemberProvider).DescriptionTree.TypeNodes;
                bool found = false;
                int i = 0;
                if (typeNodes != null && typeNodes.Length > 0)
                {
                    while (!found && i < typeNodes.Length)
                    {
                        if (typeNodes[i].Attributes.HasAttribute("TableColumns"))
                        {
                            foundNode = typeNodes[i];
                            found = true;
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }
            return foundNode;
        }

        private IDynamicArrayNode FindDynamicArrayNode(ITypeNode columnRootNode)
        {
            IDynamicArrayNode foundNode = null;
            if (columnRootNode != null && columnRootNode != null)
            {
                // Takes the first dynamic array among the nodes the column root enumerates; later
                // ones are ignored.
                foreach (ITypeNode node in columnRootNode)
                {
                    if (node is IDynamicArrayNode)
                    {
                        foundNode = (IDynamicArrayNode)node;
                        break;
                    }
                }
            }
            return foundNode;
        }

        /// <summary>
        /// Pairs nodes[i] with values[i] up to the shorter length; a non-basic node still uses up
        /// its index, so its value is dropped, not shifted. String arrays reach this overload
        /// through array covariance.
        /// </summary>
        private void SetValues(ITypeNode[] nodes, object[] values, IVisualElemMemberProvider visualElemMemberProvider)
        {
            if (nodes != null)
            {
                int temp = Math.Min(nodes.Length, values.Length);
                for (int i = 0; i < temp; i++)
                {
                    if (nodes[i] is IBasicTypeNode)
                    {
                        IBasicTypeNode node = (IBasicTypeNode)nodes[i];
                        node.Value = values[i];
                        IVisualElemMember vem = visualElemMemberProvider.GetVisualElemMember(node.CompletePath, true, values[i]);
                        if (vem != null)
                        {
                            vem.Value = values[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A short[] cannot convert to object[], since array covariance does not hold for value
        /// types, so widths need this overload; each element is boxed as a short.
        /// </summary>
        private void SetValues(ITypeNode[] nodes, short[] values, IVisualElemMemberProvider visualElemMemberProvider)
        {
            if (nodes != null)
            {
                int temp = Math.Min(nodes.Length, values.Length);
                for (int i = 0; i < temp; i++)
                {
                    if (nodes[i] is IBasicTypeNode)
                    {
                        IBasicTypeNode node = (IBasicTypeNode)nodes[i];
                        IVisualElemMember vem = visualElemMemberProvider.GetVisualElemMember(node.CompletePath, true, values[i]);
                        node.Value = values[i];
                        if (vem != null)
                        {
                            vem.Value = values[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parallel per-column defaults; keep all three the same length, because the column count
        /// comes from DEFAULT_COLUMN_TYPES and SetValues drops extra entries without notice.
        /// </summary>
        private static readonly string[] DEFAULT_COLUMN_TYPES = new string[] { "TIMESTAMP_LAST", "MESSAGE" };
        private static readonly short[] DEFAULT_COLUMN_WIDTHS = new short[] { 120, 270 };
        private static readonly string[] DEFAULT_COLUMN_TEXTALIGNMENTS = new string[] { "HCENTER", "LEFT" };
    }
}
