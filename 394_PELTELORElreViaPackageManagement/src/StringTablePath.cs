/*
 * A path looked up in the package's string table on every access, wrapping the found text in a new
 * Path each time.
 */
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class StringTablePath : AbstractLocalizedPath
	{
		private string _stId;
		private readonly Package _package;

		internal StringTablePath(string stId, Package package)
		{
			if (stId == null)
			{
				throw new ArgumentNullException(nameof(stId));
			}

			if (package == null)
			{
				throw new ArgumentNullException(nameof(package));
			}

			_stId = stId;
			_package = package;
		}

		public override IPath LocalizedPath => new Path(_package.StringTable.GetLocalizedString(_stId), _package);

		public override CultureInfo[] DefinedCultures => _package.StringTable.GetDefinedCultures(_stId);

		public override IPath GetLocalizedPath(CultureInfo culture)
		{
			return new Path(_package.StringTable.GetLocalizedString(_stId, culture), _package);
		}

		public override IPath NeutralPath => new Path(_package.StringTable.GetNeutralString(_stId), _package);

		/// <summary>
		/// The getter adds back the "$" that Create stripped, but the setter stores its value as
		/// given, so it takes the bare id: setting "10" reads back as "$10".
		/// </summary>
		public override string Id
		{
			get => "$" + _stId;
			set => _stId = value;
		}

		public override string ToString()
		{
			return Id;
		}
	}
}
