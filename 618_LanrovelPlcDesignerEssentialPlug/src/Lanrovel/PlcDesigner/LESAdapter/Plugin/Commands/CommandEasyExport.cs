/*
 * Provides the EASY export command in the file command category. Called with no arguments, it
 * opens an export dialog on the selected nodes; called from a script, it runs a checked export.
 * The script path shares one argument array: [0] marks the script call, [1] is handed to
 * InitExportHelper and, for lda/lfl, parsed as a device Guid, [2] is the export flag, [3] is the
 * target path, and [4] receives an error message on rejection. The flag is checked against a
 * six-row table: CheckExportInputs fills the first column and the export service's
 * InitExportHelper receives the table, after which CheckPossibleExports and ValidateLflOrLda run
 * before StartExportHelper.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Essential.Plugin;
using Lanrovel.PlcDesigner.Essential.Plugin.EasyExportImport;
using System;
using System.Linq;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
	[TypeGuid("{52342762-65F5-4D93-974A-2719F534F9D3}")]
	public class CommandEasyExport : IStandardCommand, ICommand
	{
		/// <summary>
		/// No batch arguments are produced, so ExecuteBatch with the resulting empty array takes
		/// the dialog path.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public string[] BatchCommand
		{
			get
			{
				return CommandEasyExport.BATCH_COMMAND;
			}
		}

		public Guid Category
		{
			get
			{
				return CommandEasyExport.GUID_FILECOMMANDCATEGORY;
			}
		}

		public string Description
		{
			get
			{
				return this.Name;
			}
		}

		/// <summary>
		/// Enabled only when a primary project exists and its active application is set, known to
		/// the online manager and not logged in, and the export service accepts the object Guids of
		/// the selected nodes; any exception counts as disabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				try
				{
					if (APEnvironment.Engine.Projects.PrimaryProject != null)
					{
						Guid activeApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
						if (activeApplication == Guid.Empty)
						{
							return false;
						}
						else
						{
							PELTELOR.ElreVia.Core.Online.IOnlineApplication application = APEnvironment.OnlineMgr.GetApplication(activeApplication);
							if (application == null)
							{
								return false;
							}
							if (application.IsLoggedIn)
							{
								return false;
							}
						}
						var nodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
						return ((plugin)APEnvironment.LanrovelEssential).EasyExportImportService.IsExportPossible(nodes.Select(node => node.ObjectGuid).ToArray());
					}
				}
				catch
				{
					return false;
				}
				return false;
			}
		}

		/// <summary>
		/// An empty array opens the export dialog for the current selection. Script calls must put
		/// the identifier first and supply indices up to 4, which are read and written. Any other
		/// first argument does nothing.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments.Length == 0)
			{
				var nodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
				LanrovelExportDlg lanrovelExportDlg = new LanrovelExportDlg();
				lanrovelExportDlg.Init(nodes);
				lanrovelExportDlg.ShowDialog();
				return;
			}
			if (arguments.Length != 0 && arguments[0] == IDENT_CALLED_BY_PYTHON_SCRIPT)
			{
				// Row i, column 0 holds the flag text for export kind i; column 1 is later
				// compared with "true" to see whether that kind is possible.
				String[,] PossibleExports = new String[6, 2];
				if (!CheckExportInputs(arguments, PossibleExports)) return;
				((plugin)APEnvironment.LanrovelEssential).EasyExportImportService.InitExportHelper(PossibleExports, null, arguments[1]);
				// Must run after InitExportHelper, which receives the table. Column 1 entries that
				// are still null count as not possible for a matching flag.
				if (!CheckPossibleExports(arguments, PossibleExports)) return;
				// May rewrite arguments[2] to lda or lfl, so StartExportHelper sees the chosen
				// format.
				ValidateLflOrLda(arguments);
				((plugin)APEnvironment.LanrovelEssential).EasyExportImportService.StartExportHelper(arguments, null);
				return;
			}

		}

		/// <summary>
		/// For an lda or lfl flag, this picks lda when the service allows it for the device Guid in
		/// arguments[1], and lfl otherwise. A Guid that fails to parse throws into the empty catch
		/// and leaves the flag unchanged.
		/// </summary>
		private static void ValidateLflOrLda(string[] arguments)
		{
			try
			{
				if (arguments[2] != "lda" && arguments[2] != "lfl")
				{
					return;
				}
				Guid.Parse(arguments[1]);
				var lesDeviceGuids = new[] { Guid.Parse(arguments[1]) };
				if (((plugin)APEnvironment.LanrovelEssential).EasyExportImportService.IsLdaExportPossible(lesDeviceGuids))
				{
					arguments[2] = "lda";
				}
				else
				{
					arguments[2] = "lfl";
				}

			}
			catch { }
		}

		/// <summary>
		/// Each row has one flag test: lda/lfl and devdesc, etc, ui, can match exactly, while par
		/// matches by substring. The first kind whose column 1 is not "true" and whose flag matches
		/// writes its message to arguments[4] and returns false. Example: flag "par" with
		/// PossibleExports[1,1] null gives "No parameter export possible".
		/// </summary>
		private static bool CheckPossibleExports(string[] arguments, String[,] PossibleExports)
		{
			if (PossibleExports[0, 1] != "true")
			{
				if (arguments[2] == "lda" || arguments[2] == "lfl")   // export ldf not possible and export not ldf
				{
					arguments[4] = "No lda/lfl export possible";
					return false;
				}
			}
			if (PossibleExports[1, 1] != "true" && arguments[2].Contains("par"))
			{
				arguments[4] = "No parameter export possible";
				return false;
			}
			if (PossibleExports[2, 1] != "true" && arguments[2] == "devdesc")
			{
				arguments[4] = "No device description export possible";
				return false;
			}
			if (PossibleExports[3, 1] != "true" && arguments[2] == "etc")
			{
				arguments[4] = "No etherCat export possible";
				return false;
			}
			if (PossibleExports[4, 1] != "true" && arguments[2] == "ui")
			{
				arguments[4] = "No Easy UiDesigner export possible";
				return false;
			}
			if (PossibleExports[5, 1] != "true" && arguments[2] == "can")
			{
				arguments[4] = "No CanOpen device description export possible";
				return false;
			}
			return true;
		}
		/// <summary>
		/// Fills the flag column and rejects a blank path. It then accepts the flag if the flag and
		/// any table entry contain one another: for example, "lfl" is inside "lda lfl" and "par1"
		/// contains "par". The foreach over the 2D array also visits the still-empty column 1
		/// cells, which the null check skips. An empty flag is contained in every entry and so
		/// passes here.
		/// </summary>
		private static bool CheckExportInputs(string[] arguments, String[,] PossibleExports)
		{
			PossibleExports[0, 0] = "lda lfl"; // two args one string
			PossibleExports[1, 0] = "par";
			PossibleExports[2, 0] = "devdesc";
			PossibleExports[3, 0] = "etc";
			PossibleExports[4, 0] = "ui";
			PossibleExports[5, 0] = "can";
			if (string.IsNullOrWhiteSpace(arguments[3]))  // no path parsed
			{
				arguments[4] = "Please enter a valid path";
				return false;
			}
			bool intPartParsed = false;
			foreach (String intPart in PossibleExports)
			{
				if (intPart == null) {
					continue;	
				}
				if (intPart.Contains(arguments[2]) || arguments[2].Contains(intPart))
				{
					intPartParsed = true;
				}
				
			}
			if (intPartParsed == false)   // no valid intPart parsed
			{
				arguments[4] = "No valid exportflag";
				return false;
			}
			return true;
		}			

		/// <summary>
		/// Visible everywhere except in context menus.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return null;
			}
		}

		public string Name
		{
			get
			{
				return Lanrovel.PlcDesigner.Essential.Plugin.Properties.Resources.CommandEasyExport;
			}
		}

		public void RemovedFromUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return this.LargeIcon;
			}
		}

		public string ToolTipText
		{
			get
			{
				return this.Description;
			}
		}

		private static readonly string[] BATCH_COMMAND = new string[]
		{
			"file",
			"EASY export"
		};

		private static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933fd0d8-81ea-4955-b480-24146f7ddd40}");

		/// <summary>
		/// ExecuteBatch runs the scripted export only when arguments[0] equals this text.
		/// </summary>
		public static readonly string IDENT_CALLED_BY_PYTHON_SCRIPT = "CalledByPythonScript";

	}
}
