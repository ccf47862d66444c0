using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Manages the list of user groups
   /// </summary>
   [ReleasedInterface]
   public interface IGroupList : IEnumerable
   {
      /// <summary>
      /// Creates a new user group and adds it to the list
      /// </summary>
      /// <param name="stName">User group name</param>
      /// <returns>The created user group</returns>
      /// <exception cref="ArgumentNullException">The parameter is null</exception>
      /// <exception cref="GroupAlreadyExistingException">There is already a user group with the given name</exception>
      IGroup Create(string stName);

      /// <summary>
      /// Returns the user group that corresponds to the given id
      /// </summary>
      /// <param name="id">Id of the user group</param>
      /// <returns>The user group or null if there is no user group with this id</returns>
      /// <exception cref="ArgumentNullException">The parameter is null</exception>
      IGroup this[Guid id] { get; }

      /// <summary>
      /// Returns the user group that corresponds to the given name
      /// </summary>
      /// <param name="stName">Name of the user group</param>
      /// <returns>The user group or null if there is no user group with this id</returns>
      /// <exception cref="ArgumentNullException">The parameter is null</exception>
      IGroup this[string stName] { get; }

      /// <summary>
      /// Removes the user group that corresponds to the given id
      /// </summary>
      /// <param name="id">Id of the user group</param>
      /// <exception cref="ArgumentNullException">The parameter is null</exception>
      /// <exception cref="ArgumentOutOfRangeException">The given id does not correspond to a user.</exception>
      void Remove(Guid id);

      /// <summary>
      /// Renames the user group that corresponds to the given id
      /// </summary>
      /// <param name="id">Id of the user group</param>
      /// <param name="stNewName">New name of the user group</param>
      /// <exception cref="ArgumentNullException">At least one parameter is null</exception>
      /// <exception cref="ArgumentOutOfRangeException">The given id does not correspond to a user.</exception>
      void Rename(Guid id, string stNewName);

      /// <summary>
      /// Returns all available user groups
      /// </summary>
      /// <returns>List of all available user groups</returns>
      IGroup[] GetAll();

      /// <summary>
      /// Is fired after a user group has been added
      /// </summary>
      event GroupEventHandler Added;

      /// <summary>
      /// Is fired after a user group has been removed
      /// </summary>
      event GroupEventHandler Removed;

      /// <summary>
      /// Is fired after a user group has been changed
      /// </summary>
      event GroupEventHandler Changed;
   }
}
