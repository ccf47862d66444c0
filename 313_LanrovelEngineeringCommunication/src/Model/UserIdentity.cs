namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System.Diagnostics;

  /// <summary>
  /// Represents a user idenity, which contains username and password.
  /// </summary>
  [DebuggerDisplay("UserIdentity: Username: {Username}, IsAnonymous: {IsAnonymous}")]
  public class UserIdentity
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="UserIdentity"/> class.
    /// </summary>
    /// <param name="username">The username or <c>null</c>.</param>
    /// <param name="password">The password or <c>null</c>.</param>
    public UserIdentity(string username, string password)
    {
      // Either value may be null; such an identity still counts as non-anonymous and compares by
      // both fields.
      this.Username = username;
      this.Password = password;
      this.IsAnonymous = false;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UserIdentity"/> class for an anonymous identity.
    /// </summary>
    public UserIdentity()
    {
      // Username and Password stay null. Equals and GetHashCode ignore them for anonymous
      // identities.
      this.IsAnonymous = true;
    }

    /// <summary>
    /// Gets the username.
    /// </summary>
    public string Username { get; }
    /// <summary>
    /// Gets the password.
    /// </summary>
    public string Password { get; }

    /// <summary>
    /// Gets a value indicating whether this instance represents an anonymous login.
    /// </summary>
    /// <value><c>true</c> if this instance is anonymous; otherwise, <c>false</c>.</value>
    public bool IsAnonymous { get; }

    /// <summary>
    /// Returns a value indicating whether this instance is equal to a specified object.
    /// </summary>
    /// <param name="obj">An object to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if <paramref name="obj"/> is a reference to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
      // The exact runtime type must match, so an instance of a derived type never equals a base
      // UserIdentity.
      if (ReferenceEquals(obj, null) || this.GetType() != obj.GetType())
      {
        return false;
      }

      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      var userIdentity = (UserIdentity)obj;

      if (this.IsAnonymous != userIdentity.IsAnonymous)
      {
        return false;
      }
      // All anonymous identities are equal to one another regardless of stored fields.
      if (this.IsAnonymous)
      {
        return true;
      }

      // Comparison is ordinal and case-sensitive, and two null usernames count as equal.
      return string.Equals(this.Username, userIdentity.Username) && string.Equals(this.Password, userIdentity.Password);
    }

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>
    /// A hash code for the current <see cref="T:System.Object"/>.
    /// </returns>
    public override int GetHashCode()
    {
      // Every anonymous identity hashes to the same value, matching Equals, which treats them all
      // as equal.
      if (this.IsAnonymous)
      {
        return this.IsAnonymous.GetHashCode();
      }
      
      // Overflow wraps instead of throwing. A null field contributes 0, so two identities with
      // both fields null hash to 17*23*23.
      unchecked
      {
        // Start with a prime number and multiply every hash with a prime number. 
        return (17 * 23 +
                (this.Username != null ? this.Username.GetHashCode() : 0)) * 23 +
               (this.Password != null ? this.Password.GetHashCode() : 0);
      }
    }
  }
}
