/*
 * A user whose name is fixed at creation and whose group can be assigned or changed later.
 */
namespace Lanrovel.Engineering.Security.Contracts.Model
{
    public class User
    {
        public User(string userName)
        {
            UserName = userName;
        }

        public string UserName { get; }
        public UserGroup UserGroup { get; set; }
    }
}
