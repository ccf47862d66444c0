using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities;

using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.OnlineHelp.Properties;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.OnlineHelp
{
	/// <summary>
	/// Standard Command object for opening additional help files
	/// </summary>
	[TypeGuid("{5AFC9DF7-CA9C-48E8-B580-B62FC3321CE8}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_3rd_party_help.htm")]
	public class AdditionalHelpCommand : IStandardCommand
	{
		/// <summary>
		/// The lookup result is cached for the whole process. After the first call, adding or
		/// removing .chm files has no effect until restart, and InvalidateCachedFolders does not
		/// reset these fields.
		/// </summary>
		private static bool s_bHasCheckedAdditionalOldschoolHelp = false;
		private static bool s_bIsAvailableAdditionalOldschoolHelp = false;
		private static string s_stOldschoolHelpFolder = string.Empty;

		/// <summary>
		/// Lower-cased help files that ship with the product. Any other .chm in the help folder
		/// counts as third-party help, so a new shipped file must be added here or it will enable
		/// the command.
		/// </summary>
		private static readonly List<string> s_lstKnownOldschoolHelpFiles = new List<string>
		{
			"elrevia.chm".ToLower(),
			"elrevia_automation_server.chm".ToLower(),
			"ELREVIA_Memory_Tools.chm".ToLower(),
			"ELREVIA_Safety.chm".ToLower(),
			"ELREVIA_Safety_NetVars.chm".ToLower(),
			"ELREVIA_Safety_PROFIsafe_FDevice.chm".ToLower(),
			"elrevia_security_agent.chm".ToLower(),
			"elrevia_softmotion.chm".ToLower(),
			"elrevia_softmotion_light.chm".ToLower(),
			"CommFB.chm".ToLower(),
			"core_EtherCAT_Configuration_Editor.chm".ToLower(),
			"core_EthernetIP_Configuration_Editor.chm".ToLower(),
			"core_ProfinetIO_Configuration_Editor.chm".ToLower(),
			"core_visualization.chm".ToLower(),
			"EtherCATStack.chm".ToLower(),
			"EtherNetIP Services.chm".ToLower(),
			"IoDrvCIFXProfinetIRT.chm".ToLower(),
			"IODrvEtherCATDriver.chm".ToLower(),
			"IoDrvProfinet.chm".ToLower(),
			"ProfinetCommon.chm".ToLower(),
			"ProfinetDeviceConfig.chm".ToLower(),
			"ScriptEngine.chm".ToLower(),
			"ScriptEngine_ApplicationComposer.chm".ToLower(),
			"ScriptEngine_Communication.chm".ToLower(),
			"ScriptEngine_VisualizationSupport.chm".ToLower(),
			"SM3_Basic.chm".ToLower(),
			"SM3_CNC.chm".ToLower(),
			"SM3_CNC_Visu.chm".ToLower(),
			"SM3_Error.chm".ToLower(),
			"SM3_Robotics.chm".ToLower(),
			"SM3_Transformation.chm".ToLower(),
			"SML_Basic.chm".ToLower()
		};

		#region ICommand Members

		/// <summary>
		/// Creates default Strings to execute the command in batch mode.
		/// </summary>
		/// <returns>An empty array, the command takes no batch arguments.</returns>
		public string[] CreateBatchArguments()
		{
			return Array.Empty<string>();
		}

		/// <summary>
		/// Gets the command's category.
		/// </summary>
		public Guid Category => Common.GUID_HELPCOMMANDCATEGORY;

		/// <summary>
		/// Gets the string that will be displayed in the user interface
		/// </summary>
		public string Name => Resources.AdditionalHelpCommand_Name;

		/// <summary>
		/// Gets the (one line) description string that will be displayed in the status line
		/// </summary>
		public string Description => Resources.AdditionalHelpCommand_Description;

		/// <summary>
		/// Gets the (one line) string that will be displayed as a tool tip when the command is represented as a button.
		/// </summary>
		public string ToolTipText
		{
			get
			{
				// Calling this getter can run the folder scan the first time, because it shares
				// the cache with Enabled.
				if (!HasAdditionalOnlineHelp(out _))
				{
					return Resources.AdditionalHelpCommand_Name_Disabled;
				}
				return Resources.AdditionalHelpCommand_Name;
			}
		}

		/// <summary>
		/// Gets wether or not the command is enabled.
		/// </summary>
		public bool Enabled
		{
			// The command is enabled only when a help folder holds at least one .chm that is not
			// on the known list.
			get { return HasAdditionalOnlineHelp(out _); }
		}

		/// <summary>
		/// Gets the 16x16 icon.
		/// </summary>
		/// <value>The icon.</value>
		public Icon SmallIcon => Resources.ContentsSmall;

		/// <summary>
		/// Gets the 32x32 icon.
		/// </summary>
		/// <value>The icon.</value>
		public Icon LargeIcon => SmallIcon;

		/// <summary>
		/// This command is called after adding it to the user interface.
		/// </summary>
		public void AddedToUI()
		{
			//Do nothing
		}

		/// <summary>
		/// This command is called after remove it from the user interface.
		/// </summary>
		public void RemovedFromUI()
		{
			//Do nothing
		}

		/// <summary>
		/// Batch command to execute a command
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "help", "additional" };

		/// <summary>
		/// Gets the batch command.
		/// </summary>
		/// <value>The batch command.</value>
		public string[] BatchCommand => BATCH_COMMAND;

		/// <summary>
		/// Gets a value indicating whether this instance is visible.
		/// </summary>
		/// <value><c>true</c> unless shown in a context menu.</value>
		public bool IsVisible(bool isContextMenu)
		{
			if (isContextMenu)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Executes a command
		/// </summary>
		/// <param name="arguments">Arguments for command</param>
		/// <exception cref="ArgumentNullException">Arguments must not be <c>null</c></exception>
		/// <exception cref="BatchTooManyArgumentsException">Too many arguments</exception>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException(nameof(arguments));
			}

			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			// When no extra help is found, the call silently does nothing, the same as the
			// disabled command.
			if (HasAdditionalOnlineHelp(out string stLocation))
			{
				Common.OpenOldschoolHelpFolder(stLocation);
			}
		}

		#endregion

		/// <summary>
		/// The check writes to static fields, so every instance shares one result. There are no
		/// locks, so two first calls running at once may both scan.
		/// </summary>
		[SuppressMessage("Critical Code Smell", "S2696:Instance members should not write to \"static\" fields", Justification = "<Pending>")]
		private bool HasAdditionalOnlineHelp(out string stLocation)
		{
			stLocation = s_stOldschoolHelpFolder;
			// A cached negative result also returns the empty folder that was stored on the failed
			// pass.
			if (s_bHasCheckedAdditionalOldschoolHelp)
			{
				return s_bIsAvailableAdditionalOldschoolHelp;
			}
			// The cache is reset before the scan. If the scan throws, the finally block still
			// marks the check as done, so the command stays disabled and the exception reaches the
			// caller.
			s_bIsAvailableAdditionalOldschoolHelp = false;
			s_stOldschoolHelpFolder = string.Empty;
			try
			{
				// The localized product .chm folder is searched first. The OEM fallback .chm
				// folder is searched only when the first folder has no extra files.
				if (IsOldschoolHelpInFolder(Common.GetOnlineHelpRootChm(out _), out stLocation))
				{
					s_bIsAvailableAdditionalOldschoolHelp = true;
					s_stOldschoolHelpFolder = stLocation;
					return s_bIsAvailableAdditionalOldschoolHelp;
				}

				if (IsOldschoolHelpInFolder(Common.OnlineHelpFallbackRootChm, out stLocation))
				{
					s_bIsAvailableAdditionalOldschoolHelp = true;
					s_stOldschoolHelpFolder = stLocation;
					return s_bIsAvailableAdditionalOldschoolHelp;
				}
			}
			finally
			{
				s_bHasCheckedAdditionalOldschoolHelp = true;
			}
			return s_bIsAvailableAdditionalOldschoolHelp;
		}

		/// <summary>
		/// Returns true when the folder of the given root file contains a top-level .chm whose
		/// lowercase name is not on the known list. Subfolders are ignored. The out directory is
		/// set even when the method returns false.
		/// </summary>
		private static bool IsOldschoolHelpInFolder(string stOldschoolRootFile, out string stOldschoolHelpDirectory)
		{
			stOldschoolHelpDirectory = string.Empty;
			if (string.IsNullOrEmpty(stOldschoolRootFile))
			{
				return false;
			}
			stOldschoolHelpDirectory = LongPath.GetDirectoryName(stOldschoolRootFile);
			if (!LongPathDirectory.Exists(stOldschoolHelpDirectory))
			{
				return false;
			}
			string[] rgstFiles = LongPathDirectory.GetFiles(stOldschoolHelpDirectory, "*.chm", System.IO.SearchOption.TopDirectoryOnly);
			foreach (var stFile in rgstFiles)
			{
				// File names are lower-cased before lookup, so "SM3_Basic.CHM" matches the known
				// entry "sm3_basic.chm".
				if (!s_lstKnownOldschoolHelpFiles.Contains(LongPath.GetFileName(stFile.ToLower())))
				{
					return true;
				}
			}

			return false;
		}
	}
}
