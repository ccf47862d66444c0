using System.Text;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.VisualUserManagement
{
   /// <summary>
   /// Implementation of IVisuUserManagement
   /// </summary>
   [	TypeGuid("{F1A7C401-B0C5-42EC-993A-FE48F4235864}"),
	StorageVersion("3.5.2.0"),
	SystemInterface("PELTELOR.ElreVia.VisualObject.IVisuUserManagement")]
   public class VisuUserManagement : GenericObject2, IVisuUserManagement4
   {
      /// <summary>
      /// Increment variable for user id.
      /// Contains next user id which can be given away.
      /// </summary>
      [	DefaultSerialization("UserIdCounter"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Make)]
      private int _UserIdCounter = 0;

      public IVisuUserList GetUser()
      {
         return UserList;
      }

      public IVisuGroupList GetGroups()
      {
         return GroupList;
      }

      /// <summary>
      /// Increment variable for group id.
      /// Contains next group id which can be given away.
      /// </summary>
      [	DefaultSerialization("GroupIdCounter"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Make)]
      private int _GroupIdCounter = 1;

      public int GetNumberofGroups()
      {
         return _groupList.GetAll().GetLength(0);
      }

      public int GetNumberofUsers()
      {
         return _userList.GetAll().GetLength(0);
      }

      public int GetNewGroupId()
      {
         return _GroupIdCounter++;
      }

      public int GetNewUserId()
      {
         return _UserIdCounter++;
      }

      public int GetActualGroupId()
      {
         return _GroupIdCounter;
      }
      public void SetActualGroupId(int ID)
      {
         _GroupIdCounter = ID;
      }

      public int GetActualUserId()
      {
         return _UserIdCounter;
      }
      public void SetActualUserId(int ID)
      {
         _UserIdCounter = ID;
      }
      
      public string GetMD5Hash(string stToEncrypt)
      {
         byte[] toHash = Encoding.Unicode.GetBytes(stToEncrypt);
         byte[] result = MD5.Create().ComputeHash(toHash);
         LStringBuilder builder = new LStringBuilder();
         foreach (byte num in result)
         {
            builder.AppendFormat("{0:X2}", num);
         }
         return builder.ToString();
      }

      #region Properties

      public VisuUserList UserList
      {
         get { return _userList; }
      }

      /// <summary>
      /// Contains the list of visualisation users
      /// </summary>
      [	DefaultSerialization("UserList"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Make)]
      private VisuUserList _userList = new VisuUserList();

      public VisuGroupList GroupList
      {
         get { return _groupList; }
         
      }

      /// <summary>
      /// Contains the list of visualisation groups
      /// </summary>
      [	DefaultSerialization("GroupList"),
	StorageVersion("3.5.2.0"),
	DefaultDuplication(DuplicationMethod.Make)]
      private VisuGroupList _groupList = new VisuGroupList();

      [	DefaultSerialization("ChangeToStartVisuAtLogout"),
	StorageVersion("3.5.3.0"),
	StorageDefaultValue(false),
	DefaultDuplication(DuplicationMethod.Make)]
      private bool _ChangeToStartVisuAtLogout = false;

      /// <summary>
      /// Containes the value for 'ChangeToStartVisuAtLogout'
      /// default value is false!
      /// </summary>
      public bool ChangeToStartVisuAtLogout
      {
         get { return _ChangeToStartVisuAtLogout; }
         set { _ChangeToStartVisuAtLogout = value; }
      }

      /// <summary>
      /// Apply the set restrictions if the user is not (yet) logged in.
      /// Restrictions include also a password.
      /// </summary>
      [	DefaultSerialization("ApplyLoginRestrictions"),
	StorageVersion("3.5.10.0"),
	StorageDefaultValue(false),
	DefaultDuplication(DuplicationMethod.Make)]
      private bool _ApplyLoginRestrictions = false;

      /// <summary>
      /// Apply the set restrictions if the user is not (yet) logged in.
      /// Restrictions include also a password.
      /// </summary>
      public bool ApplyLoginRestrictions
      {
         get { return _ApplyLoginRestrictions; }
         set { _ApplyLoginRestrictions = value; }
      }

      [	DefaultSerialization("MaxNumberOfAutenthicationAttempts"),
	StorageVersion("3.5.10.0"),
	StorageDefaultValue(-1),
	DefaultDuplication(DuplicationMethod.Make)]
      private int _MaxNumberOfAutenthicationAttempts = -1;

      public int MaxNumberOfAutenthicationAttempts
      {
         get { return _MaxNumberOfAutenthicationAttempts; }
         set { _MaxNumberOfAutenthicationAttempts = value; }
      }

      [	DefaultSerialization("UserLockout"),
	StorageVersion("3.5.10.0"),
	StorageDefaultValue(-1),
	DefaultDuplication(DuplicationMethod.Make)]
      private int _UserLockout = -1;

      public int UserLockout
      {
         get { return _UserLockout; }
         set { _UserLockout = value; }
      }

      /// <summary>
      /// Expert setting enabling RTS based user credentials instead of MD5 hashes.
      /// </summary>
      [	DefaultSerialization("RtsBased"),
	StorageVersion("4.2.0.0"),
	StorageDefaultValue(false),
	DefaultDuplication(DuplicationMethod.Make)]
      private bool _RtsBased = false;

      public bool RtsBased
      {
         get { return _RtsBased; }
         set { _RtsBased = value; }
      }

      #endregion

   }
}
