/*
 * Keeps the ordered list of visualisation users and writes them out as a text user database. Users
 * are looked up by id or by name with linear scans. AddUserToObject adds users, checking names
 * against the management's list and drawing ids from its counter, and users can also be reordered
 * or have their groups renamed in place. Dump turns each user into one line, replaces group names
 * with ids from the given group list, and ends with an MD5 hash built over the same text plus a
 * fixed extra string. The Create overloads build users and can hash the password first.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using System.Collections.Generic;
using VisualMessage = PELTELOR.ElreVia.VisualElem.VisualMessage;

namespace PELTELOR.ElreVia.VisualObject.VisualUserManagement
{
    [TypeGuid("{63F1C5CC-68C6-498D-A3F4-1430AF57D0EE}"),
	StorageVersion("3.5.2.0")]
    public class VisuUserList : GenericObject2, IVisuUserList2
    {
        /// <summary>
        /// Holds IVisuUser items, and their position matters: AddUserToObject and MoveUser insert
        /// by index, and Dump writes users in list order.
        /// </summary>
        [	DefaultSerialization("UserList"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Make)]
        private ArrayList _userlist = new ArrayList();

        public VisuUserList()
        {

        }

        /// <summary>
        /// Written as the first line of Dump and included in the hash.
        /// </summary>
        private static string VERSION_VISUUSERMGMTDB = "V1.0.0.0";
        /// <summary>
        /// Added to the hash input after the last user line but never written out.
        /// </summary>
        private static string EXTRA_WORD = "{4712A705-E674-41EB-896F-79D48077A18C}";

        /// <summary>
        /// With bCreateDefaultPW the password is the GetMD5Hash result for the user name; otherwise
        /// it is empty. The new user gets no id here and is not added to the list.
        /// </summary>
        public IVisuUser Create(string stName, bool bCreateDefaultPW)
        {
            string stPassword = System.String.Empty;
            if (bCreateDefaultPW)
            {
                stPassword = APEnvironment.CreateVisuUserManagement().GetMD5Hash(stName);
            }
            return new VisuUser(stName, stPassword);
        }

        public IVisuUser Create(string stName, string stFullName, string stPassword, string stGroup, string stDescription, bool bDeactive, bool bEncryptPW)
        {
            // Hashes the clear-text password the same way. Pass false when stPassword is already a
            // hash.
            if (bEncryptPW)
            {
               stPassword = APEnvironment.CreateVisuUserManagement().GetMD5Hash(stPassword);
            }
            return new VisuUser(stName, stFullName, stPassword, stGroup, stDescription, bDeactive);
        }
        
        /// <summary>
        /// Returns the first user whose id matches, or null. Users that still have id -1 all match
        /// -1.
        /// </summary>
        public IVisuUser this[int id]
        {
            get
            {
                foreach (IVisuUser visuUser in _userlist)
                {
                    if (visuUser.Id.Equals(id))
                    {
                        return visuUser;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Case-sensitive ordinal match on Name. The first match wins, and null is returned when
        /// none is found.
        /// </summary>
        public IVisuUser this[string stName]
        {
            get
            {
                foreach (IVisuUser visuUser in _userlist)
                {
                    if (visuUser.Name.Equals(stName))
                    {
                        return visuUser;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Removes an user with the given user id from the user list.
        /// </summary>
        public void RemoveUserByUserid(int id)
        {
            // Because of the as cast, a list entry that isn't a VisuUser counts as absent and also
            // makes this throw.
            VisuUser user = this[id] as VisuUser;
            if (user == null)
                throw new ArgumentNullException("UserIdNotInUserList");

            _userlist.Remove(user);
        }

        public void ChangeGroupNameInUser(int id, string newGroup)
        {
            //get the user with this id
            VisuUser user = this[id] as VisuUser;
            if (user != null)
            {
                // Goes through the Group setter, so a comma-separated newGroup is split into
                // Groups and leaves Group empty. An unknown id does nothing.
                user.Group = newGroup;
                // Update user in _userlist:
                int index = _userlist.IndexOf(user);
                _userlist.RemoveAt(index);
                _userlist.Insert(index, user);
            }
        }

        public void ChangeGroupNameInUser(int id, string oldGroup, string newGroup)
        {
            //get the user with this id
            var user = this[id] as VisuUser;
            if (user != null)
            {
                // Only a non-empty single group name equal to oldGroup is replaced, and the
                // comparison is case-sensitive.
                if (!string.IsNullOrEmpty(user.Group) && user.Group.Equals(oldGroup))
                    user.Group = newGroup;

                if (user != null && user.Groups != null)
                {
                    // Rebuilds the list, replacing every match and keeping order. For example,
                    // [Op, View, Op] with oldGroup Op and newGroup Admin becomes [Admin, View,
                    // Admin].
                    var oGroups = new List<string>();
                    foreach (var oGroup in user.Groups)
                        if (oGroup.Equals(oldGroup))
                            oGroups.Add(newGroup);
                        else
                            oGroups.Add(oGroup);
                    user.Groups = oGroups;
                }

                // Update user in _userlist:
                int index = _userlist.IndexOf(user);
                _userlist.RemoveAt(index);
                _userlist.Insert(index, user);
            }
        }


        public void AddUserToObject(IVisuUser user, int index, IVisuUserManagement userMgmt)
        {
            // Uniqueness is checked, case-sensitively, against the list returned by
            // userMgmt.GetUser(). On a clash an information message is shown and nothing is added
            // or changed.
            if (userMgmt.GetUser()[user.Name] != null)
            {
                APEnvironment.MessageService.Information(Strings.NameAlreadyExists, "VisualObject_NameAlreadyExists_Info");
                return;
            }

            // GetNewUserId returns the counter and then increments it, so a new id equals the
            // counter's value at the time of the call. A user that already has an id keeps it.
            if (user.Id == -1)
            {
                user.Id = userMgmt.GetNewUserId();
            }
            // -1 appends. Any other index goes to ArrayList.Insert, which throws for values below
            // 0 or above Count.
            if (index == -1)
            {
                _userlist.Add(user);
            }
            else
            {
                _userlist.Insert(index, user);
            }
        }

        /// <summary>
        /// The new index counts positions after the removal: moving 0 to 2 in [a, b, c] gives [b,
        /// c, a]. An entry that isn't a VisuUser makes the cast throw InvalidCastException.
        /// </summary>
        public void MoveUser(int iOldIndex, int iNewIndex)
        {
            // Movement of user element in _userlist. Get Element, remove it, insert it again:
            VisuUser element = ((VisuUser)_userlist[iOldIndex]);
            if (element != null)
            {
                _userlist.RemoveAt(iOldIndex);
                _userlist.Insert(iNewIndex, element);
            }
        }

        /// <summary>
        /// Copies the current order into a new array, so changes to the array don't affect the
        /// list.
        /// </summary>
        public IVisuUser[] GetAll()
        {
            IVisuUser[] visuUserArray = new IVisuUser[_userlist.Count];
            _userlist.CopyTo(visuUserArray, 0);
            return visuUserArray;
        }

        /// <summary>
        /// Enumerates that snapshot, so adding or removing users while iterating doesn't disturb
        /// the loop.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            IVisuUser[] visuUserArray = this.GetAll();
            return visuUserArray.GetEnumerator();
        }

        /// <summary>
        /// Writes the version line, then one line per user in list order as name;full
        /// name;password;group ids;TRUE or FALSE, and last the hash with no line end after it.
        /// stHashKeyText repeats every character written, so any change to what is written must be
        /// mirrored there too. The version line goes out through WriteLine but is always hashed
        /// with "\r\n", whatever the writer's NewLine is.
        /// </summary>
        public void Dump(TextWriter textwriter, IVisuGroupList groups, IVisuUserManagement UserMgmt)
        {
            char cUserIdSeperator = ';';
            int iGroupID = -1;
            string stHashKeyText = string.Empty;

            // First print version:
            textwriter.WriteLine(VERSION_VISUUSERMGMTDB);
            stHashKeyText += VERSION_VISUUSERMGMTDB;
            stHashKeyText += "\r\n";
            bool noGroupWarningGiven = false;

            foreach (IVisuUser userElement in _userlist)
            {
                textwriter.Write(userElement.Name);
                textwriter.Write(cUserIdSeperator);
                stHashKeyText += userElement.Name;
                stHashKeyText += cUserIdSeperator;

                textwriter.Write(userElement.FullName);
                textwriter.Write(cUserIdSeperator);
                stHashKeyText += userElement.FullName;
                stHashKeyText += cUserIdSeperator;

                textwriter.Write(userElement.Password);
                textwriter.Write(cUserIdSeperator);
                stHashKeyText += userElement.Password;
                stHashKeyText += cUserIdSeperator;

                // Combines the single Group name with the Groups list. A name present in both is
                // looked up and written twice.
                var groupSet = new List<string>();
                if (!string.IsNullOrEmpty(userElement.Group))
                    groupSet.Add(userElement.Group);
                if (userElement is IVisuUser2 && ((IVisuUser2)userElement).Groups != null)
                    groupSet.AddRange(((IVisuUser2)userElement).Groups);

                var count = 0;
                foreach (var groupName in groupSet)
                {
                    const char privateSeperator = '|';
                    // Groups not found in the group list, or found with a negative id, are left
                    // out. For example, Op with id 2 and Admin with id 5 give "2|5".
                    iGroupID = GetGroupId(groups, groupName);
                    if (iGroupID >= 0)
                    {
                        if (count > 0)
                        {
                            textwriter.Write(privateSeperator);
                            stHashKeyText += privateSeperator;
                        }
                        textwriter.Write(iGroupID);
                        stHashKeyText += iGroupID;
                        count++;
                    }
                }
                // A user with no resolvable group at all gets -1 in the group field.
                if (count == 0)
                {
                    iGroupID = -1;
                    textwriter.Write(iGroupID);
                    stHashKeyText += iGroupID;

                    // The warning is raised at most once per Dump call, however many users lack a
                    // group.
                    if (!noGroupWarningGiven)
                    {
                        var curProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                        var rootGuid = System.Guid.Empty;
                        // Scans every object of the primary project and attaches the warning to
                        // the last one whose type implements IVisualManagerObject8, or to
                        // Guid.Empty if none does.
                        foreach (var guid in APEnvironment.ObjectMgr.GetAllObjects(curProject))
                        {
                            var curStub = APEnvironment.ObjectMgr.GetMetaObjectStub(curProject, guid);
                            if (typeof(IVisualManagerObject8).IsAssignableFrom(curStub.ObjectType))
                                rootGuid = guid;
                        }

                        Common.AddVisualMessage(new VisualMessage(rootGuid, curProject, Strings.VisuUserMgmt_Warning_UserNoGroup, Severity.Warning));
                        noGroupWarningGiven = true;
                    }
                }

                textwriter.Write(cUserIdSeperator);
                stHashKeyText += cUserIdSeperator;
                bool bDeactivated = userElement.IsDeactivated;
                // bool.ToString gives True or False, so the field reads TRUE or FALSE.
                textwriter.Write(bDeactivated.ToString().ToUpper());
                textwriter.Write("\r\n"); //line end
                stHashKeyText += bDeactivated.ToString().ToUpper();
                stHashKeyText += "\r\n"; //line end
            }
            // append None-user-fields using an extra word
            stHashKeyText += EXTRA_WORD;
            // Hashes with the UserMgmt argument, whereas Create gets its hasher from
            // APEnvironment.CreateVisuUserManagement().
            string stHash = UserMgmt.GetMD5Hash(stHashKeyText);
            textwriter.Write(stHash);
        }

        public void ClearUserList()
        {
            _userlist.Clear();
        }

        /// <summary>
        /// Returns the id of the first group whose name matches exactly, or -1 when none matches. A
        /// matching group whose id was never set also yields -1.
        /// </summary>
        private int GetGroupId(IVisuGroupList groups, string groupname)
        {
            int iGroupID = -1;
            foreach (IVisuGroup visuGroup in groups)
            {
                if (visuGroup.Name.Equals(groupname))
                {
                    iGroupID = visuGroup.Id;
                    return iGroupID;
                }
            }
            return iGroupID;
        }

        /// <summary>
        /// Same as the single-group overload, except the user's Group stays empty and the names go
        /// to Groups.
        /// </summary>
        public IVisuUser Create(string stName, string stFullName, string stPassword, IEnumerable<string> stGroups, string stDescription, bool bDeactive, bool bEncryptPW)
        {
            if (bEncryptPW)
            {
                stPassword = APEnvironment.CreateVisuUserManagement().GetMD5Hash(stPassword);
            }
            return new VisuUser(stName, stFullName, stPassword, stGroups, stDescription, bDeactive);
        }
    }
}
