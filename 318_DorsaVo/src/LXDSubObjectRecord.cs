/*
 * Models a record element with an optional "SubObjectZeroName" localized child carrying a "TID"
 * attribute, and "SubObject" record children that have a SubIndex. Unlike the array form, it has
 * no Count attribute. CreateChild maps element names to these types. The properties re-scan the
 * child list on each access. GetRecordSubObject looks up a sub-object by SubIndex.
 * SortChildElements orders localized children ahead of sub-objects, and the sub-objects follow in
 * ascending SubIndex.
 */
namespace DorsaVo
{
    using System.Collections.Generic;
    using System;

    public class LXDSubObjectRecord : LXDElement
    {
        public const string LXD_SUBOBJECTZERONAME = "SubObjectZeroName";
        public const string LXD_SUBOBJECT = "SubObject";
        public const string LXD_SUBOBJECTRECORD = "SubObjectRecord";
        public const string LXD_TID = "TID";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Exact type equality is used, so subclasses of the allowed types are refused.
            if (typeOfChild == typeof(LXDLocalizedElement) || typeOfChild == typeof(LXDSingleRecordSubObject))
                return true;
            return false;
        }

        public LXDSubObjectRecord(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            _elementName = LXD_SUBOBJECTRECORD;
        }

        public string SubObjectZeroName
        {
            get
            {
                LXDLocalizedElement element = this.SubObjectZeroNameElement;
                // Returns null when no zero-name child exists.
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

        public ICollection<LXDSingleRecordSubObject> SubObjects
        {
            get
            {
                List<LXDSingleRecordSubObject> arrs = new List<LXDSingleRecordSubObject>(this._childList.Count);
                foreach (LXDElement element in this._childList)
                {
                    LXDSingleRecordSubObject recSO = element as LXDSingleRecordSubObject;
                    if (recSO != null)
                        arrs.Add(recSO);
                }
                return arrs;
            }
        }

        public string SubObjectZeroTID
        {
            get
            {
                if (this.SubObjectZeroNameElement == null)
                    return null;
                return this.SubObjectZeroNameElement.GetAttributeValue(LXD_TID);
            }
            set
            {
                // Setting TID without a zero-name element does nothing. No element is created.
                if (this.SubObjectZeroNameElement == null)
                    return;
                // The old TID is removed first, so the new value replaces it.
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
                    return new LXDSingleRecordSubObject(this);
                default:
                    return base.CreateChild(childElementName);
            }
        }

        /// <summary>
        /// Returns the first sub-object whose SubIndex matches, or null. Any duplicates after it
        /// are never returned.
        /// </summary>
        public LXDSingleRecordSubObject GetRecordSubObject(int subIndex)
        {
            foreach (LXDElement element in this._childList)
            {
                LXDSingleRecordSubObject singleRecordSubObject = element as LXDSingleRecordSubObject;
                if (singleRecordSubObject != null && singleRecordSubObject.SubIndex == subIndex)
                    return singleRecordSubObject;
            }
            return null;
        }

        internal class LXDSubObjectRecordChildElementComparer : IComparer<LXDElement>
        {
            /// <summary>
            /// The pairs are checked in order. Two sub-objects compare by SubIndex. A localized
            /// element before a sub-object gives -1, and the reverse gives 1. Any other pairing,
            /// such as two localized elements, compares equal. For example, SubIndex 4 against 2 is
            /// positive, so 2 sorts first.
            /// </summary>
            public int Compare(LXDElement x, LXDElement y)
            {
                LXDSingleRecordSubObject s1 = x as LXDSingleRecordSubObject;
                LXDLocalizedElement n1 = x as LXDLocalizedElement;
                LXDSingleRecordSubObject s2 = y as LXDSingleRecordSubObject;
                LXDLocalizedElement n2 = y as LXDLocalizedElement;
                if (null != s1 && null != s2)
                    return s1.SubIndex.CompareTo(s2.SubIndex);
                else if (null != n1 && null != s2)
                    return -1;
                else if (null != s1 && null != n2)
                    return 1;
                // This covers every pairing not matched above, including children of types the
                // checks do not test.
                return 0;
            }
        }

        public void SortChildElements()
        {
            LXDSubObjectRecordChildElementComparer objComparer = new LXDSubObjectRecordChildElementComparer();
            // The sort is unstable, so children that compare equal may change their relative
            // order.
            this._childList.Sort(objComparer);
        }
    }
}
