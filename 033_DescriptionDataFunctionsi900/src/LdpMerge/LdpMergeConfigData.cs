/*
 * Carries no fields or behavior; it has only a public parameterless constructor.
 */
namespace DescriptionDataFunctions.i900.LdpMerge
{
    public class LdpMergeConfigData
    {
        public LdpMergeConfigData()
        {
        }
    }
}
