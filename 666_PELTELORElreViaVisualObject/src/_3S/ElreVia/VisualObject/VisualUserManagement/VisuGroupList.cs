/*
 * Keeps the ordered list of visualization groups that is serialized under "Groups", and offers
 * factory methods, lookups, insertion, removal and reordering over it. The Create overloads only
 * build VisuGroup objects, and a group joins the list only through AddGroupToObject.
 * AddGroupToObject checks the name against the user management's group list and gives the group an
 * id if it has none. Lookups by id or name scan the list in order and return the first match or
 * null. GetAll and enumeration work on a copied array.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.VisualUserManagement
{
    /// <summary>
    /// A list of all defined groups in a visualization
    /// </summary>
    [TypeGuid("{52CD9B36-C895-43A1-810E-C0AFB1947CEB}")]
    [StorageVersion("3.5.2.0")]
    public class VisuGroupList :
        GenericObject2,
        IVisuGroupList2,
        IVisuGroupList,
        IEnumerable
    {
        public IVisuGroup Create(string stName)
        {
            return new VisuGroup(stName);
        }

        public IVisuGroup Create(string stName, bool bAutoLogOff, int iLogOffTime, TimeUnit eTimeUnit, bool bRightChangeUser, string stDescription)
        {
            // Passes an empty string as the final constructor argument, the slot that the copy
            // overload fills from MappedGroupName.
            return new VisuGroup(stName, bAutoLogOff, iLogOffTime, eTimeUnit, bRightChangeUser, stDescription, "");
        }

        public IVisuGroup2 Create(IVisuGroup2 group)
        {
            // Copies the listed properties into a new VisuGroup, but not the Id, and does not add
            // the copy to any list.
            return new VisuGroup(group.Name, group.AutoLogOff, group.LogOffTimeValue, group.LogOffTimeUnit, group.RightToChangeUser, group.Description, group.MappedGroupName);
        }


        public IVisuGroup this[int id]
        {
            get
            {
                // Linear scan in list order; the first group whose Id equals id wins, and null
                // means no match.
                foreach (IVisuGroup e in _grouplist)
                {
                    if (e.Id.Equals(id))
                    {
                        return e;
                    }
                }
                return null;
            }
        }

        public IVisuGroup this[string stName]
        {
            get
            {
                foreach (IVisuGroup e in _grouplist)
                {
                    // Exact, case-sensitive string comparison; "Admin" does not match "admin".
                    if (e.Name.Equals(stName))
                    {
                        return e;
                    }
                }
                return null;
            }
        }




        public void AddGroupToObject(IVisuGroup group, int Index, IVisuUserManagement userMgmt)
        {

            // Duplicates are checked against the groups returned by userMgmt, not against this
            // list; on a match the user is informed and nothing is added.
            if (userMgmt.GetGroups()[group.Name] != null)
            {
                APEnvironment.MessageService.Information(Strings.NameAlreadyExists, "VisualObject_NameAlreadyExists_Info");
                return;
            }
            // first make sure the group has a valid group ID
            if (group.Id == -1)
            {
                // An Id of -1 marks an unassigned group, which gets a fresh id from userMgmt
                // before it is stored.
                group.Id = userMgmt.GetNewGroupId();
            }

            // An Index of -1 appends; any other value goes to ArrayList.Insert, which throws if it
            // is below 0 or above Count.
            if (Index == -1)
            {
                this._grouplist.Add(group);
            }
            else
            {
                this._grouplist.Insert(Index, group);
            }
        }

        public void RemoveGroupByIndex(int index)
        {
            if ((VisuGroup)_grouplist[index] == null)
            {
                throw new ArgumentNullException("GroupIndexNotInList");
            }
            // Later groups shift down by one position.
            this._grouplist.RemoveAt(index);
        }


        public void RemoveGroupById(int id)
        {

            // Reuses the id indexer; the "as" cast also yields null for a group that is not a
            // VisuGroup.
            VisuGroup group = this[id] as VisuGroup;

            if (group == null)
            {
                throw new ArgumentNullException("GroupIdNotInList");
            }

            this._grouplist.Remove(group);
        }


        public void MoveGroup(int iOldIndex, int iNewIndex)
        {
            // The new index refers to the list after removal: on [A,B,C], MoveGroup(0,2) removes A
            // to get [B,C], then inserts to give [B,C,A].
            VisuGroup group = (VisuGroup)this._grouplist[iOldIndex];
            if (group != null)
            {
                this._grouplist.RemoveAt(iOldIndex);
                this._grouplist.Insert(iNewIndex, group);
            }
        }

        /// <summary>
        /// Adds the group name to global text list.
        /// </summary>
        /// <param name="searchingObject">The searching object.</param>
        /// <param name="name">The name.</param>
        public string AddGroupNameToGlobalTextList(Guid searchingObject, string name)
        {
            string ret = string.Empty;
            // A null or empty name returns string.Empty without calling the global text list.
            if (!string.IsNullOrEmpty(name))
                ret = Utilities.AddTextToGlobalTextList(searchingObject, name, null);
            return ret;
            
        }

        public IVisuGroup[] GetAll()
        {
            IVisuGroup[] retVal = new IVisuGroup[_grouplist.Count];
            // The copy is a snapshot, so later list changes do not alter the returned array.
            _grouplist.CopyTo(retVal, 0);
            return retVal;
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates the snapshot, so the list can change during a foreach without breaking
            // it.
            return GetAll().GetEnumerator();
        }

        public void ClearGroupList()
        {
            _grouplist.Clear();
        }

        /// <summary>
        /// Deep duplication copies the contained groups along with the list when the object is
        /// duplicated.
        /// </summary>
        [DefaultSerialization("Groups")]
        [StorageVersion("3.5.2.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ArrayList _grouplist = new ArrayList();

    }
}
