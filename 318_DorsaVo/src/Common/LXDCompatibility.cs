/*
 * Models a Compatibility element whose only permitted child type is a compatibility entry. Entries
 * are made either through AddEntry, which creates a typed child and then fills in its category and
 * name, or through CreateChild by element name, where "Entry" yields an entry parented to this
 * object and any other name goes to the base class. The Entries property reads them back by
 * filtering the inherited child list.
 */
using System.Collections.Generic;

namespace DorsaVo.Common
{
    /// <summary>
    /// Class representing the Compatibility of a Device
    /// </summary>
    public class LXDCompatibility : LXDElement
    {
        public const string LXD_COMPATIBILITY = "Compatibility";

        /// <summary>
        /// Returns true only for LXDCompatibilityEntry, so every other child type is reported as
        /// not allowed.
        /// </summary>
        protected override bool IsAllowedChildType(System.Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDCompatibilityEntry))
            {
                return true;
            }
            return false;
        }

        public LXDCompatibility(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            // The element name is the "Compatibility" tag, which is also the name the base class
            // holds for this node.
            _elementName = LXDCompatibility.LXD_COMPATIBILITY;
        }

        /// <summary>
        /// Add an entry of category type to the compatibility object
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public LXDCompatibilityEntry AddEntry(string category, string name)
        {
            // Category and name are set after creation, so the entry exists as a child before its
            // attributes are filled.
            LXDCompatibilityEntry compEntry = CreateChild<LXDCompatibilityEntry>();
            compEntry.Category = category;
            compEntry.Name = name;
            return compEntry;
        }

        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement newChild;
            switch (childElementName)
            {
                // The "Entry" tag maps to a compatibility entry whose parent is this object.
                case LXDCompatibilityEntry.LXD_ENTRY:
                    {
                        newChild = new LXDCompatibilityEntry(this);
                        break;
                    }

                default:
                    {
                        // Unrecognised names go to the base class, which decides what, if
                        // anything, to create.
                        newChild = base.CreateChild(childElementName);
                        break;
                    }
            }
            return newChild;
        }

        public ICollection<LXDCompatibilityEntry> Entries
        {
            get
            {
                // A new list is built on every read, with capacity set to the full child count as
                // an upper bound, so adding to or removing from it leaves the child list
                // unchanged.
                List<LXDCompatibilityEntry> UIElementList = new List<LXDCompatibilityEntry>(_childList.Count);
                foreach (LXDElement element in _childList)
                {
                    // Children of other types are skipped rather than making the cast throw.
                    LXDCompatibilityEntry prop = element as LXDCompatibilityEntry;
                    if (prop != null)
                    {
                        UIElementList.Add(prop);
                    }
                }
                return UIElementList;
            }
        }
    }
}
