namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// The text list of a text-list enumeration (653's TextListEnumerationTextListObject). Written from its callers (the
    /// generated visualization's and the visual editor's language objects evaluate such a list for its enumeration);
    /// no part declared it.
    /// </summary>
    public interface ITextListEnumerationTextListObject : ITextListObject
    {
    }
}
