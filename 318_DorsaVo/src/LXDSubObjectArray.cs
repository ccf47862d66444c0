/*
 * Models an array element with a "Count" attribute, an optional "SubObjectZeroName" localized
 * child carrying a "TID" attribute, and "SubObject" children that have a SubIndex. CreateChild
 * maps child element names to these types when they are built. The properties re-scan the child
 * list on each access rather than caching. GetArraySubObject finds a sub-object by SubIndex.
 * SortChildElements reorders the list so the other children come first and sub-objects follow in
 * ascending SubIndex.
 */
namespace DorsaVo
{
    using System.Collections.Generic;
    using System;

    public class LXDSubObjectArray : LXDElement
    {
        public const string LXD_COUNT = "Count";
        public const string LXD_SUBOBJECTZERONAME = "SubObjectZeroName";
        public const string LXD_SUBOBJECT = "SubObject";
        public const string LXD_SUBOBJECTARRAY = "SubObjectArray";
        public const string LXD_TID = "TID";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Only these two exact types are accepted. Subclasses fail the equality test.
            if (typeOfChild == typeof(LXDLocalizedElement) || typeOfChild == typeof(LXDSingleArraySubObject))
                return true;
            return false;
        }

        public LXDSubObjectArray(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            _elementName = LXD_SUBOBJECTARRAY;
        }

        public int Count
        {
            get
            {
                // Count has no default. If the attribute is absent, int.Parse receives null and
                // throws. Non-numeric text throws as well.
                return int.Parse(this._attributes[LXD_COUNT], LXD.NUMERICFORMATPROVIDER);
            }
            set
            {
                if (this._attributes[LXD_COUNT] == null)
                    this._attributes.Add(LXD_COUNT, value.ToString(LXD.NUMERICFORMATPROVIDER));
                else
                    this._attributes[LXD_COUNT] = value.ToString(LXD.NUMERICFORMATPROVIDER);
            }
        }

        public string SubObjectZeroName
        {
            get
            {
                // Returns null, not an empty string, when there is no zero-name child.
                LXDLocalizedElement element = this.SubObjectZeroNameElement;
                if (element == null)
                    return null;
                return element.CDATA;
            }
        }

        public LXDLocalizedElement SubObjectZeroNameElement
        {
            get
            {
                // Gives null either when no child has this name or when the first such child is
                // not an LXDLocalizedElement.
                return GetFirstChildWith(LXD_SUBOBJECTZERONAME) as LXDLocalizedElement;
            }
        }

        public ICollection<LXDSingleArraySubObject> SubObjects
        {
            get
            {
                List<LXDSingleArraySubObject> arrs = new List<LXDSingleArraySubObject>(this._childList.Count);
                foreach (LXDElement element in this._childList)
                {
                    LXDSingleArraySubObject arrSO = element as LXDSingleArraySubObject;
                    if (arrSO != null)
                        arrs.Add(arrSO);
                }
                return arrs;
            }
        }

        public string SubObjectZeroTID
        {
            get
            {
                // Each access of SubObjectZeroNameElement repeats the child search.
                if (this.SubObjectZeroNameElement == null)
                    return null;
                return this.SubObjectZeroNameElement.GetAttributeValue(LXD_TID);
            }
            set
            {
                // The setter never creates the zero-name element. Without one, the assignment is
                // dropped silently.
                if (this.SubObjectZeroNameElement == null)
                    return;
                // The old TID is removed before AddAttribute, so the new value replaces it.
                if (this.SubObjectZeroNameElement.HasAttribute(LXD_TID))
                    this.SubObjectZeroNameElement.RemoveAttribute(LXD_TID);
                this.SubObjectZeroNameElement.AddAttribute(LXD_TID, value);
            }
        }

        internal override LXDElement CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case LXD_SUBOBJECTZERONAME:
                    return new LXDLocalizedElement(this);
                case LXD_SUBOBJECT:
                    return new LXDSingleArraySubObject(this);
                default:
                    return base.CreateChild(childElementName);
            }
        }

        /// <summary>
        /// This is a linear scan that returns the first sub-object with the matching SubIndex. With
        /// duplicate indexes, the later ones are unreachable here. It returns null when nothing
        /// matches.
        /// </summary>
        public LXDSingleArraySubObject GetArraySubObject(int subIndex)
        {
            foreach (LXDElement element in this._childList)
            {
                LXDSingleArraySubObject singleArraySubObject = element as LXDSingleArraySubObject;
                if (singleArraySubObject != null && singleArraySubObject.SubIndex == subIndex)
                    return singleArraySubObject;
            }
            return null;
        }

        /// <summary>
        /// Non-SubObject children, such as the zero-name element, sort before all sub-objects and
        /// compare equal to each other.
        /// </summary>
        internal class LXDSubObjectArrayChildElementComparer : IComparer<LXDElement>
        {
            public int Compare(LXDElement x, LXDElement y)
            {
                LXDSingleArraySubObject s1 = x as LXDSingleArraySubObject;
                LXDSingleArraySubObject s2 = y as LXDSingleArraySubObject;
                if (null == s1 && null == s2)
                    return 0;
                if (null == s1)
                    return -1;
                if (null == s2)
                    return 1;
                // For SubIndex 3 against 1 this is positive, so index 1 sorts first.
                return s1.SubIndex.CompareTo(s2.SubIndex);
            }
        }

        public void SortChildElements()
        {
            LXDSubObjectArrayChildElementComparer objComparer = new LXDSubObjectArrayChildElementComparer();
            // List.Sort is not stable. Children that compare equal, such as non-sub-objects, may
            // come out in a different relative order.
            this._childList.Sort(objComparer);
        }
    }
}
