using System;
using System.Text.RegularExpressions;
using ELREVIA.Security.SecurityManager;

namespace PELTELOR.ElreVia.SecurityManager
{
  /// <summary>
  /// Implementation of a password policy.
  /// </summary>
  internal static class PasswordPolicy
  {
    #region Internal: Fields
    /// <summary>
    /// Prompt which policy is used.
    /// </summary>
    internal static readonly string PolicyInfo = Resources.PasswordPolicyInfo;

    #endregion

    #region Internal: Public methods

    /// <summary>
    /// Evaluates the password and checks if it fulfils the requirements of the password policy.
    /// </summary>
    /// <param name="password">Password to evaluate.</param>
    /// <returns>Password score - evaluates if password fulfils the requirements of the specified password policy.</returns>
    internal static PasswordScore CheckPasswordStrength(string password)
    {
      // Scoring starts at Blank and each satisfied rule moves it up one step, ending at
      // VeryGood.
      PasswordScore score = PasswordScore.Blank;
      // From 8 characters on, each rule adds a step. Example: "Abcdefg1!" (9 chars) gives VeryWeak
      // for length, then Weak, Medium and Good for mixed case, digit and special character.
      if (password.Length >= 8) // at least 8 characters
      {
        score = EnhanceScore(score);
        if (ContainsUpperAndLowerCase(password))
        {
          // Upper and smaller letters
          score = EnhanceScore(score);
        }
        if (ContainsNumbers(password))
        {
          // Numbers
          score = EnhanceScore(score);

        }
        if (ContainsSpecialCharacters(password))
        {
          // Special characters
          score = EnhanceScore(score);
        }
      }
      else
      {
        // Short passwords earn at most one step, whichever rule matches first, so they can reach
        // no more than VeryWeak.
        if (ContainsUpperAndLowerCase(password))
        {
          score = EnhanceScore(score);
        }
        else if (ContainsNumbers(password))
        {
          score = EnhanceScore(score);
        }
        else if (ContainsSpecialCharacters(password))
        {
          score = EnhanceScore(score);
        }
      }
      // Applied to every length. Example: a 12-character password with all three character classes
      // goes from Good to VeryGood; a further step would stay at VeryGood.
      if (password.Length >= 12) // at least 12 characters
      {
        score = EnhanceScore(score);
      }
      return score;
    }

    #endregion

    #region Private: Helpers

    /// <summary>
    /// Get the next password score higher than current <paramref name="score" /> value.
    /// </summary>
    /// <param name="score">Password score.</param>
    /// <returns>Password score with an enhanced value.</returns>
    private static PasswordScore EnhanceScore(PasswordScore score)
    {
      // Steps are capped at VeryGood, so extra rules never go past the top.
      switch (score)
      {
        case PasswordScore.Blank:
          return PasswordScore.VeryWeak;
        case PasswordScore.VeryWeak:
          return PasswordScore.Weak;
        case PasswordScore.Weak:
          return PasswordScore.Medium;
        case PasswordScore.Medium:
          return PasswordScore.Good;
        case PasswordScore.Good:
        case PasswordScore.VeryGood:
          return PasswordScore.VeryGood;
        // Values not listed here fall back to Blank.
        default:
          return PasswordScore.Blank;
      }
    }

    /// <summary>
    /// Checks if there are upper and lower case letters in the <paramref name="password" />.
    /// </summary>
    /// <param name="password">Password to check.</param>
    /// <returns>
    ///   <c>True</c> if there are upper and lower case letters in the password, <c>False</c> otherwise.
    /// </returns>
    private static bool ContainsUpperAndLowerCase(string password)
    {
      bool hasUpper = false;
      bool hasLower = false;
      foreach (char c in password)
      {
        // Char.IsUpper and Char.IsLower are Unicode aware, so non-ASCII letters count for mixed
        // case.
        if (Char.IsUpper(c)) hasUpper = true;
        if (Char.IsLower(c)) hasLower = true;
        // Stops as soon as both cases have been seen.
        if (hasUpper && hasLower) return true;
      }
      return false;
    }

    /// <summary>
    /// Checks if there are numbers in the <paramref name="password" />.
    /// </summary>
    /// <param name="password">Password to check.</param>
    /// <returns>
    ///   <c>True</c> if there are numbers in the password, <c>False</c> otherwise.
    /// </returns>
    private static bool ContainsNumbers(string password)
    {
      foreach (char c in password)
      {
        // Char.IsNumber also accepts Unicode digits and other numeric characters, not only 0 to 9.
        if (Char.IsNumber(c)) return true;
      }
      return false;
    }

    /// <summary>
    /// Checks if there are special characters in the <paramref name="password" />.
    /// </summary>
    /// <param name="password">Password to check.</param>
    /// <returns>
    ///   <c>True</c> if there are special characters in the password, <c>False</c> otherwise.
    /// </returns>
    private static bool ContainsSpecialCharacters(string password)
    {
      // Anything outside ASCII letters and digits counts as special, including spaces and
      // non-ASCII letters.
      return Regex.IsMatch(password, @"[^a-zA-Z0-9]");
    }

    #endregion
  }
}
