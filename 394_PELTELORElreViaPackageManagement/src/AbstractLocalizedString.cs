/*
 * Abstract base for display strings that are either literal text or string-table references;
 * Create chooses the kind by a leading "$".
 */
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal abstract class AbstractLocalizedString : ILocalizedString2
	{
		#region ILocalizedString Members
		public abstract string LocalizedString { get; }

		public abstract CultureInfo[] DefinedCultures { get; }
		#endregion

		#region IAbstractLocalizedString Members

		public abstract string GetLocalizedString(CultureInfo culture);

		public abstract string NeutralString { get; }
		#endregion

		#region IPackageDesignEntity Members
		public abstract string Id { get; }
		#endregion

		/// <summary>
		/// The invariant lookup throws XmlSchemaException for an id absent from the table, so "$99"
		/// without entry 99 fails here, while "Hello" simply becomes a FixedString.
		/// </summary>
		internal static ILocalizedString Create(string stValue, StringTable stringTable)
		{
			if (stValue == null)
			{
				throw new ArgumentNullException(nameof(stValue));
			}

			if (stValue.StartsWith("$"))
			{
				StringTableString stString =
					new StringTableString(stValue.Substring(1), stringTable);

				/* Ensures to have an defined string id */
				stString.GetLocalizedString(CultureInfo.InvariantCulture);
				return stString;
			}
			else
			{
				return new FixedString(stValue);
			}
		}
	}
}
