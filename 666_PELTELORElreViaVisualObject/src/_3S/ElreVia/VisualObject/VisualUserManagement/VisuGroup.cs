/*
 * Holds one visualisation user group as a persistable object: its name, description, automatic
 * log-off settings, the right to change user, a mapped group name and the ids of its member users.
 * Membership is kept as a list of user ids rather than user objects, so AddMember, RemoveMember
 * and IsMember work purely on ids. GetAllUserMembers needs a user list to turn those ids back into
 * users. The attributes on each field set the key it is stored under, the storage version it
 * belongs to and how it is duplicated.
 */
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject.VisualUserManagement
{
   [	TypeGuid("{CBDFD22D-3118-4CD3-9DE0-6AD5F85C196B}"),
	StorageVersion("3.5.2.0")]
   public class VisuGroup : GenericObject2, IVisuGroup2
    {
        [	DefaultSerialization("AutoLogOff"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
        private bool _bAutoLogOff = false;
        [	DefaultSerialization("RightToChangeUser"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
        private bool _bRightToChangeUser = false;

        public VisuGroup()
        {
            
        }

        public VisuGroup(string stName)
        {
            Name = stName;
        }

       /// <summary>
       /// Assigns through the public setters, so a null name or description throws
       /// ArgumentNullException. The member list keeps its default, and so does Id at -1.
       /// </summary>
       public VisuGroup(string stName, bool bAutoLogOff, int iLogOffTime, TimeUnit eTimeUnit, bool bRightChangeUser, string stDescription, string stMappedGroupName)
       {
          Name = stName;
          AutoLogOff = bAutoLogOff;
          LogOffTimeValue = iLogOffTime;
          LogOffTimeUnit = eTimeUnit;
          RightToChangeUser = bRightChangeUser;
          Description = stDescription;
          MappedGroupName = stMappedGroupName;
       }
       /// <summary>
       /// -1 marks a group with no id yet. When VisuUserList.Dump writes a user's group ids, it
       /// skips any group whose id is negative.
       /// </summary>
       [	DefaultSerialization("Id"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
       private int _id = -1;

       public int Id
       {
          get { return _id; }
          set { _id = value; }
       }
       [	DefaultSerialization("Name"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
       private string _stName = string.Empty;

       /// <summary>
       /// Rejects null with ArgumentNullException, so the name is never null. IsEmpty therefore
       /// only has to detect the empty string, which is the initial value.
       /// </summary>
       public string Name
       {
          get { return _stName; }
          set
          {
             if (value != null)
             {
                _stName = value;
             }
             else
             {
                throw new System.ArgumentNullException();
             }
          }
       }

       public bool AutoLogOff
       {
          get { return _bAutoLogOff; }
          set { _bAutoLogOff = value; }
       }
       /// <summary>
       /// Log-off time is kept as a count plus a unit and starts at 1 minute. Neither value is
       /// range-checked.
       /// </summary>
       [	DefaultSerialization("LogOffTimeValue"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
       private int _iLogOffTimeValue = 1;
       [	DefaultSerialization("LogOffTimeUnit"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
       private TimeUnit _iLogOffTimeUnit = TimeUnit.Minute;

       public int LogOffTimeValue
       {
          get { return _iLogOffTimeValue; }
          set { _iLogOffTimeValue = value; }
       }

       public TimeUnit LogOffTimeUnit
       {
          get { return _iLogOffTimeUnit; }
          set { _iLogOffTimeUnit = value; }
       }

       public bool RightToChangeUser
       {
          get { return _bRightToChangeUser; }
          set { _bRightToChangeUser = value; }
       }
       [	DefaultSerialization("Description"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
       private string _stDescription = string.Empty;

       public string Description
       {
          get { return _stDescription; }
          set
          {
             if (value != null)
             {
                _stDescription = value;
             }
             else
             {
                throw new System.ArgumentNullException();
             }
          }
       }
       [	DefaultSerialization("GroupNameIndex"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Copy)]
       private string _stGroupNameIndex = string.Empty;

       public string GroupNameIndex
       {
          get { return _stGroupNameIndex; }
          set
          {
             if (value != null)
             {
                _stGroupNameIndex = value;
             }
             else
             {
                throw new System.ArgumentNullException();
             }
          }
       }

       [	DefaultSerialization("MappedGroupName"),
	StorageVersion("4.2.0.0"),
	StorageDefaultValue(""),
	DefaultDuplication(DuplicationMethod.Copy)]
       private string _stMappedGroupName = string.Empty;

       /// <summary>
       /// Unlike Name, Description and GroupNameIndex, this setter stores null as given.
       /// </summary>
       public string MappedGroupName
       {
           get { return _stMappedGroupName; }
           set { _stMappedGroupName = value; }
       }

       /// <summary>
       /// Holds user ids boxed as int, not user objects. Contains and Remove compare them by value,
       /// so an id appears at most once as long as only AddMember adds entries.
       /// </summary>
       [	DefaultSerialization("UserMembers"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Make)]
       private ArrayList _userMemberList = new ArrayList();

       #region IVisuGroup Members

       /// <summary>
       /// Removes an existing entry for the same id before appending, so re-adding a member moves
       /// its id to the end instead of duplicating it. For example, [3, 7] plus user 3 becomes [7,
       /// 3]. Null throws ArgumentNullException.
       /// </summary>
       public void AddMember(IVisuUser user)
       {
          if (user != null)
          {
              if (_userMemberList.Contains(user.Id))
                  _userMemberList.Remove(user.Id);

              _userMemberList.Add(user.Id);
          }
          else
          {
              throw new System.ArgumentNullException("UserValueisNotCorrect");
          }
       }

       /// <summary>
       /// An id that is not a member is ignored, not reported.
       /// </summary>
       public void RemoveMember(int userId)
       {
          if (_userMemberList.Contains(userId))
              _userMemberList.Remove(userId);
       }

       public bool IsMember(int userId)
       {
          return _userMemberList.Contains(userId);
       }

       /// <summary>
       /// Resolves each stored id through the user list's id indexer, keeping member order and
       /// dropping ids that match no user. With members [3, 9] and only user 3 in the list, the
       /// result holds one user.
       /// </summary>
       public IVisuUser[] GetAllUserMembers(IVisuUserList userList)
       {
           ArrayList arUserMembers = new ArrayList();
           // Select the users by userId out of userList later:
           foreach (int id in _userMemberList)
           {
               // The indexer does a linear search and is called twice for each id it finds.
               if(userList[id] != null)
                   arUserMembers.Add(userList[id]);
           }

           IVisuUser[] visuUserArray = new IVisuUser[arUserMembers.Count];
           arUserMembers.CopyTo(visuUserArray);
           return visuUserArray;
       }

       /// <summary>
       /// Depends on the name alone; members and other settings don't count.
       /// </summary>
       public bool IsEmpty
       {
           get { return string.IsNullOrEmpty(_stName);}
       }

       public bool HasUserMembers()
       {
           if (_userMemberList.Count > 0)
           {
               return true;
           }
           return false;
       }
       /// <summary>
       /// Only drops the ids; the users themselves stay in whichever user list holds them.
       /// </summary>
       public void DeleteAllUserMember()
       {
           _userMemberList.Clear();
       }
         #endregion

   }
}
