/*
 * A literal path: wraps one Path built at construction and returns it for every culture, with no
 * defined cultures.
 */
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class FixedPath : AbstractLocalizedPath
	{
		private readonly IPath _path;

		internal FixedPath(string st, Package package)
		{
			if (st == null)
			{
				throw new ArgumentNullException(nameof(st));
			}

			_path = new Path(st, package);
		}

		public override IPath LocalizedPath => _path;
		public override CultureInfo[] DefinedCultures => new CultureInfo[0];
		public override IPath GetLocalizedPath(CultureInfo culture) => _path;
		public override IPath NeutralPath => _path;

		/// <summary>
		/// Id is the wrapped path's archive path; the setter's cast holds because the constructor
		/// always stores a Path.
		/// </summary>
		public override string Id
		{
			get => _path.ArchivePath;
			set => ((Path)_path).ArchivePath = value;
		}

		public override string ToString()
		{
			return Id;
		}
	}
}
