/*
 * Exposes easy export and import to Python scripts for one script object. It creates the matching
 * standard command through ComponentManager and runs it in batch mode. Both triggers build an
 * argument array whose first entry marks the call as coming from a script and whose second is the
 * object's guid. After ExecuteBatch, they read the result text back from the last slot, so the
 * command reports its outcome by overwriting that slot.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace Lanrovel.PlcDesigner.Essential.Plugin.PhytonScriptInterface
{
	public class ScriptDeviceObject
	{
		public static readonly string IDENT_CALLED_BY_PYTHON_SCRIPT = "CalledByPythonScript";

		private static readonly Guid GUID_EASY_IMPORT_COMMAND = new Guid(0xF9574B63, 0xAFB,0x4153, 0xA2, 0x5C, 0x18, 0x61, 0x29, 0xEA, 0x50, 0x68);
		private static readonly Guid GUID_EASY_EXPORT_COMMAND = new Guid(0x52342762, 0x65F5, 0x4D93, 0x97, 0x4A, 0x27, 0x19, 0xF5, 0x34, 0xF9, 0xD3);
		
		private IScriptObject scriptObject;

		public ScriptDeviceObject(IScriptObject scriptObject)
		{
			this.scriptObject = scriptObject;
		}

		public string triggerEasyExport(string exportFunctionFlag, string completeFilePath)
		{
            // Export is refused while the active application is logged in. Only the active
            // application is checked, not one tied to scriptObject.
            if (IsActiveApplicationOnline())
            {
				return "Export failed: Application must be offline";
            }
			string Result = "Export successful";
			IStandardCommand command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_EASY_EXPORT_COMMAND);
			// When no command instance is created, the preset success text is returned without
			// running anything.
			if (command != null)
			{
				string[] batch = new string[5];
				batch[0] = IDENT_CALLED_BY_PYTHON_SCRIPT;
				batch[1] = scriptObject.guid.ToString();
				batch[2] = exportFunctionFlag;
				batch[3] = completeFilePath;
				batch[4] = Result;

				command.ExecuteBatch(batch);
				Result = batch[4];
			}
			return Result;
		}

		public string triggerEasyImport(string filepath)
		{			
			FileInfo fileInfo = new FileInfo(filepath);
			if (!fileInfo.Exists)
			{
				return "Import Failed: File not found";
			}
			// The extension comparison is case-sensitive, so ".GDC" is rejected.
			if (fileInfo.Extension != ".gdc")
            {
				return "Import Failed: Wrong file format";
			}
			string Result = "Import successful";
			IStandardCommand command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_EASY_IMPORT_COMMAND);
			if (command != null)
			{
				string[] batch = new string[4];
				batch[0] = IDENT_CALLED_BY_PYTHON_SCRIPT;
				batch[1] = scriptObject.guid.ToString();
				batch[2] = filepath;
				batch[3] = Result;

				command.ExecuteBatch(batch);
				Result = batch[3];
			}

			return Result;
		}

		private static bool IsActiveApplicationOnline()
		{
			Guid ActiveApplicationId = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
			// Offline means no active application, no online counterpart, or not logged in.
			if (ActiveApplicationId == Guid.Empty) { return false; }

			IOnlineApplication OnlineActiveApplication = APEnvironment.OnlineMgr.GetApplication(ActiveApplicationId);
			if (OnlineActiveApplication == null) { return false; }
			if (OnlineActiveApplication.IsLoggedIn) { return true; }
			
			return false;
		}
	}
}
