/*
 * A user group identified by its Id, which alone decides equality, hashing and ToString, so two
 * groups with the same Id but different display names count as equal.
 */
namespace Lanrovel.Engineering.Security.Contracts.Model
{
    public class UserGroup
    {
        public UserGroup(string id, string displayName = null)
        {
            Id = id;
            // With no display name the Id is shown instead; for example, new UserGroup("admin")
            // displays "admin".
            DisplayName = displayName ?? id;
        }

        public string Id { get; }
        public string DisplayName { get; set; }

        public override bool Equals(object obj)
        {
            return obj is UserGroup userGroup && userGroup.Id.Equals(Id);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Id;
        }
    }
}
