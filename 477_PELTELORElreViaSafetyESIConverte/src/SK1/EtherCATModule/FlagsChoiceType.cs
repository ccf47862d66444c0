/*
 * Declares an int-backed enum whose only member, Access, has the value zero.
 */
namespace PELTELOR.ElreVia.SafetyESIConverter.SK1.EtherCATModule
{
    using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;

    [ConditionalActivateMessages("AP.Safety")]
    internal enum FlagsChoiceType
    {
        Access
    }
}
