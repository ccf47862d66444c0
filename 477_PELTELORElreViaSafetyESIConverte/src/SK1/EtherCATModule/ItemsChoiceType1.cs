/*
 * Lists eight int-backed members whose implicit values count up from zero, so reordering them
 * changes their numbers.
 */
namespace PELTELOR.ElreVia.SafetyESIConverter.SK1.EtherCATModule
{
    using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;

    [ConditionalActivateMessages("AP.Safety")]
    internal enum ItemsChoiceType1
    {
        DefaultString,
        DefaultData,
        DefaultValue,
        MaxData,
        MaxValue,
        MinData,
        MinValue,
        SubItem
    }
}
