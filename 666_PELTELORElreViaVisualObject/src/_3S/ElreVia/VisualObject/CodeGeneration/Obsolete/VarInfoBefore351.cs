/*
 * Keeps a variable's attributes as string pairs in a CaseInsensitiveHashtable and overrides the
 * attribute add, lookup and enumeration of VarInfo with it.
 */
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Variableninfo mit Attributen, deren Namen ohne Beachtung der Groß-/Kleinschreibung verglichen werden.
	/// </summary>
	public class VarInfoBefore351 : VarInfo
	{
		private Hashtable attributes = new CaseInsensitiveHashtable();

		public override void AddAttribute(string attr, string attrValue)
		{
			if (attr == null)
				throw new System.ArgumentNullException("attr");
			// The indexer adds a new key or overwrites the value of an existing one, so a repeated
			// attribute keeps its last value instead of throwing.
			attributes[attr] = attrValue;
		}

		public override string GetAttributeValue(string attr)
		{
			// A missing attribute yields null, because the Hashtable indexer returns null for
			// absent keys.
			return (string)attributes[attr];
		}

		public override IEnumerable<KeyValuePair<string, string>> AttributesEnumeration
		{
			get
			{
				// Pairs come out in hashtable order, which need not match the order they were
				// added.
				foreach (DictionaryEntry de in attributes)
				{
					yield return new KeyValuePair<string, string>((string)de.Key, (string)de.Value);
				}
			}
		}
	}
}
