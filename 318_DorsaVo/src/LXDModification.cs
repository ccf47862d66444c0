/*
 * Models a Modification entry with a date-time and a short comment, both kept as attribute text.
 * Its DateTime text is the key LXDDescriptionInfo sorts on to list modifications newest first.
 */
using System;

namespace DorsaVo
{
    public class LXDModification : LXDElement
    {
        public const string LXD_MODIFICATION = "Modification";
        public const string LXD_DATETIME = "DateTime";
        public const string LXD_SHORTCOMMENT = "ShortComment";

        public LXDModification(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            _elementName = LXD_MODIFICATION;
        }
        public String DateTime
        {
            get { return _attributes[LXD_DATETIME]; }
            set { if (null == _attributes[LXD_DATETIME]) _attributes.Add(LXD_DATETIME, value); else _attributes[LXD_DATETIME] = value; }
        }
        /// <summary>
        /// Write-only. It stores the invariant sortable pattern, which keeps text order equal to
        /// time order for the sort in LXDDescriptionInfo; read the value back through the DateTime
        /// string property.
        /// </summary>
        public DateTime TypedDateTime
        {
            set 
            {
                if (null == _attributes[LXD_DATETIME])
                    _attributes.Add(LXD_DATETIME, value.ToString(new System.Globalization.DateTimeFormatInfo().SortableDateTimePattern));
                else
                    _attributes[LXD_DATETIME] = value.ToString(new System.Globalization.DateTimeFormatInfo().SortableDateTimePattern); 
            }
        }
        public String ShortComment
        {
            get { return _attributes[LXD_SHORTCOMMENT]; }
            set { if (null == _attributes[LXD_SHORTCOMMENT]) _attributes.Add(LXD_SHORTCOMMENT, value); else _attributes[LXD_SHORTCOMMENT] = value; }
        }
    }
}
