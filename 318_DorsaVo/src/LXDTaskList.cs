/*
 * Holds task children. "Task" element names become new LXDTask objects owned by this list, and
 * other names go to the base CreateChild. IsAllowedChildType admits exactly LXDTask, and Tasks
 * filters the inherited _childList back to tasks.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
    public class LXDTaskList : LXDElement
    {
        public const string LXD_TASKLIST = "TaskList";
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Exact type comparison, so subclasses of LXDTask are refused.
            if (typeOfChild == typeof(LXDTask))
                return true;

            return false;
        }
        public LXDTaskList(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXDTaskList.LXD_TASKLIST;
        }
        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement lxdChild;
            switch (childElementName)
            {
                case "Task":
                    lxdChild = new LXDTask(this);
                    break;
                default:
                    lxdChild = base.CreateChild(childElementName);
                    break;
            }
            return lxdChild;
        }
        #region Properties
        public ICollection<LXDTask> Tasks
        {
            get
            {
                // Builds a fresh list in child order on each read. The capacity is the child
                // count, the most the filter can keep.
                List<LXDTask> returnList = new List<LXDTask>(this._childList.Count);
                foreach (LXDElement e in this._childList)
                {
                    LXDTask t = e as LXDTask;
                    if (t != null)
                        returnList.Add(t);
                }
                return returnList;
            }
        }
        #endregion
    }
}
