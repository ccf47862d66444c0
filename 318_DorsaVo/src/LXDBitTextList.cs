/*
 * Holds the bit-text entries of an element. It accepts only LXDBitText children and builds one
 * when the child name is BitText, while any other name goes to the base CreateChild. It can
 * reorder its children by their BitPos, and BitTexts gives a typed view of the current children.
 */
namespace DorsaVo
{
    public class LXDBitTextList : LXDElement
    {
        protected override bool IsAllowedChildType(System.Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDBitText))
                return true;

            return false;
        }

        public LXDBitTextList(LXDElement parentLXDElement)
        : base(parentLXDElement)
        {
            _elementName = LXD_BITTEXTLIST;
        }

        public const string LXD_BITTEXTLIST = "BitTextList";
        public const string LXD_BITTEXT = "BitText";
        public const string LXD_BITPOS = "BitPos";

        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement result;

            switch (childElementName)
            {
                case LXD_BITTEXT:
                    result = new LXDBitText(this);
                    break;

                default:
                    result = base.CreateChild(childElementName);
                    break;
            } // switch (childElementName)

            return result;
        } // CreateChild

        /// <summary>
        /// Orders children by ascending BitPos. If either side is not an LXDBitText, the pair is
        /// reported as equal rather than raising an error.
        /// </summary>
        internal class LXDBitTextListChildElementComparer : System.Collections.Generic.IComparer<LXDElement>
        {
            public int Compare(LXDElement x, LXDElement y)
            {
                LXDBitText lxdBitTextX = x as LXDBitText;
                LXDBitText lxdBitTextY = y as LXDBitText;
                if ((lxdBitTextX == null) || (lxdBitTextY == null))
                    return 0;


                return lxdBitTextX.BitPos.CompareTo(lxdBitTextY.BitPos);
            }
        }

        /// <summary>
        /// Sorts the shared child list in place, so BitTexts read afterwards follows BitPos; for
        /// example, BitPos 3, 0, 1 becomes 0, 1, 3.
        /// </summary>
        public void SortChildElements()
        {
            LXDBitTextListChildElementComparer compare = new LXDBitTextListChildElementComparer();
            this._childList.Sort(compare);
        }

        /// <summary>
        /// Builds a new list on each call from the children that are LXDBitText, in current child
        /// order. Adding to or removing from the returned list does not change the children of this
        /// element.
        /// </summary>
        public System.Collections.Generic.ICollection<LXDBitText> BitTexts
        {
            get
            {
                System.Collections.Generic.List<LXDBitText> resultList = new System.Collections.Generic.List<LXDBitText>(_childList.Count);
                foreach (LXDElement childElement in _childList)
                {
                    LXDBitText bitTextChildLXDElement = childElement as LXDBitText;
                    if (bitTextChildLXDElement != null)
                        resultList.Add(bitTextChildLXDElement);
                } // foreach (LXDElement childElement in _childList)

                return resultList;
            }
        }
    } // class LXDBitTextList
} // namespace DorsaVo
