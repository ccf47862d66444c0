using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Adds a password that is supplied manually, for cases where no logged-in user can be detected.
   /// </summary>
   [ReleasedInterface]
   public interface IPasswordManager2 : IPasswordManager
   {
      /// <summary>
      /// Returns true if a password instance is provided which was set manually.
      /// For logged in users, no password instance is needed, because the current user
      /// can be detected and his password is used.
      /// </summary>
      bool IsPasswordInstanceProvided();

      /// <summary>
      /// Returns a password which was manually provided by a password instance using the method SetPasswordInstanceProvided.
      /// </summary>
      /// <param name="subject">Subject</param>
      /// <param name="userName">User name</param>
      /// <returns>The password instance provided</returns>
      string GetPasswordInstanceProvided(string subject, string userName);

      /// <param name="subject">Subject</param>
      /// <param name="userName">User name</param>
      /// <param name="password">Password instance to be provided</param>
      /// <returns>true to indicate that the password instance is used for next attempt to get the password from password manager</returns>
      bool SetPasswordInstanceProvided(string subject, string userName, string password);
   }
}
