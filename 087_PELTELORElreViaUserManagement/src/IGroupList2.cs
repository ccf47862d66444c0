using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Extended interface of IGroupList with a cancel feature for user groups
   /// </summary>
   [ReleasedInterface]
   public interface IGroupList2 : IGroupList, IEnumerable
   {
      /// <summary>
      /// Is fired before a user group will be added
      /// </summary>
      event GroupCancelEventHandler Adding;

      /// <summary>
      /// Is fired before a user group will be removed
      /// </summary>
      event GroupCancelEventHandler Removing;

      /// <summary>
      /// Is fired before a user group will be changed
      /// </summary>
      event GroupCancelEventHandler Changing;
   }
}
