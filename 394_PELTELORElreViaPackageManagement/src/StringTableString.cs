/*
 * A string read from a StringTable by id on every access; an id missing from the table makes each
 * lookup throw XmlSchemaException.
 */
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class StringTableString : AbstractLocalizedString
	{
		private string _stId;
		private readonly StringTable _stringTable;

		internal StringTableString(string stId, StringTable stringTable)
		{
			if (stId == null)
			{
				throw new ArgumentNullException(nameof(stId));
			}

			if (stringTable == null)
			{
				throw new ArgumentNullException(nameof(stringTable));
			}

			_stId = stId;
			_stringTable = stringTable;
		}

		public override CultureInfo[] DefinedCultures => _stringTable.GetDefinedCultures(_stId);

		/// <summary>
		/// Uses the current thread's UI culture, falling back through parent cultures to the
		/// neutral text; for de-AT with only de stored, it returns the de text.
		/// </summary>
		public override string LocalizedString => _stringTable.GetLocalizedString(_stId);

		public override string GetLocalizedString(CultureInfo culture)
		{
			return _stringTable.GetLocalizedString(_stId, culture);
		}

		public override string NeutralString => _stringTable.GetNeutralString(_stId);

		public override string Id => "$" + _stId;

		public override string ToString()
		{
			return Id;
		}
	}
}
