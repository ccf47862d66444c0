namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Names three kinds of text list update, valued zero to two.
    /// </summary>
    internal enum UpdateType
    {
        AddTextList = 0,
        RemoveTextList = 1,
        Rename = 2,
    }
}
