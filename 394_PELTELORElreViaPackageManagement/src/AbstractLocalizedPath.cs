/*
 * Abstract base for package paths that are either literal or string-table references; Create
 * chooses the kind by a leading "$".
 */
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal abstract class AbstractLocalizedPath : ILocalizedPath2
	{
		#region ILocalizedPath Members
		public abstract IPath LocalizedPath { get; }
		public abstract CultureInfo[] DefinedCultures { get; }
		#endregion

		#region IAbstractLocalizedPath Members
		public abstract IPath GetLocalizedPath(CultureInfo culture);

		public abstract IPath NeutralPath { get; }
		#endregion

		#region IPackageDesignEntity Members
		public abstract string Id { get; set; }
		#endregion

		/// <summary>
		/// A null value throws. "$10" yields a StringTablePath with id "10", which is resolved once
		/// under the invariant culture with the result discarded; "bin" yields a FixedPath.
		/// </summary>
		internal static ILocalizedPath Create(string stValue, Package package)
		{
			if (stValue == null)
			{
				throw new ArgumentNullException(nameof(stValue));
			}

			if (stValue.StartsWith("$"))
			{
				StringTablePath stPath =
					new StringTablePath(stValue.Substring(1), package);

				/* Ensures to have an defined string id */
				stPath.GetLocalizedPath(CultureInfo.InvariantCulture);
				return stPath;
			}
			else
			{
				return new FixedPath(stValue, package);
			}
		}
	}
}
