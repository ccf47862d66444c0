/*
 * Holds a username and password with value equality: two instances are equal when both strings
 * match, and the hash combines both with XOR. ToString returns only the username, so the password
 * is not shown when the object is printed as text.
 */
namespace Lanrovel.Model.Communication
{
    public class Credentials
    {
        public Credentials(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; }

        public string Password { get; }

        public override string ToString()
        {
            return Username;
        }

        public override bool Equals(object obj)
        {
            if (obj is Credentials compareKey)
                return compareKey.Username.Equals(Username) & compareKey.Password.Equals(Password);

            return false;
        }

        public override int GetHashCode() => Username.GetHashCode() ^ Password.GetHashCode();
    }
}
