/*
 * Represents one task element. Name, type and diagram text are stored as strings, and interval and
 * priority as numbers formatted with LXD.NUMERICFORMATPROVIDER, all in the inherited _attributes
 * store. Its one kind of child is a watchdog, built by CreateChild from the element name
 * "WatchDog", admitted by IsAllowedChildType and fetched again by the WatchDog property.
 */
using System;

namespace DorsaVo
{
    public class LXDTask : LXDElement
    {
        public const string LXD_TASK = "Task";
        public const string LXD_NAME = "Name";
        public const string LXD_TASKTYPE = "TaskType";
        public const string LXD_TASKINTERVAL = "TaskInterval";
        public const string LXD_TASKPRIORITY = "TaskPriority";
        public const string LXD_FBDIAGRAM = "FBDiagram";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Only an exact LXDWatchDog type is accepted as a child.
            if (typeOfChild == typeof(LXDWatchDog))
                return true;

            return false;
        }

        public LXDTask(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXDTask.LXD_TASK;
        }
        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement lxdChild;
            switch (childElementName)
            {
                case "WatchDog":
                    lxdChild = new LXDWatchDog(this);
                    break;
                default:
                    // Unknown element names fall through to the base factory.
                    lxdChild = base.CreateChild(childElementName);
                    break;
            }
            return lxdChild;
        }

        #region Properties

        public string Name
        {
            get
            {
                return this._attributes[LXDTask.LXD_NAME];
            }
            set
            {
                // An absent key (null lookup) is added and an existing one overwritten; TaskType
                // and FBDiagram use the same step.
                if (this._attributes[LXDTask.LXD_NAME] == null)
                {
                    this._attributes.Add(LXDTask.LXD_NAME, value);
                }
                else
                {
                    this._attributes[LXDTask.LXD_NAME] = value;
                }
            }
        }

        public string TaskType
        {
            get
            {
                return this._attributes[LXDTask.LXD_TASKTYPE];
            }
            set
            {
                if (this._attributes[LXDTask.LXD_TASKTYPE] == null)
                {
                    this._attributes.Add(LXDTask.LXD_TASKTYPE, value);
                }
                else
                {
                    this._attributes[LXDTask.LXD_TASKTYPE] = value;
                }
            }
        }

        public long TaskInterval
        {
            get
            {
                // An absent interval reads as 0. Stored text is parsed as Int64, so values beyond
                // the int range, such as "5000000000", still fit.
                if (this._attributes[LXDTask.LXD_TASKINTERVAL] != null)
                {
                    return Int64.Parse(this._attributes[LXDTask.LXD_TASKINTERVAL], LXD.NUMERICFORMATPROVIDER);
                }
                return 0;
            }
            set
            {
                if (this._attributes[LXDTask.LXD_TASKINTERVAL] == null)
                {
                    // Convert.ToString with the same provider keeps the written form parseable by
                    // the getter, so 1000 is stored as "1000".
                    this._attributes.Add(LXDTask.LXD_TASKINTERVAL, Convert.ToString(value, LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    this._attributes[LXDTask.LXD_TASKINTERVAL] = Convert.ToString(value, LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        public uint TaskPriority
        {
            get
            {
                // Parsed as UInt32, so a stored negative number such as "-1" makes UInt32.Parse
                // throw OverflowException, while an absent attribute gives 0.
                if (this._attributes[LXDTask.LXD_TASKPRIORITY] != null)
                {
                    return UInt32.Parse(this._attributes[LXDTask.LXD_TASKPRIORITY], LXD.NUMERICFORMATPROVIDER);
                }
                return 0;
            }
            set
            {
                if (this._attributes[LXDTask.LXD_TASKPRIORITY] == null)
                {
                    this._attributes.Add(LXDTask.LXD_TASKPRIORITY, Convert.ToString(value, LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    this._attributes[LXDTask.LXD_TASKPRIORITY] = Convert.ToString(value, LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        public string FBDiagram
        {
            get
            {
                return this._attributes[LXDTask.LXD_FBDIAGRAM];
            }
            set
            {
                if (this._attributes[LXDTask.LXD_FBDIAGRAM] == null)
                {
                    this._attributes.Add(LXDTask.LXD_FBDIAGRAM, value);
                }
                else
                {
                    this._attributes[LXDTask.LXD_FBDIAGRAM] = value;
                }
            }
        }

        public LXDWatchDog WatchDog
        {
            get
            {
                // Takes the first child GetFirstChildWith returns for "WatchDog" and casts it with
                // as. The result is null when nothing of type LXDWatchDog comes back.
                return GetFirstChildWith("WatchDog") as LXDWatchDog;
            }
        }

        #endregion
    }
}
