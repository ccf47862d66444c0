/*
 * Sets one or more properties of a visual element, each addressed by a complete path, and restores
 * the earlier values on undo. The constructor snapshots the current values as strings, and Undo
 * and Redo both call SetValue with either the old or the new array. SetValue finds the element
 * again by Id and locates each path's property-view node with a recursive depth-first search. It
 * then pushes the value through PropertiesChanged and, for IVisualElem8 elements, also assigns it
 * to the member directly, before one final UpdateChanges.
 */
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using System.Collections;

namespace PELTELOR.ElreVia.VisualEditor.DnD
{
    internal sealed class ModifyVisualElemPropertiesAction : AbstractVisuAction
    {
        private int _nId;
        private string[] _stOldValues;
        private string[] _stNewValues;
        private string[] _stCompletePaths;

        internal ModifyVisualElemPropertiesAction(VisualEditor editor, IVisualElem elem, string[] stCompletePaths, string[] stNewValues)
            : base(editor)
        {
            _nId = ((IVisualElem6)elem).Id;
            // Paths and values are parallel arrays paired by index. A path whose member is missing
            // gets a null old value, and null is what Undo writes back for it.
            _stOldValues = new string[stNewValues.Length];
            for (int i = 0; i < stCompletePaths.Length; ++i)
            {
                IVisualElemMember member = elem.GetVisualElemMember(stCompletePaths[i]);
                if (member == null)
                {
                    _stOldValues[i] = null;
                }
                else
                {
                    _stOldValues[i] = Convert.ToString(member.Value);
                }
            }
            _stNewValues = stNewValues;
            _stCompletePaths = stCompletePaths;
		}

        #region IUndoableAction Members

        public override object Undo()
        {
            return this.SetValue(_stOldValues);
        }

        public override object Redo()
        {
            return this.SetValue(_stNewValues);
        }

        public override string Description
        {
            get
            {
                return String.Empty;
            }
        }

        #endregion
		
        /// <summary>
        /// Depth-first search: the parent node matches if its type node's complete path equals the
        /// requested one; otherwise children are searched in order and the first match wins.
        /// Returns null when nothing in the subtree matches.
        /// </summary>
        private IPropertyViewNode FindPropertyViewNode(IVisualElem6 elem6, string stCompletePath, IPropertyViewNode2 parentNode)
        {
            IPropertyViewNode propertyViewNode = null;
            ITypeNode typeNode = elem6.GetTypeNodeByObject(parentNode);
            if ((typeNode != null) && (stCompletePath.Equals(typeNode.CompletePath)))
            {
                propertyViewNode = parentNode;
            }
            else
            {
                int i = 0;
                int count = parentNode.ChildCount;
                bool bFound = false;
                while (!bFound && (i < count))
                {
                    propertyViewNode = this.FindPropertyViewNode(elem6, stCompletePath, parentNode.GetChild(i) as IPropertyViewNode2);
                    if(propertyViewNode == null)
                    {
                        ++i;
                    }
                    else
                    {
                        bFound = true;
                    }
                }
            }
            return propertyViewNode;
        }

        private IPropertyViewNode FindPropertyViewNode(IVisualElem6 elem6, string stCompletePath)
        {
            IPropertyViewNode node = null;
            IPropertyViewNode2 propertyRootNode = elem6.GetPropertyRootNode() as IPropertyViewNode2;
            if (propertyRootNode != null)
            {
                node = this.FindPropertyViewNode(elem6, stCompletePath, propertyRootNode);
            }
            return node;
        }

        private IVisualElem SetValue(string[] stValues)
        {
            // Called before the element is looked up; its return value is not used here.
            _editor.GetObjectToModify();
            IVisualElem elem = _editor.FindElementById(_nId);

            for (int i = 0; i < _stCompletePaths.Length; ++i)
            {
                IPropertyViewNode node = this.FindPropertyViewNode(elem as IVisualElem6, this._stCompletePaths[i]);
                // A path with no matching property-view node is skipped entirely, including the
                // direct member assignment below.
                if (node != null)
                {
                    IVisualElemMember visuMember = null;

                    IPropertyViewNode[] nodes = { node };
					
                    ArrayList valueList = new ArrayList();
                    valueList.Add(stValues[i]);
                    elem.PropertiesChanged(nodes, valueList);
					
                    IVisualElem8 elem8 = elem as IVisualElem8;
                    if(elem8 != null)
                    {
                        // For IVisualElem8 elements the member is fetched with the new value
                        // supplied and, if found, that value is assigned to it directly as well.
                        visuMember = elem8.GetVisualElemMember(this._stCompletePaths[i], true, stValues[i]);
                        if (visuMember != null)
                        {
                        	visuMember.Value = stValues[i];
                        }
                    }
                }
            }
            
            // Runs once after all paths have been applied, not once per path.
            elem.UpdateChanges();
            
            return elem;
        }
    }
}
