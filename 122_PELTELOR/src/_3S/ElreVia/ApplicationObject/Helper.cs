/*
 * Looks up a localized string by key from the engine's resource manager for the Strings type, and
 * formats it with any given arguments.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationObject
{
	#region Helper class
	internal abstract class Helper
	{
		public static string I18N(string st, params object[] args)
		{
			// With null or no arguments, the text is returned unformatted, so its braces are not
			// read as placeholders. Otherwise String.Format fills them, e.g. "{0} apps" with 3
			// gives "3 apps".
			if (args == null || args.Length == 0)
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
			else
				return System.String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st), args);
		}
	}
	#endregion
}
