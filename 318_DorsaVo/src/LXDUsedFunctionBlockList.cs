/*
 * Holds used function-block children and can reorder them. CreateChild builds an
 * LXDUsedFunctionBlock for the element name "UsedFunctionBlock", and IsAllowedChildType admits
 * exactly that type. SortUsedFunctionBlocks sorts the inherited _childList in place by instance
 * name, which changes the order that UsedFunctionBlocks and every other child walk return
 * afterwards.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
    public class LXDUsedFunctionBlockList : LXDElement
    {
        public const string LXD_USEDFUNCTIONBLOCKLIST = "UsedFunctionBlockList";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDUsedFunctionBlock))
                return true;

            return false;
        }

        public LXDUsedFunctionBlockList(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXDUsedFunctionBlockList.LXD_USEDFUNCTIONBLOCKLIST;
        }

        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement lxdChild;

            switch (childElementName)
            {
                case "UsedFunctionBlock":
                    lxdChild = new LXDUsedFunctionBlock(this);
                    break;
                default:
                    lxdChild = base.CreateChild(childElementName);
                    break;
            }

            return lxdChild;
        }

        #region Properties

        /// <summary>
        /// Sorts _childList itself, not a copy. List&lt;T&gt;.Sort does not keep the original
        /// relative order of blocks whose names compare equal.
        /// </summary>
        public void SortUsedFunctionBlocks()
        {
            LXDUsedFunctionBlockComparer comparer = new LXDUsedFunctionBlockComparer();
            this._childList.Sort(comparer);
        }

        public ICollection<LXDUsedFunctionBlock> UsedFunctionBlocks
        {
            get
            {
                // Builds a new list in the current child order, so it reflects the last sort.
                List<LXDUsedFunctionBlock> returnList = new List<LXDUsedFunctionBlock>(this._childList.Count);
                foreach (LXDElement e in this._childList)
                {
                    LXDUsedFunctionBlock p = e as LXDUsedFunctionBlock;
                    if (p != null)
                    {
                        returnList.Add(p);
                    }
                }
                return returnList;
            }
        }

        #endregion

        #region Private Methods & Classes

        /// <summary>
        /// Orders blocks by InstanceName through string.CompareTo, which compares using the current
        /// culture, so "Add1" sorts before "Mul1".
        /// </summary>
        internal class LXDUsedFunctionBlockComparer : IComparer<LXDElement>
        {
            public int Compare(LXDElement x, LXDElement y)
            {
                LXDUsedFunctionBlock ufb1 = x as LXDUsedFunctionBlock;
                LXDUsedFunctionBlock ufb2 = y as LXDUsedFunctionBlock;

                // Any pair that involves a child of another type compares as equal, so such
                // children get no defined position in the sort.
                if ((ufb1 == null) || (ufb2 == null))
                {
                    return 0;
                }

                return ufb1.InstanceName.CompareTo(ufb2.InstanceName);
            }
        }

        #endregion
    }
}
