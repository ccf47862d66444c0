using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Stores passwords per subject and user name, encrypted under a master password.
   /// </summary>
   [ReleasedInterface]
   public interface IPasswordManager
   {
      /// <summary>
      /// Returns the names of the existing subject (active only)
      /// </summary>
      IEnumerable<string> GetSubjects();

      /// <summary>
      /// Returns if a specific subject exists
      /// - if it is is existing and active  => true
      /// - in any other case               => false
      /// </summary>
      bool ExistsSubject(string subject);

      /// <summary>
      /// Returns the names of the users (name == id) in the database for a specific subject (active only)
      /// </summary>
      IEnumerable<string> GetUsers(string subject);

      /// <summary>
      /// Returns if a specific user for a specific subject exists
      /// - if subject and user exist and user active  => true
      /// - in any other case                         => false
      /// </summary>
      bool ExistsUser(string subject, string userName);

      /// <summary>
      /// Get the unsecured password from database. 
      ///       Throws a PasswordException with subject and user, if
      ///          - encrypted password is not existing
      ///          - an exception occurs in decryption
      /// </summary>
      string GetPassword(string subject, string userName, string masterPassword);

      /// <summary>
      /// Store (add or update) the unsecured password in the database.
      /// </summary>
      bool SetPassword(string subject, string userName, string password, string masterPassword);

      /// <summary>
      /// Delete Password in database. 
      /// - Without master password is required
      /// - For all Users, if userName is null.
      /// - return values
      ///   -true only the password is removed
      ///   - false the password wasn't existing or the combination subject and userName is incorrect                   
      /// </summary>
      bool RemovePassword(string subject, string userName);

      /// <summary>
      /// Change master password: replace old with new in database
      /// return values
      /// - true if master Password is changed
      /// - false if old master Password was wrong
      /// - exception, if database access doesn't work
      /// </summary>
      bool ChangeMasterPassword(string oldMasterPassword, string newMasterPassword);

      /// <summary>
      /// Check master password: Succeeds if the encrypted verification-data can be decrypted with the given master password.
      /// Return value = true
      /// </summary>
      bool CheckMasterPassword(string masterPassword);

      /// <summary>
      /// Clear the database
      /// Return value = Nothing
      /// </summary>
      void Clear();
   }


}
