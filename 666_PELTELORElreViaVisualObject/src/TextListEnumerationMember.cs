
/*
 * Read-only holder for one text list entry used as an enumeration member, with all values fixed at
 * construction.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	internal class TextListEnumerationMember
	{
		internal TextListEnumerationMember(string name, string value, string documentation, string comment, string texts)
		{
			Name = name;
			Value = value;
			Documentation = documentation;
			Comment = comment;
			LanguageTexts = texts;
		}

		internal string Name
		{
			get;
		}

		internal string Value
		{
			get;
		}

		internal string Documentation
		{
			get;
		}

        internal string Comment
        {
            get;
        }

        internal string LanguageTexts
        {
            get;
        }
	}
}
