/*
 * Keeps target groups and target-group mappings together in one mixed inherited child list.
 * Parsing builds children by element name through CreateChild. Code adds them through two merge
 * methods. AddTargetGroup replaces any group with the same Id. AddLanrovelTargetGroupMapping
 * copies TargetGroup into every mapping that has an equal LanrovelTargetGroup, and only appends
 * when none matches. The two collection properties filter the mixed list by type and return new
 * lists, so adding to or removing from those lists does not change this element.
 */
namespace DorsaVo.ErrorManagement
{
    using DorsaVo;
    using System.Collections.Generic;
    using System;

    public class LXDLogbookTargetGroups : LXDElement
    {
        public const string LXD_LOGBOOKTARGETGROUPS = "LogbookTargetGroups";

        public LXDLogbookTargetGroups(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            _elementName = LXD_LOGBOOKTARGETGROUPS;
        }

        /// <summary>
        /// The check compares types for equality, so subclasses of these two types do not pass it.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            return typeOfChild == typeof(LXDTargetGroup) || typeOfChild == typeof(LXDLanrovelTargetGroupMapping);
        }

        public void AddTargetGroup(LXDTargetGroup targetGroup)
        {
            // Matches are gathered first and removed after the loop, because removing from
            // _childList while enumerating it would invalidate the enumerator.
            var foundExisting = new List<LXDTargetGroup>();
            foreach (LXDElement child in _childList)
            {
                if (child is LXDTargetGroup && ((LXDTargetGroup)child).Id == targetGroup.Id)
                    foundExisting.Add((LXDTargetGroup)child);
            }
            foreach (LXDTargetGroup existing in foundExisting)
                _childList.Remove(existing);
            // The new group always goes to the end. Replacing Id 3 in [group 3, mapping, group 5]
            // gives [mapping, group 5, new group 3].
            _childList.Add(targetGroup);
        }

        public void AddLanrovelTargetGroupMapping(LXDLanrovelTargetGroupMapping lanrovelTargetGroupMapping)
        {
            bool foundExisting = false;
            foreach (LXDElement child in _childList)
            {
                // Every matching mapping is updated, not just the first. On a match the passed
                // object itself is never added. For example, with an existing mapping 5→2, adding
                // 5→7 changes the existing one to 5→7.
                if (child is LXDLanrovelTargetGroupMapping && ((LXDLanrovelTargetGroupMapping)child).LanrovelTargetGroup == lanrovelTargetGroupMapping.LanrovelTargetGroup)
                {
                    ((LXDLanrovelTargetGroupMapping)child).TargetGroup = lanrovelTargetGroupMapping.TargetGroup;
                    foundExisting = true;
                }
            }
            if (!foundExisting)
                _childList.Add(lanrovelTargetGroupMapping);
        }

        internal override LXDElement CreateChild(string childElementName)
        {
            // Any name not handled here falls through to the base class.
            switch (childElementName)
            {
                case "TargetGroup":
                    return new LXDTargetGroup(this);
                case "LanrovelTargetGroupMapping":
                    return new LXDLanrovelTargetGroupMapping(this);
                default:
                    return base.CreateChild(childElementName);
            }
        }

        public System.Collections.Generic.ICollection<LXDTargetGroup> TargetGroups
        {
            get
            {
                // The whole child count is used as an upper bound on capacity.
                List<LXDTargetGroup> tgs = new List<LXDTargetGroup>(this._childList.Count);
                foreach (LXDElement element in this._childList)
                {
                    LXDTargetGroup tg = element as LXDTargetGroup;
                    if (tg != null)
                        tgs.Add(tg);
                }
                return tgs;
            }
        }

        public System.Collections.Generic.ICollection<LXDLanrovelTargetGroupMapping> LanrovelTargetGroupMappings
        {
            get
            {
                List<LXDLanrovelTargetGroupMapping> tgs = new List<LXDLanrovelTargetGroupMapping>(this._childList.Count);
                foreach (LXDElement element in this._childList)
                {
                    LXDLanrovelTargetGroupMapping tg = element as LXDLanrovelTargetGroupMapping;
                    if (tg != null)
                        tgs.Add(tg);
                }
                return tgs;
            }
        }
    }
}
