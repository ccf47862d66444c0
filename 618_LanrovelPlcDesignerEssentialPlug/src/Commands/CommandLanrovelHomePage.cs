using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Commands
{
	/// <summary>
	/// Help-menu command that opens the vendor homepage in the default browser; it is always
	/// enabled and hidden in context menus.
	/// </summary>
	[TypeGuid("{35A1E5CA-EAFC-4747-A1A1-3159B4084B49}")]
	public class CommandLanrovelHomePage : IStandardCommand
	{
		private static readonly Guid GUID_HELPCOMMANDCATEGORY = new Guid("{ab91ad5b-a221-457b-b0a7-04dec62342cb}");
		private static readonly string[] BATCH_COMMAND = new string[] {"help", "Lanrovel homepage"};
		private static readonly string LANROVEL_HOMEPAGE = "http://www.vendor.example";
		
		/// <summary>
		/// Constructor
		/// </summary>
		public CommandLanrovelHomePage()
		{}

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
			get { return GUID_HELPCOMMANDCATEGORY; }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public string Description 
		{
			get { return Properties.Resources.LanrovelHomePage; }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public bool Enabled 
		{
			get { return true; }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			// Relies on the shell opening the URL in the registered browser; no process handle is
			// kept.
			Process.Start(LANROVEL_HOMEPAGE);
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
			// No icon is supplied, so the menu entry shows text only.
			get { return null; }
		}

		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public string Name 
		{
			get { return Properties.Resources.LanrovelHomePage; }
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
			get { return null; }
		}
		
		/// <summary>
		/// Documented in interface ICommand
		/// </summary>
		public string ToolTipText 
		{
			get { return Properties.Resources.LanrovelHomePage; }
		}

		#endregion
	}
}
