using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Microsoft.Win32;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Commands
{
	/// <summary>
	/// Tool-menu command that starts the package manager whose executable path is read from the
	/// registry; it is hidden in context menus and disabled when no executable is found.
	/// </summary>
	[TypeGuid("{B0A724A7-66CD-47F3-8126-DAA3C1AF0A9A}")]
	public class ViewEasyPackageManager : IStandardCommand
	{				
		#region IStandardCommand Members

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] {};
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public void AddedToUI()
		{}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public string[] BatchCommand 
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public Guid Category 
		{
			get { return GUID_TOOLCOMMANDCATEGORY; }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public string Description 
		{
			get { return Properties.Resources.EasyPackageManagerDesc; }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public bool Enabled 
		{
			// The registry lookup and file check run on every query of this property, so an
			// install or uninstall is picked up without restarting.
			get { return !string.IsNullOrEmpty(GetPackageManagerPath()); }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			string path = GetPackageManagerPath();
			// A null path means neither registry key gave an existing file, and the command then
			// does nothing.
			if(path != null)
			{
				Process proc = new Process();
				ProcessStartInfo pi = new ProcessStartInfo(path);
				// Shell execution is off, so the path must name an executable file, not a document
				// or URL.
				pi.UseShellExecute = false;
				pi.RedirectStandardError = true;
				proc.StartInfo=pi;
				proc.Start();
				// Close only releases this handle to the started process; the package manager
				// keeps running.
				proc.Close();
			}
		}

		private string GetPackageManagerPath()
		{
			// The 32-bit registry view is tried first, then the native key; a value that is not a
			// string counts as missing.
			string installKey = @"SOFTWARE\WOW6432Node\Lanrovel\PackageManager";
			string cntgPath = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + installKey,
				"ExePath", null) as string;			
			if(cntgPath == null)
			{
				installKey = @"SOFTWARE\Lanrovel\PackageManager";
				cntgPath = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + installKey,
					"ExePath", null) as string;
			}
			// A registered path whose file no longer exists is treated like no install at all.
			if(cntgPath != null && File.Exists(cntgPath))
				return cntgPath;

			return null;
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if(bContextMenu)
				return false;
			return true;
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public System.Drawing.Icon LargeIcon 
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public string Name 
		{
			get { return Properties.Resources.EasyPackageManager; }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public void RemovedFromUI()
		{}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public System.Drawing.Icon SmallIcon 
		{
			get { return Properties.Resources.PackageManager_16x16; }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public string ToolTipText 
		{
			get { return Description; }
		}

		#endregion

		private static readonly string[] BATCH_COMMAND = new string[] { "installation", "EASY Package Manager" };
		private static readonly Guid GUID_TOOLCOMMANDCATEGORY = new Guid("{5d307819-752a-4ea4-bcac-d96d23491133}");
	}
}
