using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// Explicit values fix each member's number, so reordering or inserting members keeps stored or
    /// exchanged values stable.
    /// </summary>
    public enum TargetLanguage
    {
        [ReleasedEnumMember]
        Java = 0,
        [ReleasedEnumMember]
        CSharp = 1,
        // The .NET target of another version's name.
        Net = CSharp,
    }

    /// <summary>
    /// Values 0 to 3 are explicit; a new kind needs a new number, never a reused one.
    /// </summary>
    public enum VariableType
    {
        [ReleasedEnumMember]
        Normal = 0,
        [ReleasedEnumMember]
        ArrayVariable = 1,
        [ReleasedEnumMember]
        StringVariable = 2,
        [ReleasedEnumMember]
        StructureVariable = 3,
        // A static variable (665's dynamic array filter).
        Static = 10950,
    }

}
