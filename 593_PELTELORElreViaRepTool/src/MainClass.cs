/*
 * Enables assembly shadow copying for the current domain, then runs the report tool.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Texts;
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.RepTool
{
	/// <summary>
	/// Main class of the program
	/// </summary>
	public static class MainClass
	{
		[STAThread]
		static int Main(string[] args)
		{
            AppDomain.CurrentDomain.SetShadowCopyFiles();
            // The returned int becomes the process exit code.
            return RepTool.RunRepTool();
		}
	}
}
