/*
 * Pair of paths, one to a text ID and one to the text itself, exposed read-only through
 * ILocalizableTextPaths.
 */
namespace PELTELOR.ElreVia.VisualElem
{
	internal class LocalizableTextPaths: ILocalizableTextPaths
	{
		private string _stTextIDPath;
		private string _stTextPath;

		internal LocalizableTextPaths(string stTextIDPath, string stTextPath)
		{
			_stTextIDPath = stTextIDPath;
			_stTextPath = stTextPath;
		}

		public string TextIDPath
		{
			get { return _stTextIDPath; }
		}

		public string TextPath
		{
			get { return _stTextPath; }
		}
	}
}
