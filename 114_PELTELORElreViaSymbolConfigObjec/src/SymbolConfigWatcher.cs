/*
 * Hooks symbol configurations into the environment's online, compile, compiler-version, object and
 * device events. Each handler finds the symbol configuration of the affected application through
 * Common and has it regenerate, transfer or refresh itself. InitializeIfNecessary must run before
 * any of this happens. Login and download handlers push the configuration to the target or copy
 * its XML export file to the device. Compile handlers add the variable-access library and feed the
 * generated language model into the compile. Object handlers clean up stale symbol files and
 * library references.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

using Application = System.Windows.Forms.Application;


namespace PELTELOR.ElreVia.SymbolConfigObject
{
	/// <summary>
	/// Watches online, compile and object events on behalf of the symbol configurations.
	/// </summary>
	static internal class SymbolConfigWatcher
	{
		#region Initialize

		/// <summary>
		/// Set after the first subscription; without it a second call would register every handler
		/// again and each event would be handled twice.
		/// </summary>
		private static bool bInitialized;

		public static void InitializeIfNecessary()
		{
			if (bInitialized)
				return;

			APEnvironment.OnlineMgr.AfterApplicationLogin +=
				new AfterApplicationLoginEventHandler(OnAfterLogin);
			APEnvironment.OnlineMgr.DuringApplicationDownload +=
					new DuringApplicationDownloadEventHandler(OnDuringDownload);
			APEnvironment.OnlineMgr.AfterApplicationDownload2 +=
				new AfterApplicationDownload2EventHandler(OnAfterDownload2);
			APEnvironment.OnlineMgr.AfterOfflineBootApplication +=
				new AfterOfflineBootApplicationEventHandler(OnAfterOfflineBootapplication);
			APEnvironment.LanguageModelMgr.BeforeCompile +=
				new CompileEventHandler(OnLanguageModelMgr_BeforeCompile);
			APEnvironment.LanguageModelMgr.AddLateLanguageModel +=
				new AddLanguageModelEventHandler(OnLanguageModelMgr_AddLateLanguageModel);
			APEnvironment.LanguageModelMgr.AfterSimulationModeChanged +=
				new SimulationModeChangedEventHandler(LanguageModelMgr_AfterSimulationModeChanged);
			APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad +=
				new EventHandler(OnAfterLazyLibraryLoad);
			APEnvironment.LanguageModelMgr.AfterGenerateCode +=
				new CompileEventHandler(OnAfterGenerateCode);
			APEnvironment.CompilerVersionMgr.CompilerVersionChanged +=
				new CompilerVersionChangedEventHandler(OnCompilerVersionChanged);
			APEnvironment.ObjectMgr.ObjectRemoved +=
				new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.ObjectMgr.ObjectRenamed +=
				new ObjectRenamedEventHandler(OnObjectRenamed);
			APEnvironment.DeviceMgr.DeviceUpdated +=
				new PELTELOR.ElreVia.DeviceObject.DeviceEventHandler(OnDeviceUpdated);

			bInitialized = true;
		}

		#endregion

		#region AfterLogin

		/// <summary>
		/// Updates the symbol configuration on the target after a successful login.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void OnAfterLogin(
			object sender,
			OnlineEventArgs e)
		{
			Guid appGuid = e.GuidObject;

			IMetaObjectStub child = Common.GetChildSymbolConfigIf(appGuid);

			if (child != null)
			{
				IMetaObject symConfigMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(child.ProjectHandle, child.ObjectGuid);
				if (symConfigMetaObject != null)
				{
					// The target is updated only when it runs exactly the locally compiled code:
					// both online IDs must be non-empty and equal the compiled code and data IDs,
					// and the local compile must still be up to date. If GetApplication returns
					// null these checks are skipped and the update below still runs.
					IOnlineApplication online = APEnvironment.OnlineMgr.GetApplication(appGuid);
					if (online != null)
					{
						ICompileContext cntxt = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(appGuid);
						if (cntxt == null)
						{
							// no compile context available => nothing to update
							return;
						}

						Guid codeId;
						Guid dataId;
						APEnvironment.LanguageModelMgr.GetCompiledIds(appGuid, out codeId, out dataId);
						if (online.CodeId == Guid.Empty
							|| online.DataId == Guid.Empty
							|| online.CodeId != codeId
							|| online.DataId != dataId
							|| !APEnvironment.LanguageModelMgr.IsUpToDate(appGuid))
						{
							// local code not downloaded or not up-to-date
							return;
						}
					}

					// Only configurations generated as a separate application are updated here,
					// and the update is not flagged as an online change.
					SymbolConfigObject dut = symConfigMetaObject.Object as SymbolConfigObject;
					if (dut != null
						&& dut.GenerateAsSeparateApplication)
						dut.UpdateOnTarget(false);
				}
			}
		}

		#endregion

		#region AfterDownload

		/// <summary>
		/// Updates a separately generated symbol configuration on the target during a download; the
		/// flag passed on is true only for OnlineDownloadEventArgs whose KindOf is OnlineChange, so
		/// any other download or event args pass false.
		/// </summary>
		private static void OnDuringDownload(
			object sender,
			OnlineEventArgs e)
		{
			SymbolConfigObject symbolconfig=Common.GetSymbolConfigObjectForApplication(e.GuidObject);
			if(symbolconfig==null)
				return;

			bool bIsOnline=false;
			if (e is OnlineDownloadEventArgs)
				bIsOnline = KindOfDownloadCommand.OnlineChange == (e as OnlineDownloadEventArgs).KindOf;

			if(symbolconfig.GenerateAsSeparateApplication)
				symbolconfig.UpdateOnTarget(bIsOnline);
		}

		/// <summary>
		/// Follows the application to its device within the primary project and returns null at the
		/// first missing link: no project, empty GUID, unreadable object, not an application, empty
		/// DeviceGuid, or an object that is not a device.
		/// </summary>
		private static IDeviceObject GetDevice(Guid guidAppl)
		{
			if(APEnvironment.Engine.Projects.PrimaryProject==null)
				return null;
			if(guidAppl==Guid.Empty)
				return null;
			IMetaObject moAppl=APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidAppl);
			if(moAppl==null)
				return null;
			IApplicationObject iAppl=moAppl.Object as IApplicationObject;
			if(iAppl==null || iAppl.DeviceGuid==Guid.Empty)
				return null;
			IMetaObject moDevice=APEnvironment.ObjectMgr.GetObjectToRead(moAppl.ProjectHandle, iAppl.DeviceGuid);
			if(moDevice==null)
				return null;

			return moDevice.Object as IDeviceObject;
		}

		/// <summary>
		/// Copies the XML export file to the device after a download when TransferXML is set; the
		/// args are cast to OnlineDownloadEventArgs without a check, so this handler relies on that
		/// type to get the download kind.
		/// </summary>
		private static void OnAfterDownload2(
			object sender,
			OnlineEventArgs e)
		{
			SymbolConfigObject symbolconfig=Common.GetSymbolConfigObjectForApplication(e.GuidObject);
			if(symbolconfig==null)
				return;
			if(symbolconfig.TransferXML)
			{
				TransferXMLFile(symbolconfig,e.GuidObject,((OnlineDownloadEventArgs) e).KindOf);
			}
		}

		/// <summary>
		/// For configurations compiled into the application itself, an offline boot application
		/// only needs the XML export file regenerated; the out values are discarded.
		/// </summary>
		private static void OnAfterOfflineBootapplication(
			object sender,
			OnlineEventArgs e)
		{
			SymbolConfigObject symbolconfig=Common.GetSymbolConfigObjectForApplication(e.GuidObject);
			if(symbolconfig==null || symbolconfig.GenerateAsSeparateApplication)
				return;

			bool bLoadOnTarget;
			SymbolConfigSignatureTable _xmlExportOnlySelectedSignature;
			SymbolConfigSignatureTable _xmlExportOnlySelectedDataTypes;

			symbolconfig.GenerateXmlExportfileWithoutStatistics(out bLoadOnTarget, out _xmlExportOnlySelectedSignature, out _xmlExportOnlySelectedDataTypes);
		}

		/// <summary>
		/// After code generation the XML export file is rewritten when it is transferred to the
		/// device or address information is requested.
		/// </summary>
		private static void OnAfterGenerateCode(
			object sender,
			CompileEventArgs e)
		{
			SymbolConfigObject symbolconfig = Common.GetSymbolConfigObjectForApplication(e.ApplicationGuid);
			if (symbolconfig == null)
				return;

			if (symbolconfig.TransferXML
				|| symbolconfig.GenerateAddressInfo)
			{
				bool bLoadOnTarget;
				SymbolConfigSignatureTable _xmlExportOnlySelectedSignature;
				SymbolConfigSignatureTable _xmlExportOnlySelectedDataTypes;

				symbolconfig.GenerateXmlExportfileWithoutStatistics(out bLoadOnTarget, out _xmlExportOnlySelectedSignature, out _xmlExportOnlySelectedDataTypes);
			}
		}



		/// <summary>
		/// Sends the stream to the named file on the device and blocks until done, polling every 10
		/// ms while pumping the Windows Forms message loop so the progress display and the abort
		/// request stay responsive.
		/// </summary>
		private static void FileTransfer(IOnlineDevice2 online,AuthFileStream file,string	sTargetName)
		{
			IFileDownload2 download=(IFileDownload2) online.CreateFileDownload(file,sTargetName);

			if (download is ICheckedFileTransfer)
				((ICheckedFileTransfer)download).DisableCheckedFileTransfer();

			// start download
			IAsyncResult iAsyncResult=download.BeginDownload(true, null, null);

			// check async state
			IProgressCallback progress  = APEnvironment.Engine.StartLengthyOperation();
			progress.Abortable = true;
			try 
			{
				long	nOldTransferBytes = 0;

				while(!iAsyncResult.AsyncWaitHandle.WaitOne(10, false))
				{
					// get current status
					DownloadProgress eProgress;
					long lMax;
					long lPos;
					download.GetProgress(iAsyncResult, out eProgress, out lMax, out lPos);

					switch(eProgress)
					{
						case DownloadProgress.Init:
							progress.TaskProgress("Initialize", 0);
							break;
						case DownloadProgress.Transfer:
							// TaskProgress receives the growth since the last poll, not the total:
							// lMax values 4096 then 10240 report 4096 then 6144.
							progress.TaskProgress("Download", ((int) (lMax - nOldTransferBytes)));
							nOldTransferBytes = lMax;
							break;
						case DownloadProgress.End:
							progress.TaskProgress("Finish", 0);
							break;
					}
					// An abort only requests cancellation; the loop keeps polling until the wait
					// handle is signaled.
					if(progress.Aborting)
						download.CancelDownload(iAsyncResult);
					// update GUI and call readers
					Application.DoEvents();
				}
			} 
			catch(Exception ex) 
			{
				Debug.WriteLine(ex); // show in output window
				// A failure while polling goes to debug output and is replaced by a generic
				// exception; EndDownload is then skipped, while finally still closes the progress
				// operation.
				throw new Exception("File transfer failed");
			} 
			finally 
			{
				progress.Finish();
			}
			// finish current download 
			download.EndDownload(iAsyncResult);
		}


		/// <summary>
		/// Opens the local XML export file, then finds the application's device and its online
		/// connection. If there is no device, the online device is not IOnlineDevice3, or it is not
		/// connected, the method returns without a transfer. The finally block closes the stream on
		/// every path, these early returns included.
		/// </summary>
		private static void TransferXMLFile(
			SymbolConfigObject symbolconfig,
			Guid guidAppl,
			KindOfDownloadCommand kindOfCommand)
		{
			string stLocalFilePath=symbolconfig.GetXMLFilename();
			AuthFileStream streamToSend = null;
			try
			{
				streamToSend=AuthFile.Open(stLocalFilePath,FileMode.Open);
				// Device finden
				IDeviceObject device=GetDevice(guidAppl);
				if(device == null)
					return;
				Guid deviceGuid=device.MetaObject.ObjectGuid;
				IOnlineDevice3 online = APEnvironment.OnlineMgr.GetOnlineDevice(deviceGuid) as IOnlineDevice3;
				if (online == null)
					return;

				if(!online.IsConnected)
					return;

				// file name of project symbol file on the PLC
				string sTargetName = null;
				// file name of boot project symbol file on the PLC
				string sBootTargetName = null;				

				//create boot xml file
				if(kindOfCommand==KindOfDownloadCommand.OnlineChange)
				{
					// An online change sends the file only under the boot name, the application
					// name plus ".boot.xml". Any other kind sends it only as the application name
					// plus ".xml" inside the folder chosen by XmlFileFolderHelper.
					sBootTargetName = symbolconfig.GetAppName() + ".boot.xml";
				}
				else
				{
					string stFileName = symbolconfig.GetAppName();
					XmlFileFolderHelper xmlFilefolderHelper = new XmlFileFolderHelper(deviceGuid, online);
					sTargetName = xmlFilefolderHelper.GetFolderName(stFileName) + stFileName + ".xml";
				}	
					
				if (sTargetName != null)
					FileTransfer(online,streamToSend,sTargetName);
				if (sBootTargetName != null)
				{
					// Rewinds the stream so the boot copy is read from its start.
					streamToSend.Position = 0;
					FileTransfer(online,streamToSend,sBootTargetName);
				}
			}
			finally
			{
				if(streamToSend!=null)
					streamToSend.Close();
			}
		}

		#endregion

		#region LanguageModelMgr

		/// <summary>
		/// On a simulation mode change, walks the tree under the PLC logic object of the primary
		/// project, provided that object still exists.
		/// </summary>
		private static void LanguageModelMgr_AfterSimulationModeChanged(object sender, SimulationModeArgs args)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return;
			int projectHandle = project.Handle;
			if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, args.PlCLogicObjectGuid))
				return;
			IMetaObjectStub appRoot = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, args.PlCLogicObjectGuid);
			UpdateLanguageModelAfterSimulationModeChangedRecursively(appRoot);
		}


		/// <summary>
		/// Descends into nested applications. Each symbol configuration found with direct IO access
		/// enabled and no obstacle from CheckEffectiveDirectIoAccess has its language model put
		/// again. Other object types are neither handled nor descended into.
		/// </summary>
		private static void UpdateLanguageModelAfterSimulationModeChangedRecursively(IMetaObjectStub parent)
		{
			foreach (Guid guid in parent.SubObjectGuids)
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, guid);
				if (typeof(IApplicationObject).IsAssignableFrom(mo.ObjectType))
				{
					UpdateLanguageModelAfterSimulationModeChangedRecursively(mo);
				}
				else if (typeof(SymbolConfigObject).IsAssignableFrom(mo.ObjectType))
				{
					SymbolConfigObject ptd = (SymbolConfigObject)APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid).Object;
					if (!ptd.EnableDirectIoAccessSetting)
						continue;
					if (ptd.CheckEffectiveDirectIoAccess() != DirectIoAccessObstacles.None)
						continue;
					// direct IO access so we need the ST-model also for going online/offline, too
					APEnvironment.LanguageModelMgr.PutLanguageModel(ptd, true);
				}
			}
		}
		/// <summary>
		/// Before an application compiles, its symbol configuration first tries to add the
		/// variable-access library and then drops its cached values; an empty application GUID is
		/// ignored.
		/// </summary>
		private static void OnLanguageModelMgr_BeforeCompile(
			object sender,
			CompileEventArgs e)
		{
			if (e.ApplicationGuid == Guid.Empty)
				return;

			System.Guid guidAppl = e.ApplicationGuid;  

			// insert the variable access library and reset the cached values
			SymbolConfigObject symbolconfig=Common.GetSymbolConfigObjectForApplication(guidAppl);
			if(symbolconfig!=null)
			{
				symbolconfig.TryToInsertIecVaraccessLibrary(guidAppl);
				symbolconfig.ClearCachedValues();
			}		
		}

		private static void OnAfterLazyLibraryLoad(
			object sender,
			EventArgs eventArgs)
		{
			if (CompilerVersions.GE_V35_9_0
				|| !CompilerVersions.GE_V35_8_30) // only for compiler versions from 3.5.8.30 up to (excluding) 3.5.9.0
				return;

			ICompileContext[] compileContexts = APEnvironment.LanguageModelMgr.ReferenceContexts;
			if (compileContexts == null
				|| compileContexts.Length == 0)
				return;

			foreach (ICompileContext context in compileContexts)
			{
				// ICompileContext for an application having SymbolConfigurations include the "__SymbolConfigChangeDetection" signature
				if (context.GetSignature("__SymbolConfigChangeDetection") == null)
					continue;

				// Configurations generated as a separate application are skipped; for the others
				// the language model is put again after the lazy library load.
				if (Common.GetSymbolConfigObjectForApplication(context.ApplicationGuid) is SymbolConfigObject symbolConfig
					&& !symbolConfig.GenerateAsSeparateApplication)
					APEnvironment.LanguageModelMgr.PutLanguageModel(symbolConfig, true);
			}
		}

		/// <summary>
		/// Walks every object of the primary project. Each symbol configuration refreshes its
		/// variable-access library, adjusts its OPC UA content settings from the previous to the
		/// new compiler version, and then clears its cached values.
		/// </summary>
		private static void OnCompilerVersionChanged(
						object sender,
						CompilerVersionChangedEventArgs args)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return;
			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
			{
				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
				if (typeof(SymbolConfigObject).IsAssignableFrom(metaObject.ObjectType))
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, metaObject.ObjectGuid);
					if (mo != null)
					{
						SymbolConfigObject symbolconfig = mo.Object as SymbolConfigObject;
						if (symbolconfig != null)
						{
							symbolconfig.TryToRefreshIecVaraccessLibrary();
							symbolconfig.RefreshOPCUAContentSettings(args.PreviousCompilerVersion, args.NewCompilerVersion);
							symbolconfig.ClearCachedValues();
						}
					}
				}
			}
		}

		/// <summary>
		/// Supplies the generated language model of the application's symbol configuration to its
		/// compile. Generation runs once on a read-only copy; if it reports changed selections, the
		/// object is reopened for modification to store them.
		/// </summary>
		private static void OnLanguageModelMgr_AddLateLanguageModel(
			object sender,
			AddLanguageModelEventArgs e)
		{
			if (e.ApplicationGuid == Guid.Empty)
				return;

			// get plugin SymbolConfig(s)
			IMetaObjectStub mo = Common.GetChildSymbolConfigIf(e.ApplicationGuid);

			// SymbolConfig found?
			if (mo != null)
			{
				// do the generation in once since all globals are write_protected so we can't update errorCounter
				bool bEffectsLanguageModel = false;
				SymbolConfigSignatureTable xmlExportOnlySelectedSignature = null;
				SymbolConfigSignatureTable xmlExportOnlySelectedDataTypes = null;

				IMetaObject tmp=APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle,mo.ObjectGuid);
				if (tmp != null)
				{
					SymbolConfigObject symbolconfig = tmp.Object as SymbolConfigObject;
					if (symbolconfig != null && !symbolconfig.GenerateAsSeparateApplication)
					{
						string _stLanguageModel = symbolconfig.GenerateLanguageModelAndXmlExportFile(out bEffectsLanguageModel, out xmlExportOnlySelectedSignature, out xmlExportOnlySelectedDataTypes);
						if (_stLanguageModel != null)
						{
							e.LanguageModelList.AddLanguageModel(_stLanguageModel);

							// The model text is also written as UTF-16 little-endian with byte
							// order mark to SymbolConfigLmm.xml when Common.DebugPath names an
							// existing directory; a failure of this dump is only traced.
							try
							{
								string path = Common.DebugPath;
								if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
								{
									AuthFile.WriteAllText(Path.Combine(path, "SymbolConfigLmm.xml"), _stLanguageModel, new UnicodeEncoding(bigEndian: false, byteOrderMark: true));
								}
							}
							catch (Exception ex)
							{
								Trace.Write(ex);
							}
						}
					}

					// Clearing the read copy keeps the finally block below from handing it to
					// SetObject if GetObjectToModify throws.
					tmp = null;
				}
				
				if (bEffectsLanguageModel)
				{
					// but we can (if the guy lucks) overrule the write_protected condition later
					try
					{				
						tmp=APEnvironment.ObjectMgr.GetObjectToModify(mo.ProjectHandle,mo.ObjectGuid);					
						if(tmp!=null)
						{
							SymbolConfigObject symbolconfig=tmp.Object as SymbolConfigObject;
							if(symbolconfig!=null)
							{
								xmlExportOnlySelectedSignature.UpdateCollection(symbolconfig.SelectedSignatures);
								xmlExportOnlySelectedDataTypes.UpdateCollection(symbolconfig.SelectedTypes);
							}

							// Commits the updated collections; tmp is then cleared so finally does
							// not release the object again, whereas any earlier failure makes
							// finally release it with false.
							APEnvironment.ObjectMgr.SetObject(tmp,true, typeof(SymbolConfigWatcher));
							tmp=null;
						}
					}
					catch
					{
						// writeprotect can't be manipulated while the application is online
						Common.AddSymbolConfigurationMessage(
							PELTELOR.ElreVia.SymbolConfigObject.Strings.SymbolConfig_Error_SymbolConfigWriteProtected,
							PELTELOR.ElreVia.Core.Messages.Severity.Error);
						// The write-protection error is reported before the exception goes on to
						// the caller.
						throw;
					}
					finally
					{
						if(tmp!=null)
							APEnvironment.ObjectMgr.SetObject(tmp,false, typeof(SymbolConfigWatcher));
					}
				}
			}
		}

		/// <summary>
		/// After a rename in the primary project, deletes the symbol file left under the old name;
		/// errors are only traced.
		/// </summary>
		private static void OnObjectRenamed(
			object sender,
			ObjectRenamedEventArgs e)
		{
			try
			{
				IProject project=APEnvironment.Engine.Projects.PrimaryProject;
				if(project==null || project.Handle!=e.ProjectHandle)
					return;
				// get symbol configuration
				SymbolConfigObject symbolconfig=Common.GetSymbolConfigObjectForApplication(e.ObjectGuid);
				// not SymbolConfiguration?
				if(symbolconfig==null)
					return;
				// delete old symbol file
				string oldXmlFilename=symbolconfig.GetXMLFilename();
				// The code takes GetXMLFilename to end in the new name plus ".xml" and swaps that
				// tail for the old name: with NewName "Pump2" the last 9 characters are cut and,
				// for OldName "Pump1", "Pump1.xml" is appended.
				LongPathFile.Delete(oldXmlFilename.Substring(0,oldXmlFilename.Length-(e.NewName.Length+".xml".Length))+e.OldName+".xml",false,true);
			}
			catch(Exception ex)
			{
				Trace.Write(ex);
			}
		}

		private static void OnObjectRemoved(
			object sender,
			ObjectRemovedEventArgs e)
		{
			if (!(e.MetaObject.Object is ISymbolConfigObject))
				return;
			RemoveOrphanedInterfaceLibReferences(e);
		}

		/// <summary>
		/// Finds, among the libraries referenced by the removed object's parent, the one
		/// correlating with the IecVarAccess system library and unloads it from that parent; the
		/// warning flag is not used and any exception is swallowed.
		/// </summary>
		private static void RemoveOrphanedInterfaceLibReferences(ObjectRemovedEventArgs e)
		{
			try
			{
				string[] libIds = APEnvironment.LibraryLoader.GetReferencedLibraries(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid, null, null);

				bool warning;
				string interfaceLibId = SymbolConfigObject.FindCorrelatingLibIf("IecVarAccess, 3.3.1.20 (System)", libIds, out warning);
				if (interfaceLibId != null)
					// removing a library that is not referenced does no harm (IsSystemLibManager, return null, see LoadSystemLibrary)
					APEnvironment.LibraryLoader.UnloadSystemLibrary(interfaceLibId, e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
			}
			catch
			{ // just trial attempt to silently remove vaguely accessible library references
			}
		}

		#endregion

		/// <summary>
		/// Refreshes ISymbolConfigIf library of the symbolconfig for all applications of the updated device
		/// </summary>
		private static void OnDeviceUpdated(object sender, PELTELOR.ElreVia.DeviceObject.DeviceEventArgs e)
		{
			// Only devices whose identification type is 4096 are handled. The loop takes the first
			// child of the device that is a PLC logic object and treats each of its sub-objects as
			// an application. Each application with a symbol configuration refreshes its
			// variable-access library, and the loop ends after that first PLC logic child.
			if (e.DeviceIdentification.Type != 4096)
				return;
			foreach (Guid child in APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid).SubObjectGuids) // plclogic-folder
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, child);
				if (typeof(IPlcLogicObject).IsAssignableFrom(mo.ObjectType))
				{
					foreach (Guid appGuid in mo.SubObjectGuids) // applications inside the plclogic-folder assumed
					{
						SymbolConfigObject symbolconfig = Common.GetSymbolConfigObjectForApplication(appGuid);
						if (symbolconfig != null)
						{
							// refresh ISymbolConfigIf library
							symbolconfig.TryToRefreshIecVaraccessLibrary(appGuid);
						}
					}
					break; // out of loop
				}
			}
		}
	}
}
