using ELREVIA.Security.SecurityManager;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SecurityManager
{
  /// <summary>
  /// Implementation of a password policy validator.
  /// </summary>
  [TypeGuidAttribute("{1CF15F46-F4EF-42CE-AF93-E550D845199D}")]
  public class PasswordPolicyValidator : IPasswordPolicyValidator
  {
    /// <summary>
    /// Gets the string that informs the user about the password policy.
    /// </summary>
    public string PasswordPolicyHint
    {
      // Read from resources once, when PasswordPolicy is first used.
      get { return PasswordPolicy.PolicyInfo; }
    }

    /// <summary>
    /// Checks if the password is valid and retrieves its score.
    /// </summary>
    /// <param name="password">Password to check.</param>
    /// <param name="score">OUT: password score.</param>
    /// <returns>
    /// True: the password is valid.
    /// </returns>
    public bool IsValid(string password, out PasswordScore score)
    {
      // The password must not be null, because the strength check reads its length first.
      score = PasswordPolicy.CheckPasswordStrength(password);
      // The password is never rejected here; the score alone tells how strong it is.
      return true;
    }
  }
}
