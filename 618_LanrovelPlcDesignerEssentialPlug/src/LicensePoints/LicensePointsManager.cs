/*
 * Computes an application's credit total by walking its compiled signatures, starting from tasks
 * and global variable lists and going down through nested function block and struct instances, and
 * collecting the function blocks that carry a licence class attribute. CreateSingletonInstance
 * must run first: it creates the shared instance and subscribes to the compile, project-switch and
 * clear events. After each compile, the total is calculated, cached per application GUID, reported
 * as compiler messages and written to a per-project credit info file. The recursive walks share
 * instance fields, so each pass rebuilds its lookup tables before recursing.
 */
using Lanrovel.PlcDesigner.Essential.Plugin.Properties;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Essential.Plugin.LicensePoints
{
	/// <summary>
	/// Singleton whose state is keyed by application GUID or rebuilt on each calculation pass; all
	/// event handlers reach it through Instance.
	/// </summary>
	public class LicensePointsManager
	{
		/// <summary>
		/// Private so that CreateSingletonInstance is the only way to build the shared object.
		/// </summary>
		private LicensePointsManager()
		{
		}

		/// <summary>
		/// Stays null until CreateSingletonInstance has run, so the static event handlers and
		/// FormatCreditList depend on that call having happened first.
		/// </summary>
		public static LicensePointsManager Instance
		{
			get
			{
				return LicensePointsManager.instance;
			}
		}

        /// <summary>
        /// The instance is created only once, but the three event handlers are subscribed on every
        /// call, so a second call adds a second subscription to each event.
        /// </summary>
        public static void CreateSingletonInstance()
		{
			if (LicensePointsManager.instance == null)
			{
				LicensePointsManager.instance = new LicensePointsManager();
			}
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnProjects_PrimaryProjectSwitched);
			APEnvironment.LanguageModelMgr.AfterCompile += new CompileEventHandler(LanguageModelMgr_AfterCompile);
			APEnvironment.LanguageModelMgr.BeforeClearAll += new EventHandler(LanguageModelMgr_BeforeClearAll);
		}

		/// <summary>
		/// Deletes the "&lt;project name&gt;-CreditInfo" file next to the primary project, which
		/// StoreApplicationCredit writes. Any I/O error is swallowed so that clearing the language
		/// model is never interrupted.
		/// </summary>
		private static void LanguageModelMgr_BeforeClearAll(object sender, EventArgs e)
		{
			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{ 
					string projectPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
					string creditInfoFilePath = null;
					// Path.GetDirectoryName returns null for a root path, so the file name is only
					// built when a directory exists.
					string projectDir = Path.GetDirectoryName(projectPath);
					if (projectDir != null)
					{
						creditInfoFilePath = Path.Combine(projectDir, Path.GetFileNameWithoutExtension(projectPath) + "-CreditInfo");
					}
					if (creditInfoFilePath != null && File.Exists(creditInfoFilePath))
					{
						File.Delete(creditInfoFilePath);
					}
				}
			}
			catch
			{
				// Exception handling not required 
			}
		}

		/// <summary>
		/// The three caches hold data for the previous project's applications, so they are emptied
		/// when the primary project changes. requiredCredits shares a static dictionary, so this
		/// clears it for every Credits object.
		/// </summary>
		private static void OnProjects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			LicensePointsManager.Instance.requiredCredits.Clear();
			LicensePointsManager.Instance.appCreditList.Clear();
			LicensePointsManager.Instance.hasDualUseFbs.Clear();
		}

		/// <summary>
		/// Runs after each compile: it recalculates the application's credit total, caches it, and
		/// posts compiler messages comparing it with the configured credits and with the device's
		/// maximum. An empty GUID means there is no application to evaluate.
		/// </summary>
		private static void LanguageModelMgr_AfterCompile(object sender, CompileEventArgs e)
		{
			if (e.ApplicationGuid == Guid.Empty)
			{
				return;
			}
			IMessageCategory messageCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
			ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(e.ApplicationGuid);
			if (compileContext == null)
			{
				IMessage message = APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(Resources.AppCreditError1), Severity.Information);
				APEnvironment.MessageStorage.AddMessage(messageCategory, message);
				return;
			}
			// The messages are posted only when the compile context's timestamp pool differs from
			// the one seen at the previous AfterCompile. This keeps repeated events for the same
			// compile state from adding duplicate messages; the new value is stored right away for
			// the next comparison.
			bool compilerMessageFlag = compileContext.TimeStampPool != LicensePointsManager.compileContextTimeStampPool;
			LicensePointsManager.compileContextTimeStampPool = compileContext.TimeStampPool;
			// A result of -1 means the application object, its device or the compile context could
			// not be read; nothing is cached and no message is shown.
			int num = LicensePointsManager.Instance.CalculateCountsOfLicensePoints(e.ApplicationGuid);
			if (num == -1) 
			{
				return;
			}
			if (LicensePointsManager.debugBlacklist) 
			{
				LicensePointsManager.Instance.GenerateBlacklist(e.ApplicationGuid);
			}
			// The cache is written before the messages are built, so GetCountsOfLicensePoints
			// returns this value instead of recalculating.
			LicensePointsManager.Instance.requiredCredits.Set(e.ApplicationGuid, num);
			int configuredCredits = LicensePointsManager.Instance.GetConfiguredCredits(e.ApplicationGuid);
			if (LicensePointsManager.Instance.requiredCredits.Get(e.ApplicationGuid) < 0) 
			{
				if (messageCategory != null && compilerMessageFlag) 
				{
					IMessage message2 = APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(Resources.AppCreditError1), Severity.Information);
					APEnvironment.MessageStorage.AddMessage(messageCategory, message2);
				}
			}
			else if (messageCategory != null && compilerMessageFlag) 
			{
				IMessage message3 = APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(Resources.AppCreditCompilerMsg, Convert.ToString(num)), Severity.Information);
				APEnvironment.MessageStorage.AddMessage(messageCategory, message3);
				if (configuredCredits > 0)
				{
					IMessage message4 = APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(Resources.AppCreditConfigured, Convert.ToString(configuredCredits)), Severity.Information);
					APEnvironment.MessageStorage.AddMessage(messageCategory, message4);
				}
			}
			IDeviceObject plcDeviceFromApplication = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(e.ApplicationGuid);
			Lanrovel.PlcDesigner.Utilities.Contracts.IDevDescCustomItemsPlc obj = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(plcDeviceFromApplication);
			// Posts an error when the calculated total exceeds the device description's
			// MaxAllowedCredits. For example, a maximum of 500 and a total of 650 gives an error
			// naming the PLC device, 500 and 650. A missing device description (obj null) skips
			// the check.
			if (obj != null && num > obj.MaxAllowedCredits && messageCategory != null && compilerMessageFlag)
			{
				IMessage message5 = APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(Resources.AppCreditCompilerMsgNeedToMuchCredits, plcDeviceFromApplication.MetaObject.Name, obj.MaxAllowedCredits, num), Severity.Error);
				APEnvironment.MessageStorage.AddMessage(messageCategory, message5);
			}
		}

		/// <summary>
		/// Returns the value cached by AfterCompile. Credits.Get returns -1 for an application that
		/// has not been cached yet; in that case the total is calculated fresh but not stored, and
		/// a failed calculation is returned as 0.
		/// </summary>
		public int GetCountsOfLicensePoints(Guid appGuid)
		{
			int num = LicensePointsManager.Instance.requiredCredits.Get(appGuid);
			if (num == -1) 
			{
				num = LicensePointsManager.Instance.CalculateCountsOfLicensePoints(appGuid);
				if (num < 0) 
				{
					return 0;
				}
			}
			return num;
		}

		/// <summary>
		/// Runs the blacklist walk every time it is called; the result is not cached.
		/// </summary>
		public string GetBlacklistInstancePaths(Guid appGuid)
		{
			return LicensePointsManager.Instance.GenerateBlacklist(appGuid);
		}

		/// <summary>
		/// appCreditList holds the breakdown for the GUID last passed to
		/// CalculateCountsOfLicensePoints or GenerateBlacklist, recorded in actualGuid. A different
		/// GUID discards the list, and an empty list triggers a full recalculation. The caller
		/// receives the shared list itself.
		/// </summary>
		public List<int> GetAppCreditList(Guid appGuid)
		{
			if (appGuid != this.actualGuid)
			{
				this.appCreditList.Clear();
			}
			if (this.appCreditList.Count == 0)
			{
				this.CalculateCountsOfLicensePoints(appGuid);
			}
			return this.appCreditList;
		}

		/// <summary>
		/// Builds the credit breakdown in appCreditList and returns the total, or -1 when the
		/// application, its device or the compile context cannot be read. Steps: index FB and
		/// struct signatures by name, find start signatures, walk each start recursively to fill
		/// fbsWithLicense, map each entry to a slot of the 81-slot list, then add the device offset
		/// and fieldbus device credits, and persist the result.
		/// </summary>
		private int CalculateCountsOfLicensePoints(Guid appGuid)
		{
			// Recorded so that GetAppCreditList can tell whether the cached list belongs to the
			// requested application.
			this.actualGuid = appGuid;
			int handle = -1;
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			IApplicationObject applicationObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, appGuid).Object as IApplicationObject;
			if (applicationObject == null)
			{
				return -1;
			}
			IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, applicationObject.DeviceGuid).Object as IDeviceObject;
			if (deviceObject == null)
			{
				return -1;
			}
			this.compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid);
			if (this.compileContext == null) 
			{
				return -1;
			}
			this.fbsWithLicense.Clear();
			this.signatureTypeTable.Clear();
			// DualUsed is a class, so resetting HasDualUse on the stored object updates the
			// dictionary entry in place. FindFbsWithLicence sets it to true again if a dual-use
			// block is met during this pass.
			LicensePointsManager.DualUsed dualUsed;
			if (!this.hasDualUseFbs.TryGetValue(appGuid, out dualUsed))
			{
				this.hasDualUseFbs.Add(appGuid, new LicensePointsManager.DualUsed(false));
			}
			else
			{
				dualUsed.HasDualUse = false;
			}
			// signatureTypeTable maps a type name to every FB or struct signature with that name,
			// because several libraries can define the same name. SelectSignature later picks one
			// of them.
			foreach (ISignature signature in ((ICompileContextCommon)this.compileContext).AllSignatures)
			{
				if (signature.POUType == Operator.FunctionBlock || signature.POUType == Operator.Struct)
				{
					if (!this.signatureTypeTable.ContainsKey(signature.Name))
					{
						List<ISignature> list = new List<ISignature>
						{
							signature
						};
						this.signatureTypeTable.Add(signature.Name, list);
					}
					else
					{
						this.signatureTypeTable[signature.Name].Add(signature);
					}
				}
			}
			this.FindStartSignatures();
			foreach (ISignature signature2 in this.startSignatures.Values)
			{
				// Cleared before each start so that a technology-module flag left from a previous
				// start does not suppress licence collection in the next one.
				this.calledFromTmFlag = false;
				this.GetApplicationCredit(appGuid, signature2);
			}
			int num = 0;
			appCreditList.Clear();
			// All 81 slots are zeroed so that each one can be indexed directly: slots 0–79 for the
			// classes, slot 80 for the device offset.
			for (int i = 0; i < AppCreditListSize; i++)
			{
				appCreditList.Add(0);
			}
			foreach (LicensePointsManager.LicenceAttributEntry entry in fbsWithLicense.Values)
			{
				int num2 = -1;
				bool flag = true;
				// Class IDs map to slots through GetListIndex. F1–F20 map to 0–19 (offset -1),
				// I1–I30 to 20–49 (offset 19) and T1–T30 to 50–79 (offset 49); for example, "I5"
				// gives 5 + 19 = 24. IDs outside these ranges return -1 and are skipped.
				if (entry.AttributeName.StartsWith("F"))
				{
					num2 = LicensePointsManager.Instance.GetListIndex(1, 20, -1, entry);
					flag = false;
				}
				if (entry.AttributeName.StartsWith("I"))
				{
					num2 = LicensePointsManager.Instance.GetListIndex(1, 30, 19, entry);
				}
				if (entry.AttributeName.StartsWith("T"))
				{
					num2 = LicensePointsManager.Instance.GetListIndex(1, 30, 49, entry);
				}
				if (num2 >= 0 && num2 < appCreditList.Count)
				{
					if (flag || appCreditList[num2] == 0)
					{
						appCreditList[num2] += entry.LicencePoints;
						num += entry.LicencePoints;
					}
				}
			}
			Lanrovel.PlcDesigner.Utilities.Contracts.IDevDescCustomItemsPlc obj = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(deviceObject);
			// A positive CreditPointsOffset from the device description goes into the dedicated
			// last slot (index 80) and into the total.
			if (obj.CreditPointsOffset > 0)
			{
				appCreditList[AppCreditListIndexForDeviceCredit] += obj.CreditPointsOffset;
				num += obj.CreditPointsOffset;
			}
			// Fieldbus device credits are added to the returned total only, not to any slot of
			// appCreditList.
			num += LicensePointsManager.Instance.GetApplicationCreditsForDevices(appGuid);
			LicensePointsManager.Instance.StoreApplicationCredit(appGuid);
			return num;
		}

		/// <summary>
		/// Counts credits for fieldbus devices under the application's PLC, but only when the PLC's
		/// device identification ID starts with the prefix checked below; otherwise it returns 0.
		/// Each Profinet device that is not disabled adds 150 and each enabled EtherCAT device adds
		/// 100. For example, two enabled Profinet devices and one enabled EtherCAT device give
		/// 2·150 + 100 = 400.
		/// </summary>
		private int GetApplicationCreditsForDevices(Guid appGuid)
		{
			int num = 0;
			APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
			IMetaObjectStub plcDevice = APEnvironment.DeviceMgr.GetPlcDevice(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
			IDeviceObject deviceObject = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, plcDevice.ObjectGuid).Object;
			if (!deviceObject.DeviceIdentification.Id.StartsWith("1028 043"))
			{
				return 0;
			}
			foreach (IDeviceObject deviceObject2 in APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(deviceObject, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.ProfinetDevice))
			{
				if (!deviceObject2.Disable)
				{
					num += 150;
				}
			}
			foreach (IDeviceObject deviceObject3 in APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(deviceObject, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatDevice))
			{
				if (!deviceObject3.Disable)
				{
					num += 100;
				}
			}
			return num;
		}

		/// <summary>
		/// Repeats the setup of CalculateCountsOfLicensePoints, then walks each start signature
		/// while tracking instance names in InstancePath. It returns every licensed FB instance
		/// path found beneath a T-class or I-class block, joined as "&lt;a.b.c&gt;,&lt;d.e&gt;". It
		/// returns null when the application, device or compile context cannot be read, and an
		/// empty string when nothing matches.
		/// </summary>
		private string GenerateBlacklist(Guid appGuid)
		{
			this.actualGuid = appGuid;
			int handle = -1;
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			IApplicationObject applicationObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, appGuid).Object as IApplicationObject;
			if (applicationObject == null)
			{
				return null;
			}
			IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, applicationObject.DeviceGuid).Object as IDeviceObject;
			if (deviceObject == null)
			{
				return null;
			}
			this.compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid);
			if (this.compileContext == null)
			{
				return null;
			}
			this.fbsWithLicense.Clear();
			this.signatureTypeTable.Clear();
			foreach (ISignature signature in ((ICompileContextCommon)this.compileContext).AllSignatures)
			{
				if (signature.POUType == Operator.FunctionBlock || signature.POUType == Operator.Struct)
				{
					if (!this.signatureTypeTable.ContainsKey(signature.Name))
					{
						List<ISignature> list = new List<ISignature>
					{
						signature
					};
						this.signatureTypeTable.Add(signature.Name, list);
					}
					else
					{
						this.signatureTypeTable[signature.Name].Add(signature);
					}
				}
			}
			this.FindStartSignatures();
			// The file is deleted before the walk because the debug writer below opens it in
			// append mode.
			if (File.Exists(LicensePointsManager.blackListFileName))
			{
				File.Delete(LicensePointsManager.blackListFileName);
			}
			string directoryName = Path.GetDirectoryName(LicensePointsManager.blackListFileName);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			if (LicensePointsManager.debugBlacklist) 
			{
				// swBlackList must be open before the walk, because WriteBlacklistEntryNew writes
				// to it whenever debugBlacklist is set.
				this.swBlackList = new StreamWriter(LicensePointsManager.blackListFileName, true);
			}
			LicensePointsManager.StringBuffer blacklistInstancePath = new LicensePointsManager.StringBuffer();
			blacklistInstancePath.Clear();
			foreach (ISignature signature2 in this.startSignatures.Values)
			{
				// Both context flags and the path stack are reset so that each start signature
				// begins a fresh instance path at depth 0, named after the task or list.
				this.calledFromTmFlag = false;
				this.calledFromFbWithInstanceAc = false;
				InstancePath.Clear();
				this.GetApplicationCreditForBlacklist(appGuid, signature2, signature2.OrgName, blacklistInstancePath, 0);
			}
			if (LicensePointsManager.debugBlacklist)
			{
				this.swBlackList.Close();
				this.swBlackList.Dispose();
			}
			return blacklistInstancePath.Get();
		}

		/// <summary>
		/// Returns false for an application that no calculation pass has evaluated yet.
		/// </summary>
		public bool HasDualUseFBs(Guid appGuid)
		{
			LicensePointsManager.DualUsed dualUsed;
			return this.hasDualUseFbs.TryGetValue(appGuid, out dualUsed) && dualUsed.HasDualUse;
		}

		/// <summary>
		/// Removes the one-letter class prefix and parses the rest as a number. In range, it
		/// returns number + offset; for example, "T3" with offset 49 gives 52. A bare prefix such
		/// as "T" returns -1. Convert.ToInt32 throws for non-numeric text, and nothing in this
		/// method catches it.
		/// </summary>
		private int GetListIndex(int minIndex, int maxIndex, int offset, LicensePointsManager.LicenceAttributEntry entry)
		{
			string s = entry.AttributeName.Remove(0, 1);
			if (!string.IsNullOrEmpty(s))
			{
				int num = Convert.ToInt32(s);
				if (num >= minIndex && num <= maxIndex)
				{
					num += offset;
					return num;
				}
			}
			return -1;
		}

		/// <summary>
		/// Tasks and the IOCONFIG_GLOBALS list are keyed by name, so one entry per name is kept.
		/// Every other global variable list is stored under a fresh random GUID key, so lists that
		/// share a name are each walked separately.
		/// </summary>
		private void FindStartSignatures()
		{
			IEnumerable<ISignature> allSignatures = ((ICompileContextCommon)this.compileContext).AllSignatures;
			this.startSignatures.Clear();
			foreach (ISignature signature in allSignatures)
			{
				if (signature.POUType == Operator.Task || (signature.POUType == Operator.GlobalVariableList && signature.Name == "IOCONFIG_GLOBALS"))
				{
					if (!this.startSignatures.ContainsKey(signature.Name))
					{
						string key = signature.Name;
						this.startSignatures.Add(key, signature);
					}
				}
				else if (signature.POUType == Operator.GlobalVariableList && !this.startSignatures.ContainsKey(signature.Name))
				{
					this.startSignatures.Add(Guid.NewGuid().ToString(), signature);
				}
			}
		}

		private bool GetApplicationCredit(Guid appGuid, ISignature signature)
		{
			if (signature == null)
			{
				return false;
			}
			bool flag = this.calledFromTmFlag;
			bool result = false;
			if (signature.POUType == Operator.FunctionBlock && !this.calledFromTmFlag)
			{
				result = this.FindFbsWithLicence(appGuid, signature);
			}
			foreach (KeyValuePair<string, int> keyValuePair in this.GetFbInstanceList(signature))
			{
				// Pointer and reference declarations are skipped because they do not create
				// instances.
				if (this.dataTypesToExcludeFromCalculation.Any((string dataType) => keyValuePair.Key.StartsWith(dataType)))
				{
					continue;
				}
				string typeWithoutNamespace = this.GetTypeWithoutNamespace(keyValuePair.Key);
				int value = keyValuePair.Value;
				List<ISignature> sigList = null;
				if (typeWithoutNamespace != null && this.signatureTypeTable.ContainsKey(typeWithoutNamespace))
				{
					sigList = this.signatureTypeTable[typeWithoutNamespace];
				}
				ISignature signature2 = this.SelectSignature(sigList);
				for (int i = 0; i < value; i++)
				{
					if (signature2 == null)
					{
						break;
					}
					this.GetApplicationCredit(appGuid, signature2);
					// For a struct, its base signature is walked too, so inherited members are
					// counted as well.
					if (signature2.POUType == Operator.Struct)
					{
						ISignature signatureById = this.compileContext.GetSignatureById(signature2.BaseSignatureId);
						if (signatureById != null)
						{
							this.GetApplicationCredit(appGuid, signatureById);
						}
					}
				}
			}
			this.calledFromTmFlag = flag;
			return result;
		}

		/// <summary>
		/// Blacklist variant of the walk. It records each instance name at position recursionDepth
		/// in InstancePath, and each caller removes the last element after a child returns, so the
		/// stack always mirrors the current path. The two context flags are saved and restored in
		/// the same way as calledFromTmFlag in GetApplicationCredit.
		/// </summary>
		private void GetApplicationCreditForBlacklist(Guid appGuid, ISignature signature, string instanceName, LicensePointsManager.StringBuffer blacklistInstancePath, int recursionDepth)
		{
			if (signature == null)
			{
				return;
			}
			bool flag = this.calledFromTmFlag;
			bool flag2 = this.calledFromFbWithInstanceAc;
			InstancePath.Add(instanceName, signature.OrgName, recursionDepth);
			if (signature.POUType == Operator.FunctionBlock)
			{
				// The current flag values are passed in before FindFbsWithLicenceForBlacklist can
				// change them. As a result, a T- or I-class block is listed only when one of its
				// ancestors is T- or I-class, not because of its own class.
				this.FindFbsWithLicenceForBlacklist(appGuid, signature, this.calledFromTmFlag, this.calledFromFbWithInstanceAc, blacklistInstancePath, recursionDepth);
			}
			foreach (KeyValuePair<string, List<string>> keyValuePair in this.GetFbInstanceListWithInstanceName(signature))
			{
				string typeWithoutNamespace = this.GetTypeWithoutNamespace(keyValuePair.Key);
				int count = keyValuePair.Value.Count;
				List<ISignature> sigList = null;
				if (typeWithoutNamespace != null && this.signatureTypeTable.ContainsKey(typeWithoutNamespace))
				{
					sigList = this.signatureTypeTable[typeWithoutNamespace];
				}
				ISignature signature2 = this.SelectSignature(sigList);
				for (int i = 0; i < count; i++)
				{
					if (signature2 == null)
					{
						break;
					}
					string instanceName2 = keyValuePair.Value[i];
					this.GetApplicationCreditForBlacklist(appGuid, signature2, instanceName2, blacklistInstancePath, recursionDepth + 1);
					InstancePath.RemoveLast();
					if (signature2.POUType == Operator.Struct)
					{
						ISignature signatureById = this.compileContext.GetSignatureById(signature2.BaseSignatureId);
						if (signatureById != null)
						{
							this.GetApplicationCreditForBlacklist(appGuid, signatureById, instanceName2, blacklistInstancePath, recursionDepth + 1);
							InstancePath.RemoveLast();
						}
					}
				}
			}
			this.calledFromTmFlag = flag;
			this.calledFromFbWithInstanceAc = flag2;
		}

		/// <summary>
		/// When several signatures share a type name, one whose library path contains "LANROVEL"
		/// wins; otherwise the first found is used.
		/// </summary>
		private ISignature SelectSignature(List<ISignature> sigList)
		{
			if (sigList != null && sigList.Count > 0)
			{
				if (sigList.Count == 1)
				{
					return sigList[0];
				}
				using (List<ISignature>.Enumerator enumerator = sigList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ISignature signature = enumerator.Current;
						if (signature.LibraryPath.ToUpper().Contains("LANROVEL"))
						{
							return signature;
						}
					}
				}
				return sigList[0];
			}
			return null;
		}

		/// <summary>
		/// Returns the name unchanged if it is already a key of signatureTypeTable. Otherwise it
		/// removes the first dot-separated segment: "LIB.MYFB" becomes "MYFB" and "A.B.C" becomes
		/// "B.C". A name without a dot is returned as is.
		/// </summary>
		private string GetTypeWithoutNamespace(string type)
		{
			if (type == null)
			{
				return null;
			}
			if (this.signatureTypeTable.ContainsKey(type))
			{
				return type;
			}
			string[] array = new string[]
			{
				"."
			};
			string[] array2 = type.Split(array, 10, StringSplitOptions.RemoveEmptyEntries);
			if (array2.Length > 1)
			{
				int num = array2[0].Length + 1;
				if (type.Length > num)
				{
					type = type.Remove(0, num);
				}
			}
			return type;
		}

		/// <summary>
		/// Counts instances per type name among the signature's variables. In IOCONFIG_GLOBALS,
		/// only variables whose compiled type is a function block are counted, once each. A
		/// variable of a struct type is expanded into its members, with array members counted once
		/// per element. Any other user-defined type is counted once. An array of a known FB or
		/// struct type is counted once per element, so "ARRAY [1..4] OF MYFB" adds 4 to "MYFB".
		/// </summary>
		private Dictionary<string, int> GetFbInstanceList(ISignature signature)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			dictionary.Clear();
			foreach (IVariable variable in signature.All)
			{
				// Upper-cased so that it matches the signature names that are compared against it.
				string text = variable.Type.ToString().ToUpper();
				if (signature.POUType == Operator.GlobalVariableList && signature.Name == "IOCONFIG_GLOBALS")
				{
					IUserdefType userdefType = variable.CompiledType as IUserdefType;
					if (userdefType != null)
					{
						ISignature signatureById = this.compileContext.GetSignatureById(userdefType.SignatureId);
						if (signatureById != null && signatureById.POUType == Operator.FunctionBlock)
						{
							this.AddType(dictionary, signatureById.Name);
						}
					}
				}
				else if (variable.CompiledType is IUserdefType)
				{
					bool flag = false;
					foreach (ISignature signature2 in ((ICompileContextCommon)this.compileContext).AllSignatures)
					{
						if (signature2.POUType == Operator.Struct && signature2.Name == text)
						{
							foreach (IVariable variable2 in signature2.All)
							{
								IType type = variable2.Type;
								long num = 1L;
								string text2 = type.ToString().ToUpper();
								if (text2.StartsWith("ARRAY"))
								{
									// Takes the part after the first 'F' of the upper-cased
									// declaration as the element type; for "ARRAY [0..2] OF MYFB"
									// this is "MYFB".
									string[] array = text2.Split(new char[]{ 'F' });
									if (array.Length > 1)
									{
										text2 = array[1].Trim();
									}
									string text3;
									long num2;
									// Array bounds that are constants are resolved in the scope of
									// the outer signature, not in the struct's scope.
									num = this.GetArrayLength(signature, type.ToString().ToUpper(), out text3, out num2);
								}
								for (int i = 0; i < num; i++)
								{
									this.AddType(dictionary, text2);
								}
								flag = true;
							}
						}
					}
					if (!flag)
					{
						this.AddType(dictionary, text);
					}
				}
				else if (text.StartsWith("ARRAY"))
				{
					string text4;
					long num3;
					long arrayLength = this.GetArrayLength(signature, text, out text4, out num3);
					text4 = this.GetTypeWithoutNamespace(text4);
					if (text4 != null && signatureTypeTable.ContainsKey(text4))
					{
						for (int num4 = 0; num4 < arrayLength; num4++)
						{
							AddType(dictionary, text4);
						}
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Mirrors GetFbInstanceList but records the instance names instead of counts. Struct
		/// members become "var.member", array elements get their real index, and multi-element
		/// struct members get an index too. For example, "ARRAY [2..3] OF MYFB" on variable "fbs"
		/// gives "fbs[2]" and "fbs[3]" under "MYFB".
		/// </summary>
		private Dictionary<string, List<string>> GetFbInstanceListWithInstanceName(ISignature signature)
		{
			Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
			dictionary.Clear();
			foreach (IVariable variable in signature.All)
			{
				string text = variable.Type.ToString().ToUpper();
				if (signature.POUType == Operator.GlobalVariableList && signature.Name == "IOCONFIG_GLOBALS")
				{
					IUserdefType userdefType = variable.CompiledType as IUserdefType;
					if (userdefType != null)
					{
						ISignature signatureById = this.compileContext.GetSignatureById(userdefType.SignatureId);
						if (signatureById != null && signatureById.POUType == Operator.FunctionBlock)
						{
							this.AddInstanceName(dictionary, signatureById.Name, variable.OrgName);
						}
					}
				}
				else if (variable.CompiledType is IUserdefType)
				{
					bool flag = false;
					foreach (ISignature signature2 in ((ICompileContextCommon)this.compileContext).AllSignatures)
					{
						if (signature2.POUType == Operator.Struct && signature2.Name == text)
						{
							foreach (IVariable variable2 in signature2.All)
							{
								IType type = variable2.Type;
								long num = 1L;
								long num2 = 0L;
								string text2 = variable.OrgName + "." + variable2.OrgName;
								string text3 = type.ToString().ToUpper();
								if (text3.StartsWith("ARRAY"))
								{
									string[] array = text3.Split(new char[]{ 'F' });
									if (array.Length > 1)
									{
										text3 = array[1].Trim();
									}
									string text4;
									num = this.GetArrayLength(signature, type.ToString().ToUpper(), out text4, out num2);
								}
								// The loop runs from the array's lower bound startIndex, so the
								// generated names use the declared indices rather than positions
								// counted from zero.
								for (int i = (int)num2; i < num + num2; i++)
								{
									if (num > 1L)
									{
										string instanceName = text2 + "[" + i.ToString() + "]";
										AddInstanceName(dictionary, text3, instanceName);
									}
									else
									{
										AddInstanceName(dictionary, text3, text2);
									}
								}
								flag = true;
							}
						}
					}
					if (!flag)
					{
						this.AddInstanceName(dictionary, text, variable.OrgName);
					}
				}
				else if (text.StartsWith("ARRAY"))
				{
					string text5;
					long num3;
					long num4 = this.GetArrayLength(signature, text, out text5, out num3);
					text5 = this.GetTypeWithoutNamespace(text5);
					if (text5 != null && this.signatureTypeTable.ContainsKey(text5))
					{
						for (int j = (int)num3; j < num3 + num4; j++)
						{
							this.AddInstanceName(dictionary, text5, variable.OrgName + "[" + j.ToString() + "]");
						}
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Returns the element count of an array declaration and reports the element type and the
		/// lower bound. For "ARRAY [1..3, 0..4] OF MYFB" the bounds split into the pairs (1,3) and
		/// (0,4), giving 3·5 = 15, with startIndex 0 (the last lower bound read) and typeDecl
		/// "MYFB". A nested "ARRAY ... OF ARRAY ..." multiplies in the inner count. A declaration
		/// without brackets returns 0.
		/// </summary>
		private long GetArrayLength(ISignature signature, string arrayDecl, out string typeDecl, out long startIndex)
		{
			string text;
			long num = 0L;
			startIndex = 0L;
			if (this.GetArrayFragments(arrayDecl, out text, out typeDecl))
			{
				if (text == null)
				{
					return 0L;
				}
				long num2 = 1L;
				int num3 = 0;
				string[] array = new string[]
				{
					"..",
					","
				};
				// Tokens alternate between a lower and an upper bound. ConvertToIndex resolves
				// each one, so named constants work as bounds too.
				foreach (string text2 in text.Split(array, 10, StringSplitOptions.RemoveEmptyEntries))
				{
					if (num3 == 0)
					{
						num2 = this.ConvertToIndex(signature, text2);
						num3 = 1;
					}
					else if (num3 == 1)
					{
						long num4 = this.ConvertToIndex(signature, text2);
						if (num == 0L)
						{
							num = 1L;
						}
						num *= num4 - num2 + 1L;
						startIndex = num2;
						num3 = 0;
					}
				}
				if (typeDecl.StartsWith("ARRAY"))
				{
					long num5 = this.GetArrayLength(signature, typeDecl, out typeDecl, out startIndex);
					num *= num5;
				}
			}
			return num;
		}

		/// <summary>
		/// Small state machine over the upper-cased declaration. State 0 waits for '['; state 1
		/// collects the index text up to ']'; state 2 skips characters until 'O'; state 3 requires
		/// 'F' and returns false on anything else; state 4 skips spaces; state 5 collects the rest
		/// as the element type. For "ARRAY [1..5] OF MYFB" the result is "1..5" and "MYFB".
		/// </summary>
		private bool GetArrayFragments(string arrayDecl, out string indexDecl, out string type)
		{
			indexDecl = null;
			type = null;
			int num = 0;
			string text = arrayDecl;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (num != 0 || c == '[')
				{
					if (num == 0 && c == '[')
					{
						num = 1;
					}
					else 
					{
						if (num == 1 && c != ']')
						{
							indexDecl += c.ToString();
						}
						if (num == 1 && c == ']')
						{
							num = 2;
						}
						else if (num != 2 || c == 'O')
						{
							if (num == 2 && c == 'O')
							{
								num = 3;
							}
							else 
							{
								if (num == 3 && c != 'F')
								{
									return false;
								}
								if (num == 3 && c == 'F')
								{
									num = 4;
								}
								else if (num != 4 || c != ' ')
								{
									if (num == 4 && c != ' ')
									{
										num = 5;
									}
									if (num == 5)
									{
										type += c.ToString();
									}
								}
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Resolves an array bound. An integer literal is parsed directly; leading spaces left over
		/// from splitting are accepted. A name is looked up first in the signature's scope, then in
		/// the global scope, and for a dotted name such as "GVL.MAX" in the scope of the signature
		/// named before the first dot. The variable's initial literal value is used. It returns -1
		/// when nothing is found or any step throws.
		/// </summary>
		private long ConvertToIndex(ISignature signature, string expr)
		{
			try
			{
				IVariable[] array;
				int result;
				if (int.TryParse(expr, out result))
				{
					return (long)result;
				}
				IScope scope = this.compileContext.CreateIScope(signature.Id);
				string variableName = expr;
				string[] array2 = Array.Empty<string>();
				if (variableName.Contains("."))
				{
					array2 = variableName.Split(new char[]
					{
					'.'
					});
					variableName = array2[array2.Length - 1];
				}
				array = scope.FindVariable(variableName);
				if (array == null || !array.Any<IVariable>())
				{
					scope = this.compileContext.CreateGlobalIScope();
					array = scope.FindVariable(variableName);
				}
				if (array == null || !array.Any<IVariable>())
				{
					if (expr.Contains("."))
					{
						ISignature[] array3 = scope.FindSignature(array2[0]);
						scope = this.compileContext.CreateIScope(array3.First<ISignature>().Id);
						array = scope.FindVariable(variableName);
					}
				}
				if (array != null && array.Any<IVariable>())
				{
					IExpression5 exp = array[0].Initial as IExpression5;
					return this.GetLiteralValue(exp, scope);
				}
			}
			catch (Exception)
			{
				return -1L;
			}
			return -1L;
		}

		/// <summary>
		/// Only signed and unsigned integer literals give a value; any other literal kind, or no
		/// literal at all, yields 0.
		/// </summary>
		private long GetLiteralValue(IExpression5 exp, IScope scope)
		{
			ILiteralValue literal = exp.Literal(scope);
			if (literal != null)
			{
				KindOfLiteral kindOf = literal.KindOf;
				if (kindOf != KindOfLiteral.Signed)
				{
					if (kindOf == KindOfLiteral.Unsigned)
					{
						return (long)literal.UnsignedLong;
					}
				}
				else
				{
					return literal.SignedLong;
				}
			}
			return 0L;
		}

		private void AddType(Dictionary<string, int> dictionary, string type)
		{
			if (dictionary.ContainsKey(type))
			{
				dictionary[type] += 1;
				return;
			}
			dictionary.Add(type, 1);
		}

		private void AddInstanceName(Dictionary<string, List<string>> dictionary, string type, string instanceName)
		{
			List<string> list;
			if (dictionary.ContainsKey(type))
			{
				list = dictionary[type];
				list.Add(instanceName);
				dictionary[type] = list;
				return;
			}
			list = new List<string>
			{
				instanceName
			};
			dictionary.Add(type, list);
		}

		private bool FindFbsWithLicence(Guid appGuid, ISignature signature)
		{
			bool flag = true;
			if (signature.HasAttribute(LicensePointsManager.LicenceAttributeDualUse))
			{
				LicensePointsManager.DualUsed dualUsed;
				if (this.hasDualUseFbs.TryGetValue(appGuid, out dualUsed))
				{
					dualUsed.HasDualUse = true;
				}
				else
				{
					this.hasDualUseFbs.Add(appGuid, new LicensePointsManager.DualUsed(true));
				}
				if (!signature.HasAttribute(LicensePointsManager.LicenceAttributeClassName))
				{
					IMessageCategory messageCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
					IMessage message = APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(global::Lanrovel.PlcDesigner.Essential.Plugin.Properties.Resources.ErrorDualUsePragma, signature.OrgName), Severity.Error);
					APEnvironment.MessageStorage.AddMessage(messageCategory, message);
				}
			}
			if (signature.HasAttribute(LicensePointsManager.LicenceAttributeClassName))
			{
				string[] array = signature.GetAttributeValue(LicensePointsManager.LicenceAttributeClassName).Split(new char[]
				{
				'='
				});
				if (array.Length <= 1)
				{
					// An attribute value without '=' carries no point count and is ignored.
					return false;
				}
				if (array[0].StartsWith("I") || array[0].StartsWith("T"))
				{
					flag = false;
				}
				if (array[0].StartsWith("T"))
				{
					this.calledFromTmFlag = true;
				}
				// Convert.ToInt32 throws on a non-numeric point value, and nothing in this method
				// or its callers catches it.
				int num = Convert.ToInt32(array[1]);
				if (!this.fbsWithLicense.ContainsKey(signature.Name))
				{
					LicensePointsManager.LicenceAttributEntry value = new LicensePointsManager.LicenceAttributEntry(array[0], num, 1);
					this.fbsWithLicense.Add(signature.Name, value);
				}
				else if (!flag)
				{
					LicensePointsManager.LicenceAttributEntry licenceAttributEntry = this.fbsWithLicense[signature.Name];
					licenceAttributEntry.LicencePoints += num;
					licenceAttributEntry.Instances++;
				}
				return this.calledFromTmFlag;
			}
			ISignature signatureById = this.compileContext.GetSignatureById(signature.BaseSignatureId);
			if (this.GetApplicationCredit(appGuid, signatureById))
			{
				this.calledFromTmFlag = true;
			}
			return this.calledFromTmFlag;
		}

		private void FindFbsWithLicenceForBlacklist(Guid appGuid, ISignature signature, bool calledFromTm, bool calledFromAxesGroup, LicensePointsManager.StringBuffer blacklistInstancePath, int recursionDepth)
		{
			if (signature.HasAttribute(LicensePointsManager.LicenceAttributeClassName))
			{
				string[] array = signature.GetAttributeValue(LicensePointsManager.LicenceAttributeClassName).Split(new char[]
				{
				'='
				});
				if (array.Length <= 1)
				{
					return;
				}
				if (array[0].StartsWith("T"))
				{
					this.calledFromTmFlag = true;
				}
				if (array[0].StartsWith("I"))
				{
					this.calledFromFbWithInstanceAc = true;
				}
				if (calledFromTm)
				{
					this.WriteBlacklistEntryNew(signature, blacklistInstancePath);
				}
				else if (calledFromAxesGroup)
				{
					this.WriteBlacklistEntryNew(signature, blacklistInstancePath);
				}
			}
			ISignature signatureById = this.compileContext.GetSignatureById(signature.BaseSignatureId);
			if (signatureById != null)
			{
				this.GetApplicationCreditForBlacklist(appGuid, signatureById, "baseclass", blacklistInstancePath, recursionDepth + 1);
				InstancePath.RemoveLast();
			}
		}

		/// <summary>
		/// Joins the instance names of the current InstancePath with '.', skipping "baseclass"
		/// entries. For example, the stack [MainTask, fbAxis, baseclass, fbDrive] gives
		/// "MainTask.fbAxis.fbDrive".
		/// </summary>
		private void WriteBlacklistEntryNew(ISignature signature, LicensePointsManager.StringBuffer blacklistInstancePath)
		{
			string text = string.Empty;
			for (int i = 0; i < InstancePath.Length(); i++)
			{
				if (InstancePath.Get(i).instance != "baseclass")
				{
					if (text != string.Empty && !text.EndsWith("\r\n")) 
					{
						text += ".";
					}
					text += InstancePath.Get(i).instance;
				}
			}
			if (LicensePointsManager.debugBlacklist) 
			{
				this.swBlackList.WriteLine(text);
			}
			blacklistInstancePath.Add(text);
		}

		/// <summary>
		/// Rewrites "&lt;project name&gt;-CreditInfo" next to the project file. Each line
		/// "guid,c0,...,c80;" of another application is kept if its first field parses as a GUID;
		/// this application's line is replaced, or appended if it is missing. Lines of the detail
		/// table do not start with a GUID, so they are dropped on every rewrite, and only the
		/// current application's detail table is written again. I/O errors are swallowed.
		/// </summary>
		private void StoreApplicationCredit(Guid appGuid)
		{
			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					string path = APEnvironment.Engine.Projects.PrimaryProject.Path;

					string projectDir = Path.GetDirectoryName(path);
					string text = null;
					if (projectDir != null)
					{
						text = Path.Combine(projectDir, Path.GetFileNameWithoutExtension(path) + "-CreditInfo");
					}
					if (text != null)
					{
						FileStream fileStream = File.Open(text, FileMode.OpenOrCreate, FileAccess.ReadWrite);
						string text2 = new StreamReader(fileStream).ReadToEnd();
						fileStream.Close();
						string[] array = text2.Split(new string[]{ "\r\n" }, StringSplitOptions.None);
						string text3 = null;
						bool flag = false;
						foreach (string text4 in array)
						{
							string[] array3 = text4.Split(new char[]
							{
							','
							});
							if (array3.Length > 1)
							{

								if (array3[0] == appGuid.ToString())
								{
									text3 += FormatCreditList(appGuid.ToString());
									flag = true;
								}
								else
								{
									Guid guid;
									if (Guid.TryParse(array3[0], out guid))
									{
										text3 = text3 + text4 + "\r\n";
									}
								}
							}
						}
						if (!flag)
						{
							text3 += FormatCreditList(appGuid.ToString());
						}

						StreamWriter creditInfoFileStream = new StreamWriter(text, false);
						creditInfoFileStream.Write(text3);
						if (fbsWithLicense.Count > 0)
						{
							creditInfoFileStream.WriteLine("");
							creditInfoFileStream.WriteLine(string.Format("Detailled application credit (AC) information for application \"{0}\"", appGuid));
							creditInfoFileStream.WriteLine("(Signature, ID, Instances, AC/Instance, AC Total)");
							foreach (KeyValuePair<string, LicenceAttributEntry> attrEntryElement in fbsWithLicense)
							{
								// Integer division: for example, 3 instances totalling 30 points
								// give 10 per instance, and 3 instances totalling 10 give 3.
								int AEcountPerInstance = attrEntryElement.Value.LicencePoints / attrEntryElement.Value.Instances;
								creditInfoFileStream.WriteLine(string.Format("{0}, {1}, {2}, {3}, {4}", attrEntryElement.Key, attrEntryElement.Value.AttributeName, attrEntryElement.Value.Instances, AEcountPerInstance, attrEntryElement.Value.LicencePoints));
							}
						}
						creditInfoFileStream.Close();
					}
				}
			}
			catch (Exception)
			{
				// Exception handling not required 
			}
		}

		/// <summary>
		/// Produces one line of the credit file: the GUID followed by the comma-separated values of
		/// the shared appCreditList, ending with ";" and a line break.
		/// </summary>
		private static string FormatCreditList(string appGuid)
		{
			string text = appGuid;
			for (int i = 0; i < LicensePointsManager.Instance.appCreditList.Count; i++)
			{
				text += ",";
				text += Convert.ToString(LicensePointsManager.Instance.appCreditList[i]);
			}
			text += ";\r\n";
			return text;
		}

		/// <summary>
		/// Reads host parameters from the first connector with type 33301 found for the
		/// application. The parameter in num must exist and have the value "1", otherwise the
		/// result is 0. The loop then adds the integer values of the IDs num+1 to num+5, skipping
		/// num+2, so up to four values are summed; missing parameters are skipped. int.Parse throws
		/// on non-numeric values.
		/// </summary>
		public int GetConfiguredCredits(Guid appGuid)
		{
			uint num = 2147487744U;
			uint num2 = 2147487745U;
			uint num3 = 2147487749U;
			List<IConnector5> list = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(appGuid, 33301);
			int num4 = 0;
			if (list.Count == 0 || list.First<IConnector5>().HostParameterSet.GetParameter(num) == null || list.First<IConnector5>().HostParameterSet.GetParameter(num).Value != "1")
			{
				return 0;
			}
			for (uint num5 = num2; num5 <= num3; num5 += 1U)
			{
				if (num5 != num + 2U && list.First<IConnector5>().HostParameterSet.GetParameter(num5) != null)
				{
					num4 += int.Parse(list.First<IConnector5>().HostParameterSet.GetParameter(num5).Value);
				}
			}
			return num4;
		}

		/// <summary>
		/// When set, GenerateBlacklist also writes every blacklist path to blackListFileName, and
		/// AfterCompile runs the blacklist walk after each compile.
		/// </summary>
		private static readonly bool debugBlacklist = false; 
		private static string blackListFileName = "C:\\temp\\MIs\\ETD-2020 - Display Detailled Credit Infos\\Blacklist\\Blacklist.txt";
		private const string LicenceAttributeClassName = "LanrovelLicenceClass";
		private const string LicenceAttributeDualUse = "LanrovelLicenceDualUse";
		private const string FunctionClassType = "F";
		private const string TechnologyModuleType = "T";
		private const string InstanceCounterType = "I";
		/// <summary>
		/// Index of the slot for the device description's CreditPointsOffset; it is the last slot
		/// in a list of AppCreditListSize entries.
		/// </summary>
		private const int AppCreditListIndexForDeviceCredit = 80;
		private const int AppCreditListSize = 81;
		private static LicensePointsManager instance;
		private ICompileContext compileContext;
		/// <summary>
		/// Timestamp pool of the compile context seen at the last AfterCompile; it is shared across
		/// all applications.
		/// </summary>
		private static long compileContextTimeStampPool;
		/// <summary>
		/// Set inside the subtree of a T-class function block. While it is set,
		/// GetApplicationCredit stops collecting licences; each recursion level restores the
		/// caller's value.
		/// </summary>
		private bool calledFromTmFlag;
		/// <summary>
		/// Blacklist-walk counterpart of calledFromTmFlag for I-class blocks.
		/// </summary>
		private bool calledFromFbWithInstanceAc;
		private Guid actualGuid;
		private StreamWriter swBlackList;
		private readonly LicensePointsManager.Credits requiredCredits = new LicensePointsManager.Credits();
		/// <summary>
		/// Keyed by FB signature name and rebuilt on every calculation or blacklist pass; it feeds
		/// the slot mapping and the detail table in the credit file.
		/// </summary>
		private readonly Dictionary<string, LicensePointsManager.LicenceAttributEntry> fbsWithLicense = new System.Collections.Generic.Dictionary<string, LicenceAttributEntry>();
		private readonly List<string> dataTypesToExcludeFromCalculation = new List<string>
		{
			"POINTER TO",
			"REF TO"
		};
		/// <summary>
		/// Per-application dual-use marker. Entries are objects, so they are changed in place
		/// rather than replaced.
		/// </summary>
		private readonly Dictionary<Guid, LicensePointsManager.DualUsed> hasDualUseFbs = new Dictionary<Guid, LicensePointsManager.DualUsed>();
		private readonly Dictionary<string, List<ISignature>> signatureTypeTable = new Dictionary<string, List<ISignature>>();
		/// <summary>
		/// Roots of the walk: tasks and IOCONFIG_GLOBALS keyed by name, other global variable lists
		/// keyed by a random GUID.
		/// </summary>
		private readonly Dictionary<string, ISignature> startSignatures = new Dictionary<string, ISignature>();
		private readonly List<int> appCreditList = new List<int>();

		/// <summary>
		/// Accumulated licence data for one FB name: the class ID (for example "T2"), total points
		/// and instance count. The per-instance value is LicencePoints / Instances.
		/// </summary>
		internal class LicenceAttributEntry
		{
			public string AttributeName;
			public int LicencePoints = 0;
			public int Instances = 0; 
			public LicenceAttributEntry()
			{
			}

			public LicenceAttributEntry(string attributeName, int licencePoints, int instances)
			{
				this.AttributeName = attributeName;
				this.LicencePoints = licencePoints;
				this.Instances = instances;
			}
		}

		/// <summary>
		/// Cache of calculated totals per application GUID. Get returns -1 for an unknown GUID, and
		/// callers treat that as "not calculated".
		/// </summary>
		internal class Credits
		{
			
			public Credits()
			{
				Clear();
			}

			public void Clear()
			{
				LicenseDictionary.Clear();
			}

			public void Set(Guid appGuid, int points)
			{
				if (!LicenseDictionary.ContainsKey(appGuid))
				{
					LicenseDictionary.Add(appGuid, points);
				}
				else
				{
					LicenseDictionary[appGuid] = points;
				}
			}

			public int Get(Guid appGuid)
			{
				if (LicenseDictionary.ContainsKey(appGuid))
				{
					return LicenseDictionary[appGuid];
				}
				return -1;
			}

			/// <summary>
			/// Static, so every Credits object shares one dictionary, and Clear or the constructor
			/// empties it for all of them.
			/// </summary>
			private static readonly Dictionary<Guid, int> LicenseDictionary = new Dictionary<Guid, int>();
		}

		internal class DualUsed
		{
			public DualUsed()
			{
			}

			public DualUsed(bool hasDualUse)
			{
				this.HasDualUse = hasDualUse;
			}

			public bool HasDualUse { get; set; }
		}

		internal class InstancePathElement
		{
			public string instance;
			public string type;

			public InstancePathElement()
			{
			}
		}

		/// <summary>
		/// Fixed stack of at most 100 elements shared statically. Its length is the index of the
		/// first null slot, and each write puts null in the following slot so that deeper leftovers
		/// are not counted.
		/// </summary>
		internal class InstancePath
		{
			/// <summary>
			/// Only slot 0 is nulled; that alone makes Length return 0, because counting stops at
			/// the first null.
			/// </summary>
			public static void Clear()
			{
				list[0] = null;
			}

			public static void Add(string instance, string type)
			{
				int num = Length();
				if (num >= 0 && num < InstancePath.maxlen)
				{
					if (list[num] == null)
					{
						list[num] = new InstancePathElement();
					}
					list[num].instance = instance;
					list[num].type = type;
					list[num + 1] = null;
				}
			}

			/// <summary>
			/// Writes at pos only when pos does not exceed the current length. Writing at the end
			/// also terminates the stack after it, while overwriting a lower position keeps deeper
			/// elements.
			/// </summary>
			public static void Add(string instance, string type, int pos)
			{
				int num = Length();
				if (num >= 0 && num < InstancePath.maxlen)
				{
					if (pos <= num)
					{
						if (list[pos] == null)
						{
							list[pos] = new InstancePathElement();
						}
						list[pos].instance = instance;
						list[pos].type = type;
					}
					if (pos == num)
					{
						list[num + 1] = null;
					}
				}
			}

			public static void RemoveLast()
			{
				int num = Length();
				if (num > 0 && num < InstancePath.maxlen)
				{
					list[num - 1] = null;
				}
			}

			public static InstancePathElement Get(int pos)
			{
				if (pos < Length())
				{
					return list[pos];
				}
				return null;
			}

			/// <summary>
			/// Returns -1 when all 100 slots are filled, so callers treat a full stack as out of
			/// range.
			/// </summary>
			public static int Length()
			{
				for (int i = 0; i < maxlen; i++)
				{
					if (list[i] == null)
					{
						return i;
					}
				}
				return -1;
			}

			private const int maxlen = 100;

			private static readonly LicensePointsManager.InstancePathElement[] list = new LicensePointsManager.InstancePathElement[100];
		}

		/// <summary>
		/// Accumulates blacklist paths as "&lt;p1&gt;,&lt;p2&gt;"; Get returns null until Clear or
		/// Add has been called.
		/// </summary>
		public class StringBuffer
		{
			public void Clear()
			{
				this.str = string.Empty;
			}

			public void Add(string s)
			{
				if (!string.IsNullOrEmpty(this.str))
				{
					this.str = this.str + ",<" + s + ">";
					return;
				}
				this.str = "<" + s + ">";
			}

			public string Get()
			{
				return this.str;
			}

			private string str;
		}
	}
}
