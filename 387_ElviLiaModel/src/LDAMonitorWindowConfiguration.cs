/*
 * Models a container element whose children are code monitors and object monitors. When XML is
 * read, CreateChild turns those two tag names into the typed classes, and the generic
 * CreateChild<T> of the base accepts only these two types. Any other tag is kept as a plain
 * element. The two collection properties filter the child list by runtime type into new lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLia.Model
{
    public class LDAMonitorWindowConfiguration : LDAElement
    {
        public const string MonitorWindowConfigurationElementName = "MonitorWindowConfiguration";

        public LDAMonitorWindowConfiguration(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            ElementName = MonitorWindowConfigurationElementName;
        }

        public LDAMonitorWindowConfiguration(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LDACodeMonitor) ||
                typeOfChild == typeof(LDAObjectMonitor))
            {
                return true;
            }
            return false;
        }

        internal override LDAElement CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case LDACodeMonitor.CodeMonitorElementName:
                    return new LDACodeMonitor(this);

                case LDAObjectMonitor.ObjectMonitorElementName:
                    return new LDAObjectMonitor(this);

                default:
                    // Unknown tags stay in the child list as plain elements and are left out of
                    // both collections.
                    return base.CreateChild(childElementName);
            }
        }

        public ICollection<LDACodeMonitor> CodeMonitors
        {
            get { return ChildList.OfType<LDACodeMonitor>().ToList(); }
        }

        public ICollection<LDAObjectMonitor> ObjectMonitors
        {
            get { return ChildList.OfType<LDAObjectMonitor>().ToList(); }
        }
    }
}
