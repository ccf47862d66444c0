/*
 * Provides one shared marker object that the sender combo boxes place before the GVL names to
 * stand for file import, shown with a localized caption. Also resolves a possibly relative file
 * name against a project path.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Reporting;

namespace PELTELOR.ElreVia.NVLObject
{
	internal class ImportFromFileItem
	{
		private static ImportFromFileItem s_ImportFromFileItem;
		private ImportFromFileItem()			
		{
		}

		static ImportFromFileItem()
		{
			s_ImportFromFileItem = new ImportFromFileItem();
		}

		public static ImportFromFileItem Singleton()
		{
			return s_ImportFromFileItem;
		}

		public override string ToString()
		{
			return APEnvironment.Engine.ResourceManager.GetString(
				typeof(Strings), "ImportFromFile");
		}

		/// <summary>
		/// A relative name is joined to stFullPath's directory: "net.gvl" with
		/// "D:\work\plc.project" gives "D:\work\net.gvl". Rooted names are kept as they are, and
		/// bWithFileName false returns only the directory.
		/// </summary>
		public static string GetAbsolutePath
		(
			string stFileName,
			string stFullPath,
			bool bWithFileName
		)
		{
			if(!System.IO.Path.IsPathRooted(stFileName))
			{
				string stResult = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(stFullPath),stFileName);
				if(bWithFileName) //default
					return stResult;
				else //no file
					return System.IO.Path.GetDirectoryName(stResult);
			}
			else
			{												
				if(bWithFileName)
					return stFileName;
				else
					return System.IO.Path.GetDirectoryName(stFileName);
			}
		}
	}
}
