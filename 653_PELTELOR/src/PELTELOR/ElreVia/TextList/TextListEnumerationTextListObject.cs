namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// The text list of a text-list enumeration (TextListEnumerationObject): a row per enumeration
    /// member, ID the member and Default its value.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{5E2C8A41-7D3B-4F96-B0A5-3C1E9F8D2B67}")]
    [StorageVersion("3.5.9.0")]
    public class TextListEnumerationTextListObject : TextListObject, ITextListEnumerationTextListObject
    {
        /// <summary>
        /// A plain text list with the same languages and rows, as files of text lists hold them.
        /// </summary>
        public TextListObject GenerateCompatibleCopy()
        {
            TextListObject copy = new TextListObject(false);
            foreach (string stLanguage in Languages)
            {
                copy.AddLanguage(stLanguage);
            }
            for (int i = 0; i < Count; i++)
            {
                copy.AddRow((ITextListRow)((TextListRow)GetTextListRowAt(i)).Clone());
            }
            copy.MetaObject = MetaObject;
            return copy;
        }
    }
}
