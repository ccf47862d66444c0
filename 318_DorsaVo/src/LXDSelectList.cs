/*
 * Holds the selectable entries of a code value. Only LXDSelectText children are accepted, the
 * SelectText name creates one, and the children can be sorted by their Value: numerically when
 * both values are integers, and as text otherwise.
 */
namespace DorsaVo
{
    public class LXDSelectList : LXDElement
    {
        public const string LXD_SELECTLIST   = "SelectList";
        public const string LXD_SELECTTEXT   = "SelectText";
        public const string LXD_VALUE        = "Value";


        protected override bool IsAllowedChildType(System.Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDSelectText))
                return true;

            return false;
        }

        public LXDSelectList(LXDElement parentLXDElement)
        : base(parentLXDElement)
        {
            _elementName = LXD_SELECTLIST;
        }

        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement result;

            switch (childElementName)
            {
                case LXD_SELECTTEXT:
                    result = new LXDSelectText(this);
                    break;

                default:
                    result = base.CreateChild(childElementName);
                    break;
            } // switch (childElementName)

            return result;
        } // CreateChild

        /// <summary>
        /// Pairs where either side is not an LXDSelectText compare equal. When both Values parse as
        /// int the numbers decide, so 2 comes before 10; otherwise the culture-sensitive string
        /// CompareTo decides, as for A against 10.
        /// </summary>
        internal class LXDSelectListChildElementComparer : System.Collections.Generic.IComparer<LXDElement>
        {
            public int Compare(LXDElement x, LXDElement y)
            {
                LXDSelectText lxdSelectTextX = x as LXDSelectText;
                LXDSelectText lxdSelectTextY = y as LXDSelectText;
                if ((lxdSelectTextX == null) || (lxdSelectTextY == null))
                    return 0;

                int numericX, numericY;
                if ((int.TryParse(lxdSelectTextX.Value, out numericX)) && (int.TryParse(lxdSelectTextY.Value, out numericY)))
                    return numericX.CompareTo(numericY);

                return lxdSelectTextX.Value.CompareTo(lxdSelectTextY.Value);
            }
        }

        /// <summary>
        /// Reorders the shared child list in place. List.Sort is not stable, so entries whose
        /// Values compare equal may change places.
        /// </summary>
        public void SortChildElements()
        {
            LXDSelectListChildElementComparer compare = new LXDSelectListChildElementComparer();
            this._childList.Sort(compare);
        }

        /// <summary>
        /// Returns a fresh list of the LXDSelectText children in current order. Call
        /// SortChildElements first to get them ordered by Value.
        /// </summary>
        public System.Collections.Generic.ICollection<LXDSelectText> SelectTexts
        {
            get
            {
                System.Collections.Generic.List<LXDSelectText> resultList = new System.Collections.Generic.List<LXDSelectText>(_childList.Count);
                foreach (LXDElement childElement in _childList)
                {
                    LXDSelectText selectTextChildLXDElement = childElement as LXDSelectText;
                    if (selectTextChildLXDElement != null)
                        resultList.Add(selectTextChildLXDElement);
                } // foreach (LXDElement childElement in _childList)

                return resultList;
            }
        }
    } // class LXDSelectList
} // namespace DorsaVo
