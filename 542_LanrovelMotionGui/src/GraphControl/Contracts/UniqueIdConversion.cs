/*
 * Builds a UniqueId, using the group id as Id and the differential degree as SubId.
 */
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public static class UniqueIdConversion
    {
        public static UniqueId ConvertToUniqueId(int groupId, byte differentialDegree)
        {
            return new UniqueId(groupId, differentialDegree);
        }
    }
}
