/*
 * Generates the runtime system files of a library project, the M4 interface file and the C stub
 * file. In the UI, CreateBatchArguments shows a dialog, stores its choices as user options and
 * encodes them as "Key=Value" strings. ExecuteBatch decodes those strings through
 * ParseBatchArguments, or uses defaults when none are given, and then builds the project. It hands
 * the resulting compile context and its signatures to an RTS component exporter. Its messages go
 * to a lazily created category that is shared by all instances and cleared before each export.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.BuildCommands;

namespace _3S.ElreVia.BuildCommands
{
	#region Message Category
	/// <summary>
	/// Message category, Messages that belong to the generation of the runtime system files.
	/// </summary>
	[TypeGuid("{B89B1364-9731-4a22-98BB-52CBC02C3BB1}")]
	public class GenerateFilesMessageCategory : IMessageCategory
	{
		#region IMessageCategory Member
		/// <summary>
		/// Display text of the category under which the generator's messages are grouped in the
		/// message storage.
		/// </summary>
		public string Text
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GernerateExtLibCategory_Text");
			}
		}

		public System.Drawing.Icon Icon
		{
			get
			{
				return null;
			}
		}
		#endregion

	}
	#endregion

	#region GenerateExtLibM4 Command
	/// <summary>
	/// Generate the runtime system files (M4 interface file and C stub file) of the library project.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_generate_runtime_system_files.htm")]
	[AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/generate_runtime_system_files.htm")]
	[TypeGuid("{5EC8443B-9818-42dd-A488-C56CEAA16835}")]
	public class GenerateExtLibM4 : IStandardCommand
	{
		#region Construction
		public GenerateExtLibM4()
		{
		}
		#endregion

		#region IUIElement  Members

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
		#endregion

		#region IBatchable  Members

		/// <summary>
		/// Returns null when the dialog is cancelled; otherwise it returns one "Key=Value" string
		/// per option, which ExecuteBatch reads back. No CAA argument is produced here.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			string projectPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
			string defaultDir = Path.GetDirectoryName(projectPath);
			string projectName = Path.GetFileNameWithoutExtension(projectPath);

			GenerateRtsFilesDialog dialog = new GenerateRtsFilesDialog();
			// The dialog starts from the project's folder and file name and the last saved user
			// options, so a second run offers the previous choices.
			dialog.Initialize(defaultDir, projectName,
				UserOptions.GenerateM4InterfaceFile,
				UserOptions.GenerateCStubFile,
				UserOptions.ExportLibTypes,
				UserOptions.UseOriginalTypeNames);
			DialogHelper.RestoreStateWithPosition(dialog, GenerateRtsFilesDialog.STATE_GUID);

			if (dialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
			{
				return null;
			}

			DialogHelper.StoreState(dialog, GenerateRtsFilesDialog.STATE_GUID);

			// The options are persisted only after OK, so they become the dialog's defaults next
			// time.
			UserOptions.SetGenerateM4InterfaceFile(dialog.GenerateM4);
			UserOptions.SetGenerateCStubFile(dialog.GenerateC);
			UserOptions.SetExportLibTypes(dialog.ExportLibTypes);
			UserOptions.SetUseOriginalTypeNames(dialog.UseOriginalTypeNames);

			LList<string> args = new LList<string>();

			args.Add(ArgumentPath + "=" + dialog.Directory);
			args.Add(ArgumentName + "=" + dialog.ProjectName);
			// bool values are formatted as "True" or "False", the exact spellings that
			// ParseBoolParameter accepts.
			args.Add(string.Format("{0}={1}", ArgumentM4, dialog.GenerateM4));
			args.Add(string.Format("{0}={1}", ArgumentC, dialog.GenerateC));
			args.Add(string.Format("{0}={1}", ArgumentExportLibTypes, dialog.ExportLibTypes));
			args.Add(string.Format("{0}={1}", ArgumentUseOriginalTypeNames, dialog.UseOriginalTypeNames));

			return args.ToArray();
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateExtLibM4_Description");
			}
		}
		#endregion

		#region ICommand Members
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu && BuildCommandHelper.PrimaryProjectIsLibrary;
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateExtLibM4_Name");
			}
		}

		public bool Enabled
		{
			get
			{
				return APEnvironment.Engine.Projects.PrimaryProject != null;
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive: "true" or "1" throws, with the whole assignment in
		/// the message.
		/// </summary>
		private bool ParseBoolParameter(string stSingleParameterAssignment, string stRValue)
		{
			switch (stRValue)
			{
				case "False":
					return false;
				case "True":
					return true;
				default:
					throw new ArgumentException("invalid argument: " + stSingleParameterAssignment);
			}
		}

		/// <summary>
		/// Applies each "Key=Value" argument to its out parameter and throws on unknown keys. Keys
		/// not present keep the defaults set first, so Path and Name stay null unless given.
		/// </summary>
		private void ParseBatchArguments(string[] arguments, out string stProjectDir, out string stProjectName, out bool bGenerateM4,
			out bool bGenerateC, out bool bUseCAAGuidelines, out bool bExportLibTypes, out bool bUseOriginalTypeNames)
		{
			// These defaults match the ones in ExecuteBatch: M4 on, everything else off.
			stProjectDir = null; stProjectName = null; bGenerateM4 = true; bGenerateC = false; bUseCAAGuidelines = false; bExportLibTypes = false; bUseOriginalTypeNames = false;

			foreach (string argument in arguments)
			{
				// A value that itself contains '=' splits into more than two parts and is
				// rejected, as is an argument without '='.
				string[] args = argument.Split(new char[] { '=' });
				if (args.Length != 2)
				{
					throw new ArgumentException("incomplete argument: {0}", argument);
				}

				// Keys are compared case-sensitively against the Argument constants below.
				switch (args[0])
				{
					case ArgumentPath:
						stProjectDir = args[1];
						break;
					case ArgumentName:
						stProjectName = args[1];
						break;
					case ArgumentM4:
						bGenerateM4 = ParseBoolParameter(argument, args[1]);
						break;
					case ArgumentC:
						bGenerateC = ParseBoolParameter(argument, args[1]);
						break;
					case ArgumentCAA:
						bUseCAAGuidelines = ParseBoolParameter(argument, args[1]);
						break;
					case ArgumentExportLibTypes:
						bExportLibTypes = ParseBoolParameter(argument, args[1]);
						break;
					case ArgumentUseOriginalTypeNames:
						bUseOriginalTypeNames = ParseBoolParameter(argument, args[1]);
						break;
					default:
						throw new NotSupportedException(string.Format("m4 export parameter not supported: {0}", argument));
				}
			}
		}

		/// <summary>
		/// Keys of the batch argument strings, shared by CreateBatchArguments and
		/// ParseBatchArguments.
		/// </summary>
		private const string ArgumentPath = "Path";
		private const string ArgumentName = "Name";
		private const string ArgumentM4 = "M4";
		private const string ArgumentC = "C";
		/// <summary>
		/// Besides being a batch key, this prefix on the project name switches CAA guidelines on in
		/// ExecuteBatch.
		/// </summary>
		private const string ArgumentCAA = "CAA";
		private const string ArgumentExportLibTypes = "ExportLibTypes";
		private const string ArgumentUseOriginalTypeNames = "UseOriginalTypeNames";

		private static readonly string[] BATCH_COMMAND = new string[] { "project", "generateextlibm4" };

		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification="Will be fixed with FENVAVEL-77832")]
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}

			// Both defaults require a primary project; a null one fails here.
			string defaultDir = Path.GetDirectoryName(APEnvironment.Engine.Projects.PrimaryProject.Path);
			string defaultProjectName = Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path);

			bool bGenerateM4 = true;
			bool bGenerateC = false;
			bool bUseCAAGuidelines = false;
			bool bExportLibTypes = false;
			bool bUseOriginalTypeNames = false;
			// With no arguments the project's own directory and file name are used. Once any
			// argument is given, Path must be present or it becomes null, and a missing Name
			// keeps the project's file name.
			if (arguments.Length != 0)
			{
				string stFileProjectName = defaultProjectName;
				// Overwrites both defaults with the parsed values, which is why the file name is
				// saved beforehand.
				ParseBatchArguments(arguments, out defaultDir, out defaultProjectName, out bGenerateM4, out bGenerateC, out bUseCAAGuidelines, out bExportLibTypes, out bUseOriginalTypeNames);
				if (defaultProjectName == null)
				{
					defaultProjectName = stFileProjectName;
				}
			}

			// A project name beginning with "CAA", for example "CAA_Foo", forces CAA guidelines
			// even when the argument says False.
			if (defaultProjectName.StartsWith(ArgumentCAA))
			{
				bUseCAAGuidelines = true;
			}

			// compile the library subtree
			// only need the language model info
			ICompileContext context = BuildCommandHelper.Build(Guid.Empty) ? APEnvironment.LanguageModelMgr.GetCompileContext(Guid.Empty) : null;
			// Either a failed build or a missing compile context ends the command with an error
			// before any messages are cleared or files are written.
			if (context == null)
			{
				APEnvironment.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Err_M4CompileErrors"), "Err_M4CompileErrors");
				return;
			}

			// clear messages in 'runtimeextlib' messages category
			APEnvironment.MessageStorage.ClearMessages(MessageCategory);

			// Stays 0 when the project has no library version string.
			uint uiLibVersion = 0;
			string stVersionString = BuildCommandHelper.GetLibraryVersion(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			if (stVersionString != null)
			{
				try
				{
					// Each dot-separated part must fit in a byte (0 to 255), and parts beyond the
					// fourth are parsed by no case.
					string[] astVersionParts = stVersionString.Split(new char[] { '.' });
					//Version number consists of up to 4 parts, each of them packed into one byte
					byte major = 0, minor = 0, build = 0, customBuild = 0;
					for (int i = 0; i < astVersionParts.Length; ++i)
					{
						switch (i)
						{
							case 0:
								major = byte.Parse(astVersionParts[0]);
								break;
							case 1:
								minor = byte.Parse(astVersionParts[1]);
								break;
							case 2:
								build = byte.Parse(astVersionParts[2]);
								break;
							case 3:
								customBuild = byte.Parse(astVersionParts[3]);
								break;
						}

						uiLibVersion = ((uint)major << 24) | ((uint)minor << 16) | ((uint)build << 8) | (uint)customBuild;
					}
				}
				catch
				{
					// The error is only reported and the export continues; uiLibVersion keeps what
					// was packed from the parts that parsed before the failure.
					string stErrorMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Err_InvalidLibraryVersion"), stVersionString);
					APEnvironment.MessageService.Error(stErrorMessage, "Err_InvalidLibraryVersion");
				}
			}

			string stNamespace = "";
			// The namespace is read only for CAA output; otherwise it is passed as an empty
			// string.
			if (bUseCAAGuidelines)
			{
				stNamespace = BuildCommandHelper.GetLibraryNamespace(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			}

			// export the library directory with possible sub-directories
			IRTSComponentExporter exporter = APEnvironment.CreateRTSComponentExporter();
			// Newer exporter interfaces are probed with "as"; an exporter that lacks one simply
			// skips that setting.
			var exporter6 = exporter as IRTSComponentExporter6;
            if (exporter6 != null)
            {
				exporter6.ExportLibTypes = bExportLibTypes;
            }

			var exporter5 = exporter as IRTSComponentExporter5;
			IList<ISignature> subSignatures;
			// Exporters that support filtering narrow the signature set; others export every
			// signature of the context.
			if (exporter5 != null)
			{
				subSignatures = exporter5.FilterSignatures(context.AllSignatures);
			}
			else
			{
				subSignatures = context.AllSignatures;
			}
			// Directory and name come from the batch arguments or the project defaults resolved
			// above.
			exporter.ProjectDirectory = defaultDir;
			exporter.ProjectName = defaultProjectName;
			exporter.Namespace = stNamespace;
			var exporter3 = exporter as IRTSComponentExporter3;
			if (exporter3 != null)
			{
				exporter3.Placeholder = BuildCommandHelper.GetLibraryPlaceholder(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			}
			exporter.GenerateM4 = bGenerateM4;
			exporter.GenerateC = bGenerateC;
			exporter.UseCAAGuidelines = bUseCAAGuidelines;
			exporter.LibVersion = uiLibVersion;
			// Routes the exporter's messages to the same category that was cleared above.
			exporter.MessageCategory = MessageCategory;

			var exporter4 = exporter as IRTSComponentExporter4;
			if (exporter4 != null)
            {
				exporter4.UseOriginalTypeNames = bUseOriginalTypeNames;
            }

			// Runs the export last, after all settings are assigned.
			exporter.Run(context, subSignatures.ToArray() );
		}


		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Created on first use and shared by every instance, so clearing it affects messages from
		/// any earlier run.
		/// </summary>
		private static IMessageCategory MessageCategory
		{
			get
			{
				if (_messageCategory == null) _messageCategory = new GenerateFilesMessageCategory();
				return _messageCategory;
			}
		}
		static IMessageCategory _messageCategory;

		#endregion

		#region ICommandCategory  Members

		/// <summary>
		/// Groups this command under the build command category.
		/// </summary>
		public System.Guid Category
		{
			get
			{
				return BuildCommandCategory.Guid;
			}
		}

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion
	}
	#endregion
}
