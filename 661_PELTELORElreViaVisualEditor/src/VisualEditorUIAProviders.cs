/*
 * Builds the UI Automation tree below the compound editor's root. It has a node for the editor,
 * one list node holding the visual object's normal elements, and a node for each element and,
 * recursively, for its nested elements. Nodes are created when navigated to and keep no cache;
 * siblings and runtime ids come from an element's position in its parent's list. Runtime ids grow
 * one part per level, e.g. editor {0}, list {0, 0}, third element {0, 0, 2}. Each element node
 * also has a read-only value: a JSON dump of its property view tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using VisualEditorControl = PELTELOR.ElreVia.VisualEditor.VisualEditor;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PropertyView;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// UIA provider for VisualEditor.
    /// </summary>
    internal class VisualEditorUIAProvider : AbstractFragmentProvider
    {
        private readonly VisualEditorControl _ve;
        private readonly int _id;

        internal VisualEditorUIAProvider(IVisualEditor ve, IRawElementProviderFragment fragmentParent, int id)
            : base(fragmentParent, fragmentParent.FragmentRoot)
        {
            Debug.Assert(ve != null, "ve != null");
            // Only VisualEditorControl instances work here, because the bounds below need its
            // Control and Bounds.
            _ve = ve as VisualEditorControl;
            Debug.Assert(_ve != null, "_ve != null");
            _id = id;

            AddStaticProperty(AutomationElementIdentifiers.ControlTypeProperty.Id, ControlType.Custom.Id);
            AddStaticProperty(AutomationElementIdentifiers.LocalizedControlTypeProperty.Id, "VisualEditor");
            AddStaticProperty(UIAUtils.ProviderDescriptionPropertyId, "UI Automation Provider for VisualEditor");
            AddStaticProperty(AutomationElementIdentifiers.AutomationIdProperty.Id, "UIAVisualEditor");
            AddStaticProperty(AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsControlElementProperty.Id, true);
        }

        public override System.Windows.Rect BoundingRectangle
        {
            get
            {
                // The editor's bounds are mapped to screen coordinates through its control.
                return UIAUtils.Rect(_ve.Control.RectangleToScreen(_ve.Bounds));
            }
        }

        public override int[] GetRuntimeId()
        {
            // A single-part id chosen by the creator; UIAProvider passes 0.
            return new int[] { _id };
        }

        protected override IRawElementProviderFragment GetFirstChild()
        {
            return new HierarchicalVisualElemListUIAProvider(_ve, this, 0);
        }

        protected override IRawElementProviderFragment GetLastChild()
        {
            return GetFirstChild();
            // shortcut, there is only one subelement
        }

        /// <summary>
        /// The editor node is its parent's only child, so it has no siblings.
        /// </summary>
        protected override IRawElementProviderFragment GetNextSibling()
        {
            return null;
        }

        protected override IRawElementProviderFragment GetPreviousSibling()
        {
            return null;
        }

    }

    internal class HierarchicalVisualElemListUIAProvider : AbstractElemListFragmentProvider
    {
        private readonly int _localId;

        internal HierarchicalVisualElemListUIAProvider(VisualEditorControl ve, IRawElementProviderFragment fragmentParent, int localId) :
            base(ElemsFromEd(ve), fragmentParent)
        {
            _localId = localId;

            AddStaticProperty(AutomationElementIdentifiers.ControlTypeProperty.Id, ControlType.Custom.Id);
            AddStaticProperty(AutomationElementIdentifiers.LocalizedControlTypeProperty.Id, "VisualElemList");
            AddStaticProperty(UIAUtils.ProviderDescriptionPropertyId, "UI Automation Provider for VisualElemList");
            AddStaticProperty(AutomationElementIdentifiers.AutomationIdProperty.Id, "UIAVisualElemList");
            AddStaticProperty(AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id, false);
            AddStaticProperty(AutomationElementIdentifiers.IsControlElementProperty.Id, true);
        }

        protected override string GetName()
        {
            // innere Container, keine expliziten Namen
            return "VisualElemList";
        }

        public override object GetPropertyValue(int propertyId)
        {
            return base.GetPropertyValue(propertyId);
        }

        /// <summary>
        /// Requires the editor's current visual object to be an IVisualObject7; only elements of
        /// the Normal type are listed.
        /// </summary>
        private static IEnumerable<IVisualElem> ElemsFromEd(VisualEditorControl ve)
        {
            Debug.Assert(ve != null, "ve != null");
            IVisualObject7 vo = ve.CurrentVisualObject as IVisualObject7;
            Debug.Assert(vo != null, "vo != null");
            return vo.GetVisualElems(EVisualElemType.Normal);
        }

        public override System.Windows.Rect BoundingRectangle
        {
            get
            {
                // shortcut, worst-case-Annahme: ganzer Editor fllt
                return _fragmentParent.BoundingRectangle;
            }
        }

        public override int[] GetRuntimeId()
        {
            // Appends the local id to the editor's id, e.g. {0} becomes {0, 0}.
            return UIAUtils.JoinIds(_fragmentParent.GetRuntimeId(), _localId);
        }

        protected override IRawElementProviderFragment GetFirstChild()
        {
            return _elems.Any() ? new VisualElemUIAProvider(_elems.First(), this) : null;
        }

        protected override IRawElementProviderFragment GetLastChild()
        {
            return _elems.Any() ? new VisualElemUIAProvider(_elems.Last(), this) : null;
        }

        protected override IRawElementProviderFragment GetNextSibling()
        {
            return null;
        }

        protected override IRawElementProviderFragment GetPreviousSibling()
        {
            return null;
        }
    }

    /// <summary>
    /// Node for one visual element; its own nested elements form its child list, so the same class
    /// is used at every depth.
    /// </summary>
    internal class VisualElemUIAProvider : AbstractElemListFragmentProvider, IValueProvider
    {
        private readonly IVisualElem _elem;

        internal VisualElemUIAProvider(IVisualElem elem, AbstractElemListFragmentProvider fragmentParent) :
            base(ChildElems(elem), fragmentParent)
        {
            Debug.Assert(elem != null, "elem != null");
            _elem = elem;

            AddStaticProperty(AutomationElementIdentifiers.ControlTypeProperty.Id, ControlType.Custom.Id);
            AddStaticProperty(AutomationElementIdentifiers.LocalizedControlTypeProperty.Id, "VisualElem");
            AddStaticProperty(UIAUtils.ProviderDescriptionPropertyId, "UI Automation Provider for VisualElem");
            // The automation id is the element's position in its parent's list as text, e.g. "2";
            // Index throws if the element is missing from that list.
            AddStaticProperty(AutomationElementIdentifiers.AutomationIdProperty.Id, fragmentParent.Index(_elem).ToString());
            AddStaticProperty(AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id, false);
            AddStaticProperty(AutomationElementIdentifiers.IsControlElementProperty.Id, true);
        }

        protected override string GetName()
        {
            return _elem.InstanceName;
        }

        public override object GetPatternProvider(Int32 patternId)
        {
            if (patternId == ValuePatternIdentifiers.Pattern.Id)
            {
                return this;
            }
            return base.GetPatternProvider(patternId);
        }

        public override System.Windows.Rect BoundingRectangle
        {
            get
            {
                Rectangle r = Rectangle.Empty;
                // r is filled with the element's rectangle and treated as client coordinates of
                // the editor control.
                _elem.GetRect(ref r, true, true);

                // Assumes the fragment root is a UIAProvider; a different root makes this cast
                // throw.
                IView view = (IView)((UIAProvider)_fragmentRoot).CompoundEditor.VisualEditor;

                return UIAUtils.Rect(view.Control.RectangleToScreen(r));
            }
        }

        private static IEnumerable<IVisualElem> ChildElems(IVisualElem elem)
        {
            Debug.Assert(elem != null, "elem != null");
            IVisualElem8 elem8 = elem as IVisualElem8;
            Debug.Assert(elem8 != null, "elem8 != null");
            // Requires an IVisualElem8; NestedElements is preferred and the subelement list is
            // used when it is null.
            return elem8.NestedElements ?? elem8.GetSubElements().Cast<IVisualElem>();
        }

        /// <summary>
        /// Always an AbstractElemListFragmentProvider, since the constructor only accepts that
        /// type.
        /// </summary>
        private AbstractElemListFragmentProvider Parent
        {
            get { return (AbstractElemListFragmentProvider)_fragmentParent; }
        }

        protected override IRawElementProviderFragment GetNextSibling()
        {
            // Example: in a three-element list, index 2 equals Count - 1 and gives null, while
            // index 1 yields a node for the element at 2. Index, Count and ElementAt each
            // enumerate the parent's list.
            int idx = Parent.Index(_elem);
            if (idx == Parent._elems.Count() - 1)
            {
                return null;
            }
            return new VisualElemUIAProvider(Parent._elems.ElementAt(idx + 1), Parent);
        }

        protected override IRawElementProviderFragment GetPreviousSibling()
        {
            int idx = Parent.Index(_elem);
            // The first element has no previous sibling.
            if (idx == 0)
            {
                return null;
            }
            return new VisualElemUIAProvider(Parent._elems.ElementAt(idx - 1), Parent);
        }

        public override int[] GetRuntimeId()
        {
            // The parent's runtime id plus this element's index, e.g. {0, 0} and 2 give {0, 0, 2}.
            return UIAUtils.JoinIds(_fragmentParent.GetRuntimeId(), Parent.Index(_elem));
        }

        #region IValueProvider implementation

        public string Value
        {
            get
            {
                // Requires an IVisualElem18; without a property root node a placeholder text is
                // returned.
                IVisualElem18 v18 = _elem as IVisualElem18;
                Debug.Assert(v18 != null, "elem != null");
                IPropertyViewNode root = v18.GetPropertyRootNodeForDiff();
                return root != null ? JsonifyProperties(root) : "<no information available>";
            }
        }

        private string JsonifyProperties(IPropertyViewNode root)
        {
            // Every exception becomes a placeholder string, so a UIA client reading the value
            // never gets an exception from here.
            try
            {
                PropertiesDumper d = new PropertiesDumper(root);
                return JsonConvert.SerializeObject(d.Content, Formatting.Indented);
            }
            catch (JsonSerializationException)
            {
                return "<JsonSerializationException>";
            }
            catch
            {
                return "<Exception>";
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// The value is read-only, as IsReadOnly reports, so any attempt to set it throws.
        /// </summary>
        public void SetValue(string value)
        {
            throw new InvalidOperationException();
        }

        #endregion

        /// <summary>
        /// Turns a property view tree into nested dictionaries: non-empty values as strings and
        /// nodes with children as sub-dictionaries keyed by item name. The root's children go
        /// directly into the top dictionary.
        /// </summary>
        private class PropertiesDumper
        {
            private Dictionary<string, object> _content = new Dictionary<string, object>();

            internal PropertiesDumper(IPropertyViewNode root)
            {
                Debug.Assert(root != null, "root != null");
                Traverse(_content, root);
            }

            internal Dictionary<string, object> Content
            {
                get { return _content; }
            }

            private void Traverse(Dictionary<string, object> destination, IPropertyViewNode node)
            {
                Debug.Assert(destination != null, "destination != null");
                // Wert dieses Knotens herausfinden
                string val = ValueFromNode(node);
                // Null or empty values are left out of the dictionary.
                if (!string.IsNullOrEmpty(val))
                {
                    destination.Add(UniqueNodeName(node.Item.Name, destination), val);
                }
                // Kind(er) mit Wert(@en) dieses Knotens herausfinden
                IPropertyViewNode2 node2 = node as IPropertyViewNode2;
                Debug.Assert(node2 != null, "node2 != null");
                if (node.ChildCount > 0)
                {
                    // A node with both a value and children gets two entries, e.g. "Color": "Red"
                    // and "Color (1)": its child dictionary.
                    var dest = node.ParentNode == null ? destination : new Dictionary<string, object>();
                    if (node.ParentNode != null)
                    {
                        destination.Add(UniqueNodeName(node.Item.Name, destination), dest);
                    }
                    foreach (IPropertyViewNode child in SortedChildren(node2))
                    {
                        Traverse(dest, child);
                    }
                }
            }

            private IEnumerable<IPropertyViewNode> SortedChildren(IPropertyViewNode2 node)
            {
                Debug.Assert(node != null, "node != null");

                List<IPropertyViewNode3> children = new List<IPropertyViewNode3>();
                for (int i = 0; i < node.ChildCount; i++)
                {
                    // Each child must be an IPropertyViewNode3, or this cast throws.
                    children.Add((IPropertyViewNode3)node.GetChild(i));
                }
                // OrderBy is stable, so children with equal SortFlag keep their child index order.
                return children.OrderBy(sortNode => sortNode.SortFlag);
            }

            private string UniqueNodeName(string name, Dictionary<string, object> entries)
            {
                Debug.Assert(name != null, "name != null");
                Debug.Assert(entries != null, "entries != null");

                // Example: with "Text" and "Text (1)" already present, "Text (2)" is returned.
                if (!entries.ContainsKey(name))
                {
                    return name;
                }

                int num = 1;
                while (entries.ContainsKey(NumberedName(name, num)))
                {
                    num++;
                }

                return NumberedName(name, num);
            }

            private string NumberedName(string prefix, int number)
            {
                return string.Format("{0} ({1})", prefix, number);
            }

            /// <summary>
            /// Each item is followed by a comma, so a list of 1 and 2 gives "1,2,".
            /// </summary>
            private string StringFromArrayList(System.Collections.ArrayList al)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                foreach (var obj in al)
                {
                    builder.Append(obj.ToString());
                    builder.Append(",");
                }
                return builder.ToString();
            }

            private string ValueFromConstantWithOptionalExpressionNode(IConstantWithOptionalExpression cwoeValue)
            {
                // With the extended interface, UsingType selects either the constant or the
                // expression. Otherwise both are joined, e.g. a null constant and expression "x"
                // give ", x".
                IConstantWithOptionalExpression2 cwoeValue2 = cwoeValue as IConstantWithOptionalExpression2;

                if (cwoeValue2 != null)
                {
                    if (cwoeValue2.UsingType == ConstantWithOptionalExpressionType.Constant)
                    {
                        if (cwoeValue2.Constant is System.Collections.ArrayList)
                        {
                            return StringFromArrayList((System.Collections.ArrayList)cwoeValue2.Constant);
                        }

                        return cwoeValue2.Constant.ToString();
                    }
                    else
                    {
                        return cwoeValue2.Expression;
                    }
                }
                else
                {
                    return cwoeValue.Constant?.ToString() + ", " + cwoeValue.Expression;
                }
            }

            /// <summary>
            /// Checks sources in a fixed order: the wrapped standard object, then a variable with
            /// conversion, then a constant or expression, then the data object's text. Null means
            /// no value, and Traverse then records nothing for the node itself.
            /// </summary>
            private string ValueFromNode(IPropertyViewNode node)
            {
                if (node.Item.ObjectWrapper != null)
                {
                    var ret = node.Item.ObjectWrapper.StandardObject;

                    if (ret is System.Collections.ArrayList)
                    {
                        return StringFromArrayList((System.Collections.ArrayList)ret);
                    }

                    return node.Item.ObjectWrapper.StandardObject.ToString();
                }

                IVariableWithConversion vwc = node.Item.DataObject as IVariableWithConversion;

                if (vwc != null)
                {
                    // Example: variable "v" with conversion "c" gives "v, c".
                    return vwc.Variable + ", " + vwc.Conversion;
                }

                var cwoeValue = node.Item.DataObject as IConstantWithOptionalExpression;
                if (cwoeValue != null)
                {
                    return ValueFromConstantWithOptionalExpressionNode(cwoeValue);
                }

                if (node.Item.DataObject != null)
                {
                    return node.Item.DataObject.ToString();
                }
                
                return null;
            }
        }

    }
}
