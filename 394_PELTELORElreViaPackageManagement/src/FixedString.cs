/*
 * A literal string: returns the same text for every culture, reports no defined cultures, and uses
 * the text itself as its Id.
 */
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class FixedString : AbstractLocalizedString
	{
		private string _st;

		internal FixedString(string st)
		{
			if (st == null)
			{
				throw new System.ArgumentNullException(nameof(st));
			}
			_st = st;
		}

		public override string LocalizedString => _st;
		public override CultureInfo[] DefinedCultures => new CultureInfo[0];
		public override string GetLocalizedString(CultureInfo culture) => _st;
		public override string NeutralString => _st;
		/// <summary>
		/// Id is the text itself, with no "$" prefix.
		/// </summary>
		public override string Id => _st;
		public override string ToString()
		{
			return Id;
		}
	}
}
