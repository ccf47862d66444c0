/*
 * Holds a description-info element whose attributes (document version, creation, description file,
 * last modification, PDBID) live in the shared _attributes store, and whose only children are
 * Modification elements built by CreateChild. Typed setters turn Version and DateTime values into
 * text. SortChildElements orders the Modification children newest first by comparing that text.
 * IdenticalWith narrows equality to the PDBID alone when the enclosing document asks to ignore
 * descriptive data.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
    public class LXDDescriptionInfo : LXDElement
    {
        #region Fields
        public const string LXD_DESCRIPTIONINFO = "DescriptionInfo";
        public const string LXD_DESCRIPTIONINFORMATION = "DescriptionInformation";
        public const string LXD_DOCUMENTVERSION = "DocumentVersion";
        public const string LXD_CREATION = "Creation";
        public const string LXD_DESCRIPTIONFILE = "DescriptionFile";
        public const string LXD_LASTMODIFICATION = "LastModification";
        public const string LXD_PDBID = "PDBID";
        #endregion
        #region overrides
        /// <summary>
        /// Exact type match on LXDModification; every other child type is refused.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDModification)) 
                return true;
            return false;
        }
        #endregion
        #region constructors
        public LXDDescriptionInfo(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            // A new element is written as "DescriptionInformation", the name the document root
            // reads; a read element keeps the name it was read under, as Read sets it, so a
            // "DescriptionInfo" child is written back as such.
            _elementName = LXD_DESCRIPTIONINFORMATION;
        }
        /// <summary>
        /// Keeps the supplied name instead of the default, so a caller can build the element under
        /// either of the two name constants.
        /// </summary>
        public LXDDescriptionInfo(LXDElement parentLXDElement, string name) : base(parentLXDElement, name)
        {
        }
        #endregion
        #region internal
        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement child = null;
            switch (childElementName)
            {
                case "Modification":
                    child = new LXDModification(this);
                    break;
                default:
                    child = base.CreateChild(childElementName);
                    break;
            }
            return child;
        }
        /// <summary>
        /// With IgnoreDescriptiveDataInCompare set, two elements match when both lack a PDBID or
        /// both carry equal PDBIDs (case-sensitive), whatever their dates, file names or
        /// modifications. Any element that is not an LXDDescriptionInfo never matches. Without the
        /// flag, the base comparison decides.
        /// </summary>
        public override bool IdenticalWith(LXDElement otherLXDElement)
        {
            if (null == otherLXDElement)
                return false;
            if (EnclosingLXD.IgnoreDescriptiveDataInCompare)
            {
                //compare relevant data only
                LXDDescriptionInfo otherLXDDescriptionInfo = otherLXDElement as LXDDescriptionInfo;
                if (null == otherLXDDescriptionInfo)
                    return false;
                // Exactly one side missing a PDBID is a mismatch. After this check both are null
                // or both are set, so the next test only has to look at this side.
                if ((null != this.PDBID  && null == otherLXDDescriptionInfo.PDBID)||
                    (null == this.PDBID  && null != otherLXDDescriptionInfo.PDBID))
                {
                    return false;
                }
                if (null != this.PDBID)
                {
                    if (false == this.PDBID.Equals(otherLXDDescriptionInfo.PDBID))
                        return false;    
                }
                return true;
            }
            else
            {
                //compare ALL data (same as base)
                return base.IdenticalWith(otherLXDElement);
            }
        }
        #endregion
        #region public
        /// <summary>
        /// Sorts the child list in place with the comparer below, so Modifications afterwards lists
        /// entries newest first.
        /// </summary>
        public void SortChildElements()
        {
            LXDDescriptionInfoChildElementComparer childComparer = new LXDDescriptionInfoChildElementComparer();
            _childList.Sort(childComparer);
        }
        #endregion
        #region Properties
        public String DocumentVersion
        {
            get { return _attributes[LXD_DOCUMENTVERSION]; }
            set 
            {
                // Adds the key when the store yields null for it, otherwise overwrites the value;
                // the other attribute setters here repeat this pattern.
                if (null == _attributes[LXD_DOCUMENTVERSION])
                    _attributes.Add(LXD_DOCUMENTVERSION, value);
                else
                    _attributes[LXD_DOCUMENTVERSION] = value; 
            }
        }
        public System.Version TypedDocumentVersion
        {
            get 
            {
                if (null == _attributes[LXD_DOCUMENTVERSION])
                    return null;
                return (new System.Version(_attributes[LXD_DOCUMENTVERSION]));
            }
            set 
            { 
                if(null == _attributes[LXD_DOCUMENTVERSION]) 
                    _attributes.Add(LXD_DOCUMENTVERSION, new System.Version(value.Major, value.Minor, Math.Max(value.Build, 0), Math.Max(value.Revision, 0)).ToString(4));
                else
                    _attributes[LXD_DOCUMENTVERSION] = new System.Version(value.Major, value.Minor, Math.Max(value.Build, 0), Math.Max(value.Revision, 0)).ToString(4); 
            }
        }
        public String Creation
        {
            get { return _attributes[LXD_CREATION]; }
            set 
            { 
                if (null == _attributes[LXD_CREATION]) 
                    _attributes.Add(LXD_CREATION, value);
                else
                    _attributes[LXD_CREATION] = value; 
            }
        }
        /// <summary>
        /// Write-only. It formats with the invariant sortable pattern (year-month-day, 'T',
        /// hours:minutes:seconds, no fraction or zone), so the text sorts the same way as the time
        /// it stands for. Read the value back through Creation.
        /// </summary>
        public DateTime TypedCreation
        {
            set 
            {
                if (null == _attributes[LXD_CREATION])
                    _attributes.Add(LXD_CREATION, value.ToString(new System.Globalization.DateTimeFormatInfo().SortableDateTimePattern));
                else
                    _attributes[LXD_CREATION] = value.ToString(new System.Globalization.DateTimeFormatInfo().SortableDateTimePattern); 
            }
        }
        public String DescriptionFile
        {
            get { return _attributes[LXD_DESCRIPTIONFILE]; }
            set { if (null == _attributes[LXD_DESCRIPTIONFILE]) _attributes.Add(LXD_DESCRIPTIONFILE, value); else _attributes[LXD_DESCRIPTIONFILE] = value; }
        }
        public String LastModification
        {
            get { return _attributes[LXD_LASTMODIFICATION]; }
            set { if (null == _attributes[LXD_LASTMODIFICATION]) _attributes.Add(LXD_LASTMODIFICATION, value); else _attributes[LXD_LASTMODIFICATION] = value; }
        }
                /// <summary>
        /// Returns the globally unique description identification of the device described by the
        /// LXDDevice
        ///</summary>
        public String PDBID
        {
            get { return _attributes[LXD_PDBID]; }
            set { if (null == _attributes[LXD_PDBID]) _attributes.Add(LXD_PDBID, value); else _attributes[LXD_PDBID] = value; }
        }
        /// <summary>
        /// Returns all child <see cref="LXDModification"/> elements in this <see cref="LXDDescriptionInfo"/>.
        ///</summary>
        public ICollection<LXDModification> Modifications
        {
            get
            {
                // Builds a new list on each call, in child order, so changing it does not add or
                // remove children. The full child count is only an upper bound for the capacity.
                List<LXDModification> childs = new List<LXDModification>(_childList.Count);
                foreach (LXDElement lxdChild in _childList)
                {
                    LXDModification lxdModification = lxdChild as LXDModification;
                    if (null != lxdModification)
                    {
                        childs.Add(lxdModification);
                    }
                }
                return childs;
            }
        }
        #endregion
        #region subclases
        /// <summary>
        /// Orders Modification elements by their DateTime text in reverse, which puts the newest
        /// first when the text uses the sortable pattern that LXDModification.TypedDateTime writes.
        /// Any pair involving another element type counts as equal.
        /// </summary>
        internal class LXDDescriptionInfoChildElementComparer : IComparer<LXDElement>
        {
            public int Compare(LXDElement x, LXDElement y)
            {
                LXDModification dateX = x as LXDModification;
                LXDModification dateY = y as LXDModification;
                if (null == dateX || null == dateY)
                    return 0;
                // Negating the comparison reverses the order. It compares strings, not parsed
                // times, so values written in other formats sort by their text.
                return -(dateX.DateTime.CompareTo(dateY.DateTime));
            }
        }
        #endregion
    }
}
