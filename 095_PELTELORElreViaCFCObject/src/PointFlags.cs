/*
 * Bit values for a routing point. The four low bits record the directions in which the point is
 * connected, and the higher bits mark joints, joint candidates, obstacles, temporary obstacles and
 * control points. Because each of these is a distinct power of two, they can be combined and
 * tested with bitwise operators.
 */
namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.TypeGuid("{90B9D27A-B946-46EE-BA89-8093929D1B2E}")]
    [Core.Components.StorageVersion("3.5.3.0")]
    public enum PointFlags
    {
        [Core.Components.ReleasedEnumMember]
        None = 0,
        [Core.Components.ReleasedEnumMember]
        ConnectedToTheLeft = 1,
        [Core.Components.ReleasedEnumMember]
        ConnectedToTheTop = 2,
        [Core.Components.ReleasedEnumMember]
        ConnectedToTheRight = 4,
        [Core.Components.ReleasedEnumMember]
        ConnectedToTheBottom = 8,
        /// <summary>
        /// 15 is 1|2|4|8, so it holds all four directions; AND with it to keep only the connection
        /// bits.
        /// </summary>
        [Core.Components.ReleasedEnumMember]
        ConnectionMask = 15,
        /// <summary>
        /// 5 is left (1) plus right (4).
        /// </summary>
        [Core.Components.ReleasedEnumMember]
        HorizontalConnectionMask = 5,
        /// <summary>
        /// 10 is top (2) plus bottom (8).
        /// </summary>
        [Core.Components.ReleasedEnumMember]
        VerticalConnectionMask = 10,
        [Core.Components.ReleasedEnumMember]
        Joint = 16,
        [Core.Components.ReleasedEnumMember]
        JointCandidate = 32,
        [Core.Components.ReleasedEnumMember]
        Obstacle = 64,
        [Core.Components.ReleasedEnumMember]
        TempObstacle = 128,
        [Core.Components.ReleasedEnumMember]
        Controlpoint = 256
    }
}
