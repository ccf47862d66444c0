namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  /// <summary>
  /// User name and password for logging onto a device through a connection.
  /// </summary>
  public class Credentials
  {
    public Credentials(string username, string password)
    {
      this.Username = username;
      this.Password = password;
    }

    public string Username { get; }
    public string Password { get; }
  }
}
