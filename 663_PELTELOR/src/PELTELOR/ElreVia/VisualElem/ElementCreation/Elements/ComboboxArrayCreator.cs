/*
 * Builds a "VisuFbComboboxArray" visual element. Variable, invisibility, tooltip and position are
 * delegated to a boolean helper bound to the path m_pVariable..pVarNumber, and that helper writes
 * its members first. The remaining settings live here, each paired with a flag that its setter
 * raises only for a usable value. SetVisualElementMembers then writes only the flagged settings:
 * the data array through the element's property tree, the column widths as a count plus one width
 * per column, and scrollbar size, maximum index, row height and visible rows as single members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
    /// <summary>
    /// Creator for VisuFbComboboxArray
    /// </summary>
    internal sealed class ComboboxArrayCreator : AbstractVisualElemCreator, IComboboxArrayCreator
    {
        #region Members

        private readonly BooleanElementCreatorHelper _booleanElementCreatorHelper =
            new BooleanElementCreatorHelper("m_pVariable..pVarNumber");

        private string _stVarDataArray;
        private string _stVarMaxArrayIndex;
        private int[] _nColumnWidthArray;
        private int _nRowHeight;
        private int _nNumRowsVisible;
        private int _nScrollbarSize;

        /// <summary>
        /// Each flag starts false and is never cleared once a setter raises it. The setters ignore
        /// null, empty or non-positive values rather than resetting anything.
        /// </summary>
        private bool _bDataArraySet;
        private bool _bAllColumnWidthSet;
        private bool _bColumnWidthSet;
        private bool _bMaxArrayIndexSet;
        private bool _bRowHeightSet;
        private bool _bNumRowsVisibleSet;
        private bool _bScrollbarSizeSet;

        #endregion

        #region AbstractVisualElemCreator

        protected override string TypeName
        {
            get { return "VisuFbComboboxArray"; }
        }

        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
        {
            _booleanElementCreatorHelper.SetVisualElementMembers(genericVisualElem);

            if (_bDataArraySet)
            {
                // The data array is not written as a plain member. The loop walks the top-level
                // property nodes, and for each node whose id is "DataArray" it reports a change
                // with that one node and a one-item list holding the new expression. The element
                // then applies the value through its property-change handling.
                IPropertyViewNode2 topNode = (IPropertyViewNode2)genericVisualElem.GetPropertyRootNode();
                for (int iIndex = 0; iIndex < topNode.ChildCount; iIndex++)
                {
                    // Children that are not IPropertyViewNode3 are skipped. If no child has the
                    // id, the data array is never applied.
                    IPropertyViewNode3 node = topNode.GetChild(iIndex) as IPropertyViewNode3;
                    if ((null != node) && (node.GetId().Equals("DataArray")))
                    {
                        object[] changedObjs = new object[1];
                        changedObjs[0] = node;
                        ArrayList newValues = new ArrayList();
                        newValues.Add(_stVarDataArray);
                        genericVisualElem.PropertiesChanged(changedObjs, newValues);
                    }
                }
            }

            // Both flags are only ever raised together by SetAllColumnWidth, which also requires a
            // non-empty array, so Length here is at least one. Example: widths {80, 120} write
            // Columns.iColumnCount = 2 and then one width per column.
            if (_bColumnWidthSet && _bAllColumnWidthSet)
            {
                SetVisualElementMember(genericVisualElem, "Columns.iColumnCount", _nColumnWidthArray.Length);
                for (int iCol = 0; iCol < _nColumnWidthArray.Length; iCol++)
                {
                    // For column 1 this yields the path "Columns.Column.[1].Width".
                    string stFormat = string.Format("{0}.[{1}].{2}", "Columns.Column", iCol, "Width");
                    SetVisualElementMember(genericVisualElem, stFormat, _nColumnWidthArray[iCol]);
                }
            }

            if (_bScrollbarSizeSet)
            {
                SetVisualElementMember(genericVisualElem, "ScrollbarSize", _nScrollbarSize);
            }

            if (_bMaxArrayIndexSet)
            {
                // The maximum index is an expression string and is written to a member path with
                // the same pVarNumber suffix as the main variable.
                SetVisualElementMember(genericVisualElem, "m_pMaxArrayIndex..pVarNumber", _stVarMaxArrayIndex);
            }

            if (_bRowHeightSet)
            {
                SetVisualElementMember(genericVisualElem, "RowHeight", _nRowHeight);
            }

            if (_bNumRowsVisibleSet)
            {
                SetVisualElementMember(genericVisualElem, "m_iVisibleRows", _nNumRowsVisible);
            }
        }

        /// <summary>
        /// Only the boolean helper is returned; the other settings are fields of this class.
        /// </summary>
        protected override IEnumerable<Object> GetUnderlyingCreators()
        {
            return new Object[] {_booleanElementCreatorHelper};
        }

        #endregion

        #region IComboboxArrayCreator

        public string DataArray
        {
            get { return _stVarDataArray;}
            set 
            {
                // Null or empty input is ignored, leaving any earlier value and its flag in place.
                if (!string.IsNullOrEmpty(value))
                {
                    _stVarDataArray = value; 
                    _bDataArraySet = true;
                }
            }
        }

        public string MaxArrayIndex
        {
            get { return _stVarMaxArrayIndex; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _stVarMaxArrayIndex = value;
                    _bMaxArrayIndexSet = true;
                }
            }
        }

        public int RowHeight
        {
            get { return _nRowHeight;}
            set 
            {
                // Zero or negative heights are ignored rather than stored. The same rule applies
                // to visible rows and scrollbar size.
                if (value > 0)
                {
                    _nRowHeight = value;
                    _bRowHeightSet = true;
                }
            }
        }

        public int NumRowsVisible
        {
            get { return _nNumRowsVisible;}
            set 
            {
                if (value > 0)
                {
                    _nNumRowsVisible = value; 
                    _bNumRowsVisibleSet = true;
                }
            }
        }

        public int ScrollbarSize
        {
            get {return _nScrollbarSize;}
            set 
            {
                if (value > 0)
                {
                    _nScrollbarSize = value;
                    _bScrollbarSizeSet = true;
                }
            }
        }

        public void SetAllColumnWidth(int[] nColumnWidthArray)
        {
            // The array reference is stored, not copied, so changing the array afterwards changes
            // what is written. A null or empty array is ignored.
            if (null != nColumnWidthArray && nColumnWidthArray.Length > 0)
            {
                _nColumnWidthArray = nColumnWidthArray;
                _bAllColumnWidthSet = true;
                _bColumnWidthSet = true;
            }
        }

        #endregion

        #region IBooleanElementCreator

        public string Variable
        {
            // These four properties go straight to the boolean helper; this class keeps no copy of
            // them.
            set { _booleanElementCreatorHelper.Variable = value; }
            get { return _booleanElementCreatorHelper.Variable; }
        }

        public string Invisible
        {
            set { _booleanElementCreatorHelper.Invisible = value; }
            get { return _booleanElementCreatorHelper.Invisible; }
        }

        public string Tooltip
        {
            set { _booleanElementCreatorHelper.Tooltip = value; }
            get { return _booleanElementCreatorHelper.Tooltip; }
        }

        public Rectangle Position
        {
            set { _booleanElementCreatorHelper.Position = value; }
            get { return _booleanElementCreatorHelper.Position; }
        }

        #endregion        
    }
}
