using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
	/// <summary>
	/// Describes the iterface of a single visu element 
	/// </summary>
	internal class VisualElementInterface : IVisualElementInterface
	{
		public const int INTERFACE_VERSION = 0;
		public const int HIGHESTOBFUSCATINGVALUEUPPERCASE = 1;
		public const int HIGHESTOBFUSCATINGVALUELOWERCASE = 2;

		private Dictionary<string, string> _elementInterfaceIdentifiers;
		private string _stInterfaceVersion = string.Empty;
		private string _stHighestObfuscatingValueUppercase = string.Empty;
		private string _stHighestObfuscatingValueLowercase = string.Empty;

		/// <summary>
		/// Constructor to create new empty interface.
		/// </summary>
		public VisualElementInterface()
		{
		}

		/// <summary>
		/// Parses the given list of entries: element_identifier : identifier : identifier_from_repository.
		/// <para>The element_identifier is the name of the visu element/container in the template file.
		/// The second identifier is used for a plain element, the third one for an obfuscated element.</para>
		/// <para>The first three entries declare the version of the visu element/container interface and the 
		/// upper and lower case highest Obfuscating value.</para>
		/// </summary>
		internal void LoadFromComment (string stSignName, string stComment, bool bObfuscated)
		{
			// Every load replaces the table, so identifiers from an earlier comment never carry
			// over to this one.
			_elementInterfaceIdentifiers = new Dictionary<string, string>();

			// Splitting on both CR and LF turns a CRLF line break into an empty entry, which the
			// empty-string check below skips.
			string [] entries = stComment.Split(new char[] {'\r', '\n'});
			int iEntry = 0;
			foreach (string entry in entries)
			{
				if (entry != null && !string.IsNullOrEmpty(entry))
				{
					// The first three non-empty lines are header lines, in a fixed order:
					// interface version, highest uppercase value, highest lowercase value.
					if (iEntry < 3)
					{
						// Only the part after the first colon is kept, so "Version:3" yields "3";
						// a header line without a colon throws IndexOutOfRangeException.
						string[] entryParts = entry.Split(new char[] {':'});
						switch (iEntry)
						{
							case 0:
								_stInterfaceVersion = entryParts[1];
								break;
							case 1:
								_stHighestObfuscatingValueUppercase = entryParts[1];
								break;
							case 2:
								_stHighestObfuscatingValueLowercase = entryParts[1];
								break;
						}
						iEntry++;
					}
					else
					{
						string [] splitEntries = entry.Split(new char [] {':'});
						// Identifier lines must have exactly two colons, as in "Name:Plain:Repo";
						// anything else rejects the whole comment.
						if (splitEntries.Length != 3)
						{
							throw new InvalidTypeTableEntryException(stSignName, stComment);
						}
						string stName = splitEntries[0].Trim();
						string stObfuscatedName = splitEntries[1].Trim();
						string stObfuscatedNameFromRepo = splitEntries[2].Trim();
						string stExistingEntry;
						// A repeated name is accepted only if it maps to the same target, compared
						// case-insensitively; a conflicting mapping throws.
						if (_elementInterfaceIdentifiers.TryGetValue(stName, out stExistingEntry))
						{
							if (!(bObfuscated ? stObfuscatedNameFromRepo : stObfuscatedName).Equals(stExistingEntry, StringComparison.OrdinalIgnoreCase))
							{
								throw new DuplicateTypeTableEntryException(stSignName, stName);
							}
						}
						// On an accepted duplicate the first mapping stays, so a second line that
						// differs only in case does not replace it.
						if (!_elementInterfaceIdentifiers.ContainsKey(stName))
						{
							_elementInterfaceIdentifiers.Add(stName, bObfuscated? stObfuscatedNameFromRepo : stObfuscatedName);
						}
					}
				}
			}
		}

		#region IElementIterface implementation

		/// <summary>
		/// see <see cref="PELTELOR.ElreVia.IECCodeConverter.IVisualElementInterface.ElementInterfaceIdentifiers"/>
		/// </summary>
		public Dictionary<string, string> ElementInterfaceIdentifiers
		{
			// This is null until LoadFromComment has run.
			get {return _elementInterfaceIdentifiers; }
		}

		/// <summary>
		/// see <see cref="PELTELOR.ElreVia.IECCodeConverter.IVisualElementInterface.ElementInterfaceDecl"/>
		/// </summary>
		public string ElementInterfaceDecl
		{
			get {return string.Empty; }
		}

		/// <summary>
		/// see <see cref="PELTELOR.ElreVia.IECCodeConverter.IVisualElementInterface.ElementInterfaceImpl"/>
		/// </summary>
		public string ElementInterfaceImpl
		{
			get {return string.Empty; }
		}

		/// <summary>
		/// see <see cref="PELTELOR.ElreVia.IECCodeConverter.IVisualElementInterface.InterfaceVersion"/>
		/// </summary>
		public string InterfaceVersion
		{
			get {return _stInterfaceVersion; }
		}

		/// <summary>
		/// see <see cref="PELTELOR.ElreVia.IECCodeConverter.IVisualElementInterface.HighestObfuscatingValueUppercase"/>
		/// </summary>
		public string HighestObfuscatingValueUppercase
		{
			get {return _stHighestObfuscatingValueUppercase; }
		}

		/// <summary>
		/// see <see cref="PELTELOR.ElreVia.IECCodeConverter.IVisualElementInterface.HighestObfuscatingValueLowercase"/>
		/// </summary>
		public string HighestObfuscatingValueLowercase
		{
			get {return _stHighestObfuscatingValueLowercase; }
		}

		#endregion
	}
}
