using System;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Documents;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.ApplicationObject
{
	#region Helper class
	internal abstract class Helper
	{
		/// <summary>
		/// With no args the resource text is returned as is, so braces in it stay literal; with
		/// args, String.Format throws FormatException if the text has more placeholders than args
		/// supplied.
		/// </summary>
		public static string I18N(string st, params object[] args)
		{
			if (args == null || args.Length == 0)
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
			else
				return System.String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st), args);
		}
	}
	#endregion
}
