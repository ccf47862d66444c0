/*
 * User and rights management tags as uint; Name 3, Group 130 and Object 131 have the same numbers
 * in both enums.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum ReadUserMgmtTags : uint
    {
        Reply = 129,
        PropertyUsers = 1,
        PropertyGroups = 2,
        Name = 3,
        Property = 4,
        Password = 5,
        GroupMember = 6,
        UserMember = 7,
        /// <summary>
        /// User shares 129 with Reply, so Enum.GetName for 129 may return either.
        /// </summary>
        User = 129,
        Group = 130,
        Object = 131,
    }

    internal enum ReadRightsMgmtTags : uint
    {
        Name = 3,
        Rights = 8,
        DeniedRights = 9,
        Id = 10,
        ParentId = 11,
        UsedRights = 14,
        Group = 130,
        Object = 131,
    }
}
