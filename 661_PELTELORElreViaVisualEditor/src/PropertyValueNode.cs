/*
 * Represents one property of a visual element as a node in the diff tree. The constructor reads
 * the property-view item in one of three ways. An object wrapper may supply a sub-tree whose
 * children are copied here. Input-action data produces a separate list node built by the
 * provider's snippet provider. Otherwise the item's data object becomes the value. For properties
 * whose type node carries the critical attribute, the constructor records values in the provider
 * under a key: the initializing pass stores the left value and then the right one, and a later
 * pass compares the two and sets HasCriticalNodeAttribute. GetString and AssignValue both prefer
 * an accepted value from the modifications table, and AssignValue writes the result back through
 * the element's PropertiesChanged in the target object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Diff tree node for visual elements
    /// </summary>
    internal sealed class PropertyValueNode : VisualDiffNodeBase, IDiffVisualNodeWithSimpleValue, IDiffGenericNodeWithAttribute, IDiffGenericListMemberNode
    {
        /// <summary>
        /// Starts at -1 until a list comparison assigns a position.
        /// </summary>
        public int VirtualIndex { get; set; } = -1;

        private readonly IDiffGenericModificationsTable _modificationsTable;
        private IPropertyViewNode3 _node;
        private ITypeNode _typeNode;
        private IDiffGenericNode _diffNode;
        /// <summary>
        /// Only set when the item carries input-action data.
        /// </summary>
        private IDiffGenericListNode _listNode;

        /// <summary>
        /// The Id of the element this property belongs to; AssignValue uses it to find that element
        /// in the target object.
        /// </summary>
        private int _iId;
        private object _value;

        private bool _bHasCriticalNodeAttribute;

        internal PropertyValueNode(
            IDiffGenericContentProviderBase provider,
            IDiffGenericModificationsTable modificationsTable, 
            IVisualObject visualObject,
            IPropertyViewNode3 node,
            IVisualElem visualElem,
            int iId,
            bool bInit,
            bool bEmptyValue)
            : base(provider)
        {
            _modificationsTable = modificationsTable;
            var VisualDiffContentProvider = Provider as VisualDiffContentProvider;
            _node = node;
            _iId = iId;
            // When the tag is not an ITypeNode, _typeNode stays null. This disables
            // critical-attribute tracking and makes HasAttribute return false.
            if (_node.Item.Tag != null && _node.Item.Tag is ITypeNode)
            {
                _typeNode = (ITypeNode)_node.Item.Tag;
            }

            if (node.Item.ObjectWrapper != null)
            {
                // retrieve diff node (contains compare information only)
                if (node.Item.ObjectWrapper is IPropertyViewObjectWrapperGenericDiffTree)
                {
                    // The wrapper builds its sub-tree with this node passed in, and the sub-tree's
                    // children become this node's children. EqualsFlat then compares those
                    // children instead of comparing display strings.
                    _diffNode = ((IPropertyViewObjectWrapperGenericDiffTree)node.Item.ObjectWrapper).GetTree(provider, this);
                    // and copy child nodes
                    foreach (var childNode in _diffNode.ChildNodes)
                    {
                        AddChild(childNode);
                    }
                }

                // An empty ArrayList leaves _value null, so GetString shows an empty string for
                // it. A non-empty ArrayList, or any other standard object, becomes the value.
                if (node.Item.ObjectWrapper.StandardObject != null && node.Item.ObjectWrapper.StandardObject is ArrayList)
                {
                    if (((ArrayList)node.Item.ObjectWrapper.StandardObject).Count > 0)
                    {
                        _value = node.Item.ObjectWrapper.StandardObject;
                    }
                }
                else
                {
                    _value = node.Item.ObjectWrapper.StandardObject;
                }
            }
            else if (node.Item.DataObject != null && node.Item.DataObject is IInputActionData)
            {
                var inputActionData = (IInputActionData)node.Item.DataObject;
                var elem  = inputActionData.VisualElem;
                // actualId defaults to iId and is replaced by the element's own Id when one is
                // available. If that Id is -1, the element's instance name is also passed to the
                // snippet context. Example: iId 5 and element Id 12 give a context holding both 5
                // and 12, and a list node keyed by 12.
                int actualId = iId;
                string instName = string.Empty;
                if (elem != null && elem is IVisualElem6)
                {
                    actualId = ((IVisualElem6)elem).Id;
                    if (actualId == -1)
                    {
                        instName = elem.InstanceName;
                    }
                }
                var isdsc = new InputActionFromVisualElemDiffSnippetContext(iId, actualId, inputActionData.EventNr, inputActionData.ActionNr, instName);
                IDiffGenericSnippetProvider isdsp = null;
                if (_provider is VisualDiffContentProvider)
                    isdsp = ((VisualDiffContentProvider)_provider).InputActionsFromVisuElementDiffSnippetProvider;
                _diffNode = isdsp.GetTree(visualObject, isdsc);
                // The snippet tree's children are added to this list node, not to this node, so in
                // this branch the node itself has no children from the snippet.
                var vialdn = new VisualInputActionListDiffNode(provider, "Input Action", null, actualId, inputActionData.EventNr, inputActionData.ActionNr);
                foreach (var childNode in _diffNode.ChildNodes)
                {
                    vialdn.AddChild(childNode);
                }
                _listNode = vialdn;
                _value = node.Item.DataObject;
            }
            else
            {
                _value = node.Item.DataObject;
            }
            if (_typeNode != null && VisualDiffContentProvider.HasCriticalNodeAttribute(_typeNode.Attributes))
            {
                // The parts are joined with no separator. For example, type name "Rectangle", iId
                // 3 and path "Appearance.Color" give "Rectangle3Appearance.Color".
                var key = visualElem.TypeName + iId.ToString() + _typeNode.CompletePath;
                if (bInit)
                {
                    // The first node with a given key stores its value under the key. A second
                    // node with the same key stores its value under the key with "_Right"
                    // appended.
                    if (!VisualDiffContentProvider.HasElementProperty(key))
                    {
                        VisualDiffContentProvider.AddElementProperty(key, _value);
                    }
                    else
                    {
                        VisualDiffContentProvider.AddElementProperty(key + "_Right", _value);
                    }
                }
                else
                {
                    // Strings compare by content; other values compare with Equals, so boxed
                    // values that are equal do not count as changed.
                    var replacedValue = VisualDiffContentProvider.GetElementProperty(key);
                    // No comparison happens until a right-side value has been recorded, so the
                    // flag stays false before then. The flag depends only on the two stored
                    // values, not on this node's _value.
                    if (VisualDiffContentProvider.HasElementProperty(key + "_Right"))
                    {
                        var replacingValue = VisualDiffContentProvider.GetElementProperty(key + "_Right");
                        if (replacedValue is string && replacingValue is string)
                        {
                            if (string.Compare((string)replacedValue, (string)replacingValue) != 0)
                            {
                                _bHasCriticalNodeAttribute = true;
                            }

                        }
                        else
                        {
                            if (!object.Equals(replacedValue, replacingValue))
                            {
                                _bHasCriticalNodeAttribute = true;
                            }
                        }

                    }
                }
                
            }
            // The value is cleared only after recording. The provider therefore still holds the
            // item's value, while this node shows and assigns null.
            if (bEmptyValue)
            {
                _value = null;
            }
        }

        internal bool HasCriticalNodeAttribute
        {
            get
            {
                return _bHasCriticalNodeAttribute;
            }
        }
        internal IDiffGenericListNode ListNode
        {
            get
            {
                return _listNode;
            }
        }
        /// <summary>
        /// Compares pairwise by index and assumes the second list is at least as long; children
        /// that have children are compared recursively before later siblings are compared.
        /// </summary>
        private bool HasEqualsFlatChilds(IList<IDiffGenericNode> childNodes1, IList<IDiffGenericNode> childNodes2)
        {
            for (int i = 0; i < childNodes1.Count; i++)
            {
                if (!childNodes1[i].EqualsFlat(childNodes2[i]))
                {
                    return false;
                }
                // Child counts must match before recursing, because the recursive call indexes the
                // second list by positions taken from the first.
                if (childNodes1[i].ChildNodes.Count != childNodes2[i].ChildNodes.Count)
                {
                    return false;
                }
                if (childNodes1[i].ChildNodes.Count > 0)
                {
                    if (!HasEqualsFlatChilds(childNodes1[i].ChildNodes, childNodes2[i].ChildNodes))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A node of any other type is never equal. Nodes with children compare their structure;
        /// leaf nodes compare display strings, and those strings already reflect accepted values
        /// from the modifications table.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            var other = other_ as PropertyValueNode;

            if (other == null)
            {
                return false;
            }
            if (ChildNodes.Count != other.ChildNodes.Count)
            {
                return false;
            }
            if (ChildNodes.Count > 0)
            {
                return HasEqualsFlatChilds(ChildNodes, other.ChildNodes);
            }
            return this.GetString() == other.GetString();
        }

        public override Icon Icon
        {
            get
            {
                // The icon comes from the wrapper's sub-tree when there is one; otherwise there is
                // no icon.
                if (_diffNode != null)
                {
                    return _diffNode.Icon;
                }
                return null;
            }
        }

        public override string GetString()
        {
            object effectiveValue;
            // An accepted value recorded in the modifications table for this node replaces the
            // node's own value for display.
            if (_modificationsTable.TryGetAcceptValue(this, out effectiveValue))
            {
                return GetString(effectiveValue);
            }

            // If not overridden from outside, value is same as basic value.
            var vocons = _value as IConstantWithOptionalExpression;
            if (vocons != null)
            {
                // A constant that is a one-element ArrayList is shown as that single element. Any
                // other constant is followed by ", " and the expression; for an item without an
                // object wrapper, constant 7 and expression "x" give "7, x".
                if (vocons.Constant is ArrayList && ((ArrayList)vocons.Constant).Count == 1)
                {
                    return this.GetString(((ArrayList)vocons.Constant)[0].ToString());
                }

                return this.GetString(vocons.Constant) + ", " + vocons.Expression;
            }
            return this.GetString(_value);
        }

        private string GetString(object effectiveValue)
        {
            if (effectiveValue == null)
            {
                return "";
            }

            // The checks run in this order: null, variable with conversion, font size, object
            // wrapper, and finally ToString. A font size is shown as its expression followed by
            // its unit in angle brackets.
            if (effectiveValue is IVariableWithConversion)
            {
                return ((IVariableWithConversion)effectiveValue).Variable + ", " + ((IVariableWithConversion)effectiveValue).Conversion;
            }
            if (effectiveValue is IFontSizeObject)
            {
                return ((IFontSizeObject)effectiveValue).Expression + ", <" + ((IFontSizeObject)effectiveValue).Unit + ">";
            }

            // For wrapper-backed items, the passed value is not formatted. The text comes from the
            // sub-tree, or else from the wrapper's standard object.
            if (_node.Item.ObjectWrapper != null)
            {
                if (_diffNode != null)
                {
                    return _diffNode.GetString();
                }
                return _node.Item.ObjectWrapper.StandardObject.ToString();
            }
            return effectiveValue.ToString();

        }

        public void AssignValue(IObject modifiableObject, object value)
        {
            // Passes false so that an accepted value from the modifications table takes
            // precedence.
            this.AssignValue(modifiableObject, value, false);
        }

        public void AssignValue(IObject modifiableObject, object value, bool bUseGivenValue)
        {
            var vo = modifiableObject as IVisualObject;
            Debug.Assert(vo != null, "vo != null");

            var propNodes = new IPropertyViewNode[1];
            propNodes[0] = _node;
            var values = new ArrayList();

            object effectiveValue;
            // When bUseGivenValue is false and the table holds an accepted value, that value is
            // written. In every other case the node's own _value is written.
            if (!bUseGivenValue && _modificationsTable.TryGetAcceptValue(this, out effectiveValue))
            {
                values.Add(effectiveValue);
            }
            else
            {
                values.Add(_value);
            }

            // The element is located in the target object by the Id captured at construction.
            IVisualElem refElem = Utilities.FindElementById(_iId, vo.VisualElemList);
            IVisualElem18 refElem18 = refElem as IVisualElem18;
            // The property root node is requested before PropertiesChanged, using the diff variant
            // when IVisualElem18 is available. The returned node is not kept.
            if (refElem18 != null) 
                refElem18.GetPropertyRootNodeForDiff();
            else 
                refElem.GetPropertyRootNode();

            // The one-element arrays pair this property-view node with its single value.
            refElem.PropertiesChanged(propNodes, values);
        }

        public object Value
        {
            get
            {
                return _value;
            }
        }

        public bool HasAttribute(string stAttribute)
        {
            // Returns false when there is no type node or when it has no attributes.
            return _typeNode != null && _typeNode.Attributes != null && _typeNode.Attributes.HasAttribute(stAttribute);
        }
    }
}
