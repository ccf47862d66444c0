/*
 * Keeps generated project objects in step with data source objects by reacting to object manager,
 * language model and online events. Once all system instances exist, handlers are attached. Adding
 * a data sources container inserts its library and a task. Modifying, renaming or removing a
 * single data source runs UpdateDataSourceObjects, which rebuilds DUTs, a variable GVL, a
 * constants GVL, alarm text lists and image pools in the application's "DataSources_Objects"
 * folder. A Hashtable of DUT names, gathered from this and sibling data sources, decides which
 * DUTs the final cleanup keeps. Before a plain download without fast online change, explicit
 * mappings cancel it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.DataSourcesObject.Provider;

using PELTELOR.ElreVia.DataSourcesObject;
using System.IO;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core.External;


namespace PELTELOR.ElreVia.DataSourcesObject
{
	/// <summary>
	/// Registered as a system instance. Its handlers are attached only in
	/// OnAllSystemInstancesAvailable, so none of them runs until that callback has been made.
	/// </summary>
	[TypeGuidAttribute("{4694D86B-76BD-4F98-AB29-F7EA19268D4D}")]
	[SystemInterface("PELTELOR.ElreVia.DataSourceObject.DataSourcesEventWatcher")]
	public class DataSourcesEventWatcher : ISystemInstanceRequiresInitialization
	{
		#region properties
		public object ImagePoolObject { get; private set; }

		#endregion

		#region ISystemInstanceRequiresInitialization methods

		/// <summary>
		/// Attaches six handlers to the object, language model and online managers; each call adds
		/// them again, so a second call would run every update twice.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);

			APEnvironment.LanguageModelMgr.AddLateLanguageModel += new AddLanguageModelEventHandler(OnAddLateLanguageModel);
			APEnvironment.OnlineMgr.BeforeApplicationDownload +=new BeforeApplicationDownloadEventHandler(OnBeforeApplicationDownload);
		}

		/// <summary>
		/// Only a plain Download is checked, and only when the application has no ICompileContext19
		/// or is not doing a fast online change. Each data source below the application object is
		/// tested in turn, and the first one with an explicit mapping cancels the download and ends
		/// the loop.
		/// </summary>
		private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
		{
			OnlineCancelDownloadEventArgs coe = e as OnlineCancelDownloadEventArgs;
			if(coe != null)
			{
				if (coe.KindOf == KindOfDownloadCommand.Download)
				{
					ICompileContext19 cc = APEnvironment.LanguageModelMgr.GetCompileContext(e.GuidObject) as ICompileContext19;
					if (null == cc || false == cc.bFastOnlineChange)
					{
						foreach (IDataSourceObject dso in Utilities.GetAllObjectsOfTypeBelow<IDataSourceObject>(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.GuidObject))
							if (CheckForExplicitMappings(dso, e))
								return;
					}
				}
			}
		}

		/// <summary>
		/// Returns true after cancelling the download when a top-level mapping or a structured
		/// mapping type is not CreateNew. The message shows the data source name and the offending
		/// create type.
		/// </summary>
		private bool CheckForExplicitMappings(IDataSourceObject dso, OnlineCancelEventArgs e)
		{
			string s = Strings.CancelOnlineChange;
			
			// Top-level mappings are checked before mapping types, so a non-CreateNew top-level
			// mapping is the one reported when both kinds exist.
			foreach (IMappingInstanceBase b in dso.Mapping.ToplevelMappings.Mappings)
			{
				IMappingInstanceToplevel mit = b as IMappingInstanceToplevel;
				if (MapCreateType.CreateNew != mit.MapCreateType)
				{
					// Cancel gets an exception whose message is formatted with the data source
					// name and the create type. Returning at once means only the first offending
					// mapping is reported.
					e.Cancel(new Exception(string.Format(s, dso.MetaObject.Name, mit.MapCreateType)));
					return true;
				}
			}
			// Only structured types can cancel here; enumerations and other mapping types are
			// passed over by the null check.
			foreach (IMappingTypeBase tb in dso.Mapping.MappingTypes)
			{
				IMappingTypeStructured mts = tb as IMappingTypeStructured;
				if (null != mts && MapCreateType.CreateNew != mts.MapCreateType)
				{
					e.Cancel(new Exception(string.Format(s, dso.MetaObject.Name, mts.MapCreateType)));
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Walks every object of the primary project and forwards the late language model request
		/// to the first DataSourcesObject whose parent is the event's application. The return after
		/// that first match means no other data sources object is consulted.
		/// </summary>
		void OnAddLateLanguageModel(object sender, PELTELOR.ElreVia.Core.LanguageModel.AddLanguageModelEventArgs e)
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				if (typeof(DataSourcesObject).IsAssignableFrom(mos.ObjectType) && e.ApplicationGuid == mos.ParentObjectGuid)
				{
					((DataSourcesObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object).AddLateLanguageModel(e);
					return;
				}
			}
		}

		/// <summary>
		/// The old-named variable GVL and "&lt;old&gt;Constants" GVL are removed, text lists are
		/// renamed from the old to the new name, and then a regular update writes the GVLs under
		/// the new name. The folder lookup passes false, whereas the container-removal handler
		/// passes true with the note that it clears the folder contents.
		/// </summary>
		private void OnObjectRenamed(object sender, PELTELOR.ElreVia.Core.Objects.ObjectRenamedEventArgs e)
		{
			IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(IDataSourceObject).IsAssignableFrom(mo.ObjectType))
			{
				Guid appGuid = ObjHelper.FindParentApplication(mo.ProjectHandle, mo.ParentObjectGuid);
				Guid folderGuid = ObjHelper.FindOrCreateFolderByName(mo.ProjectHandle, appGuid, "DataSources_Objects", false);

				// Empty content with true as the last argument removes the GVL, the same call
				// EnsureTopLevelGVL makes in removal mode.
				ObjHelper.FindOrCreateOrRemoveGVLByName(mo.ProjectHandle, appGuid, folderGuid, e.OldName, string.Empty, true);
				string gvlConstantsOldname = e.OldName + "Constants";
				ObjHelper.FindOrCreateOrRemoveGVLByName(mo.ProjectHandle, appGuid, folderGuid, gvlConstantsOldname, string.Empty, true);
				ObjHelper.RenameAllTextlistsOfDatasource(mo.ProjectHandle, appGuid, folderGuid, e.OldName, e.NewName);

				IDataSourceObject dataSourceObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as IDataSourceObject;
				UpdateDataSourceObjects(dataSourceObject, false);
			}
		}

		/// <summary>
		/// Regeneration is skipped while the engine suppresses language model updates, so changes
		/// made then leave the generated objects as they were until a later modification or rename.
		/// </summary>
		private void OnObjectModified(object sender, PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventArgs e)
		{
			IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(IDataSourceObject).IsAssignableFrom(mo.ObjectType))
			{
				IDataSourceObject dataSourceObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as IDataSourceObject;

				if (!APEnvironment.Engine.IsUpdateLanguageModelSuppressed)
				{
					UpdateDataSourceObjects(dataSourceObject, false);
				}
			}
		}

		/// <summary>
		/// The removed object is read from the event's meta object. A single data source is
		/// regenerated in removal mode. For a container, the data sources library is unloaded from
		/// the application's library manager when both can be found, and the generated folder is
		/// then cleared.
		/// </summary>
		private void OnObjectRemoved(object sender, PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventArgs e)
		{
			IDataSourceObject dataSourceObject = e.MetaObject.Object as IDataSourceObject;
			if(null != dataSourceObject)
			{
				UpdateDataSourceObjects(dataSourceObject, true);
				return;
			}
			IDataSourcesObject dataSourcesObject = e.MetaObject.Object as IDataSourcesObject;
			if(null != dataSourcesObject)
			{
				// Without a parent, the library lookup is skipped, but the folder step below still
				// runs.
				if (Guid.Empty != e.MetaObject.ParentObjectGuid)
				{
					Guid appLibMan = Common.GetApplicationLibMan(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
					if (appLibMan != Guid.Empty)
					{
						ILibManItem libManItem = Common.FindDataSourcesLibraryInLibMan(e.MetaObject.ProjectHandle, appLibMan);
						if (null != libManItem)
							APEnvironment.LibraryLoader.UnloadSystemLibrary(libManItem.Name, e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
					}
				}
				// clear the folder contents manually
				ObjHelper.FindOrCreateFolderByName(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid, "DataSources_Objects", true);
			}
		}

		/// <summary>
		/// Only a data sources container triggers this setup: the library is inserted first, then a
		/// task calling Datasources.Datasources_PRG is added. Any exception from the task step is
		/// swallowed, so the add itself is not affected.
		/// </summary>
		private void OnObjectAdded(object sender, PELTELOR.ElreVia.Core.Objects.ObjectEventArgs e)
		{
			IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(IDataSourcesObject).IsAssignableFrom(mo.ObjectType))
			{
				Common.TryToInsertDataSourcesLibrary(e.ProjectHandle, e.ObjectGuid);

				try
				{
					ITaskConfigUtilities tcu = APEnvironment.CreateTaskConfigUtilities();
					tcu.Initialize(e.ProjectHandle, e.ObjectGuid);
					tcu.AddTask("Datasources.Datasources_PRG", "DatasourcesTask", "datasources", 50, false);
				}
				catch {}
			}
		}

		#endregion

		#region private implementation

		/// <summary>
		/// Flag values combine bitwise; for example, 3 means ResetGuidsOnly together with
		/// NoUpdateLanguageModel.
		/// </summary>
		[Flags]
		enum UpdateDatasourceFlags 
		{
			NothingSpecial     = 0,
			ResetGuidsOnly     = 1,
			NoUpdateLanguageModel = 2
		};

		private string GenerateTextDocumentForGVL(IMappingInstances ToplevelMappings, string stGVLName, IDataSourceObject dso, bool bNeedsQualifiedOnly)
		{
			StringBuilder sb = new StringBuilder();

			//add the libversion comment
			sb.Append(GVLH.GEN_CODE_COMMENT);
			sb.AppendLine();

			//add the start GVL line
			sb.Append("VAR_GLOBAL");
			sb.AppendLine();

			// add a guid pragma
			sb.AppendFormat("\t{{messageguid '{0}'}}", dso.MetaObject.ObjectGuid);
			sb.AppendLine();

			//add the variablelist
			foreach (IMappingInstanceToplevel mb in ToplevelMappings.Mappings)
			{
				//check whether the datatype is defined
				IMappingTypeBase mappingTypeBase = dso.Mapping.GetMappingTypeByName(mb.MappingTypeName);
				// A mapping whose type name is not found, or that maps to an existing variable,
				// still gets an empty line from the AppendLine below.
				if (null != mappingTypeBase)
				{
					if (MapCreateType.MapToExisting != mb.MapCreateType)
					{
						SourcePositionTool tool = SourcePositionTool.CreateForMappingInstanceTopLevel(mb, MappingPositionInfo.LocalName);
						string mappingTypeLocalType = mappingTypeBase.LocalType.Replace("#", "_");
						sb.AppendFormat("\t{2}{0} : {1};", mb.LocalVariableName, mappingTypeLocalType, tool.PositionPragma);
					}
				}
				sb.AppendLine();
			}

			//add the end GVL line
			sb.Append("END_VAR");
			sb.AppendLine();

			return sb.ToString();
		}

		private string GenerateTextDocumentForConstantGVL(string stGVLName, IDataSourceObject dso)
		{
			StringBuilder sb = new StringBuilder();

			//add the libversion comment
			sb.Append(GVLH.GEN_CODE_COMMENT);
			//add the start GVL line
			sb.Append("VAR_GLOBAL CONSTANT");
			sb.AppendLine();
			sb.AppendLine("\t{implicit on}");

			//add the variablelist
			IEnumerable<IAdditionalBrowseInfo> additionalBrowseInfo = dso.LastAdditionalBrowseInfoResult;
			if(null != additionalBrowseInfo)
			{
				foreach(IAdditionalBrowseInfo info in additionalBrowseInfo)
				{
					string temp = info.GetGVLDeclarationSTSnippet();
					if(!string.IsNullOrEmpty(temp))
						sb.AppendLine(temp);
				}
			}
			
			sb.AppendLine("\t{implicit of}");

			//add the end GVL line
			sb.Append("END_VAR");
			sb.AppendLine();

			return sb.ToString();
		}

		/// <summary>
		/// Regenerates everything derived from one data source, in this order. Sibling types are
		/// collected, which fills htDUTs. This source's DUTs are written unless it is being
		/// removed. Related objects are purged on removal or after a browse. Both GVLs are written
		/// or removed. After a browse, text lists and image pools are added. Finally, DUTs not
		/// named in htDUTs are removed; on removal only siblings' names remain, so this source's
		/// own unshared DUTs go.
		/// </summary>
		private void UpdateDataSourceObjects(IDataSourceObject dso, bool bRemoved)
		{
			//get the global and the datatype folder
			Guid appGuid = ObjHelper.FindParentApplication(dso.MetaObject.ProjectHandle, dso.MetaObject.ParentObjectGuid);
			Hashtable htDUTs = new Hashtable();

			IMetaObject parentMo = APEnvironment.ObjectMgr.GetObjectToRead(dso.MetaObject.ProjectHandle, dso.MetaObject.ParentObjectGuid);
			// The last argument is true only when the parent has no sub-objects, for example after
			// its last data source is gone, matching the true the container-removal handler passes
			// to clear the folder.
			Guid folderGuid = ObjHelper.FindOrCreateFolderByName(dso.MetaObject.ProjectHandle, appGuid, "DataSources_Objects", (0 == parentMo.SubObjectGuids.Length));

			// collect all other structured datatypes for dublicate check
			bool bNeedsQualifiedOnly;
			LDictionary<IMappingTypeStructured, IDataSourceObject> allOtherStructuredTypes;
			LDictionary<IMappingTypeEnumeration, IDataSourceObject> allOtherEnumerationTypes;
			// bNeedsQualifiedOnly comes back true whenever any sibling data source exists.
			CollectAllOtherStructuredTypes(dso, htDUTs, parentMo, out bNeedsQualifiedOnly, out allOtherStructuredTypes, out allOtherEnumerationTypes);

			// regenerate generated DUT objects from structured mapping types
			if(!bRemoved)
			{
				EnsureAllStructuredTypes(dso, appGuid, htDUTs, folderGuid, allOtherStructuredTypes, allOtherEnumerationTypes);
			}

			if (bRemoved || dso.AfterBrowse) // check afterBrowse because of renaming in preview.
			{
				// first remove all Children of current DSO
				RemoveAllRelatedObjects(dso, bRemoved, appGuid, folderGuid);
			}

			// GVLs are written after the purge step, so the ones just written are not caught by
			// it.
			EnsureTopLevelGVL(dso, bRemoved, appGuid, folderGuid, bNeedsQualifiedOnly);
			EnsureConstantGVL(dso, bRemoved, appGuid, folderGuid);

			// Text lists and image pools are only created after a browse, and never when removing.
			if (!bRemoved && dso.AfterBrowse)
			{
				AddAlarmConfigObjects(dso, appGuid, folderGuid);
				AddImagePoolObjects(dso, appGuid, folderGuid);
			}

			// remove unused DUTS
			ObjHelper.RemoveUnusedDUTs(htDUTs, dso.MetaObject.ProjectHandle, folderGuid);
		}

		/// <summary>
		/// Creates a DUT for every structured type with CreateNew, and for
		/// every enumeration. Array types are skipped. A type that conflicts with one owned by
		/// another data source is not written, but its name is still recorded so it is kept.
		/// </summary>
		private static void EnsureAllStructuredTypes(IDataSourceObject dso, Guid appGuid, Hashtable htDUTs, Guid folderGuid, LDictionary<IMappingTypeStructured, IDataSourceObject> allOtherStructuredTypes, LDictionary<IMappingTypeEnumeration, IDataSourceObject> allOtherEnumerationTypes)
		{
			foreach (IMappingTypeBase tb in dso.Mapping.MappingTypes)
			{
				if (tb is IMappingTypeStructured)
				{
					IMappingTypeStructured mts = tb as IMappingTypeStructured;
					if (MapCreateType.CreateNew == mts.MapCreateType || MapCreateType.CreateNew == mts.MapCreateType)
					{
						// Example: LocalType "A#B" becomes DUT name "A_B", while any type
						// containing "ARRAY[" produces no DUT at all.
						string stDutName = mts.LocalType;
						// no arrays
						if (!stDutName.Contains("ARRAY["))
						{
							stDutName = stDutName.Replace("#", "_");
							// An exception while generating or writing skips only this type. Its
							// name is then absent from htDUTs unless a sibling recorded it, so
							// cleanup may remove an older DUT of that name.
							try
							{
								string stContent = Utilities.GenerateTextDocumentForDUT(mts, stDutName, dso);

								// need to ensure that we have /DataSources_DUTs folder
								IDataSourceObject dso2;
								bool bHasConflict = Utilities.HasTypeConflict(allOtherStructuredTypes, mts, stContent, out dso2);
								if (!bHasConflict)
								{
									ObjHelper.FindOrCreateDUTByName(dso.MetaObject.ProjectHandle, appGuid, folderGuid, stDutName, stContent);
								}
								if (!htDUTs.ContainsKey(stDutName))
								{
									htDUTs.Add(stDutName, null);
								}
							}
							catch (Exception)
							{
							} 
						}
					}
				}
				else if (tb is IMappingTypeEnumeration)
				{
					IMappingTypeEnumeration mte = tb as IMappingTypeEnumeration;
					string stDutName = mte.LocalType;
					stDutName = stDutName.Replace("#", "_");
					// Enumerations skip the CreateNew and array tests and follow the same
					// generate, conflict-check and record steps as structured types.
					try
					{
						string stContent = Utilities.GenerateTextDocumentForEnumeration(mte, stDutName, dso);

						// need to ensure that we have /DataSources_DUTs folder
						IDataSourceObject dso2;
						bool bHasConflict = Utilities.HasTypeConflictEnumeration(allOtherEnumerationTypes, mte, stContent, out dso2);
						if (!bHasConflict)
						{
							ObjHelper.FindOrCreateDUTByName(dso.MetaObject.ProjectHandle, appGuid, folderGuid, stDutName, stContent);
						}
						if (!htDUTs.ContainsKey(stDutName))
						{
							htDUTs.Add(stDutName, null);
						}
					}
					catch (Exception) 
					{
					} 
				}
			}
		}

		/// <summary>
		/// Scans the parent's sub-objects other than dso itself. Each sibling data source's
		/// structured and enumeration types are mapped to their owner for the conflict checks.
		/// Their names, with "#" replaced by "_", are added to htDUTs once each, so the final
		/// cleanup keeps them.
		/// </summary>
		private static void CollectAllOtherStructuredTypes(IDataSourceObject dso, Hashtable htDUTs, IMetaObject dssoMo, out bool bNeedsQualifiedOnly, out LDictionary<IMappingTypeStructured, IDataSourceObject> allOtherStructuredTypes, out LDictionary<IMappingTypeEnumeration, IDataSourceObject> allOtherEnumerationTypes)
		{
			bNeedsQualifiedOnly = false;
			allOtherStructuredTypes = new LDictionary<IMappingTypeStructured,IDataSourceObject>();
			allOtherEnumerationTypes = new LDictionary<IMappingTypeEnumeration, IDataSourceObject>();
			foreach (Guid subobj in dssoMo.SubObjectGuids)
			{
				if (subobj != dso.MetaObject.ObjectGuid)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(dssoMo.ProjectHandle, subobj);
					if (typeof(IDataSourceObject).IsAssignableFrom(mos.ObjectType))
					{
						// Set for any sibling data source, even one without mapping types.
						bNeedsQualifiedOnly = true;
						IDataSourceObject otherDso = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IDataSourceObject;
						foreach (IMappingTypeBase tb in otherDso.Mapping.MappingTypes)
						{
							if (tb is IMappingTypeStructured)
							{
								IMappingTypeStructured mts = tb as IMappingTypeStructured;
								allOtherStructuredTypes.Add(mts, otherDso);
								if (!htDUTs.ContainsKey(mts.LocalType.Replace("#", "_")))
								{
									htDUTs.Add(mts.LocalType.Replace("#", "_"), null);
								}
							}
							else if (tb is IMappingTypeEnumeration)
							{
								IMappingTypeEnumeration mts = tb as IMappingTypeEnumeration;
								allOtherEnumerationTypes.Add(mts, otherDso);
								if (!htDUTs.ContainsKey(mts.LocalType.Replace("#", "_")))
								{
									htDUTs.Add(mts.LocalType.Replace("#", "_"), null);
								}
							}
						}
					}
				}
			}
		}

		private static void AddImagePoolObjects(IDataSourceObject dso, Guid appGuid, Guid folderGuid)
		{
			IEnumerable<IImagePoolInfo> imagePoolInfo = dso.AlarmConfigReferencedImages;
			if (null != imagePoolInfo)
			{
				foreach (IImagePoolInfo info in imagePoolInfo)
				{
					AddImagePoolObject(dso, appGuid, folderGuid, info);   
				}
			}
		}

		/// <summary>
		/// A null list adds nothing; otherwise each entry is handed to AddAlarmConfigObject.
		/// </summary>
		private static void AddAlarmConfigObjects(IDataSourceObject dso, Guid appGuid, Guid folderGuid)
		{
			IEnumerable<IAlarmConfigTextListInfo> alarmConfigTextListInfo = dso.AlarmConfigTextListInfo;
			if (null != alarmConfigTextListInfo)
			{
				foreach (IAlarmConfigTextListInfo info in alarmConfigTextListInfo)
				{
					AddAlarmConfigObject(dso, appGuid, folderGuid, info);   
				}
			}
		}

		/// <summary>
		/// With exactly one data sources container in the project, lists that container's data
		/// sources. When not removing, the current one is dropped from that list so its own objects
		/// are not protected, and are purged before being regenerated. Names related to the
		/// remaining sources are then collected and passed as the set to spare. With zero or
		/// several containers, an empty set is passed instead.
		/// </summary>
		private static void RemoveAllRelatedObjects(IDataSourceObject dso, bool bRemoved, Guid appGuid, Guid folderGuid)
		{
			List<IMetaObjectStub> dataSourcesMetaObjects = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(dso.MetaObject.ProjectHandle, typeof(IDataSourcesObject));
			Dictionary<string, object> listOfRelatedObjects = null;
			if (null != dataSourcesMetaObjects && 1 == dataSourcesMetaObjects.Count)
			{
				List<IMetaObjectStub> dataSourceMetaObjects = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(dso.MetaObject.ProjectHandle, typeof(IDataSourceObject), dataSourcesMetaObjects[0].ObjectGuid);
				if (!bRemoved)
				{
					// during de-serialize we update all objects for the related datasource, but ... 
					// imagined we add another DSO after browse, but before de-serialize
					// then we update our DSO mapping sets at hand before we deserialize ...
					// to be consistent with the Application we must purge the current one 
					// ( so that it can be added again and remember the child objects (DUTs and GVLs and Pools and ... )
					bool bDSODataFound = false;
					int iListPos = 0;
					// Linear search matching both guid and project handle. Example: [A, B, C] with
					// dso B stops at index 1, and removing it leaves [A, C].
					while (!bDSODataFound && iListPos < dataSourceMetaObjects.Count)
					{
						bDSODataFound = dataSourceMetaObjects[iListPos].ObjectGuid == dso.MetaObject.ObjectGuid &&
										dataSourceMetaObjects[iListPos].ProjectHandle == dso.MetaObject.ProjectHandle;
						if (!bDSODataFound) 
						{ 
							++iListPos; 
						}
					}
					if (bDSODataFound)
					{
						dataSourceMetaObjects.RemoveAt(iListPos);
					}
				}
				// else ... folder will get removed soon too
				listOfRelatedObjects = ObjHelper.GetAllObjectsRelatedToDatasources(dso.MetaObject.ProjectHandle, appGuid, folderGuid, dataSourceMetaObjects);

			}
			else
			{
				listOfRelatedObjects = new Dictionary<string, object>();  // Set of empty names to denote removal of all objects related to ALL datasources.
			}

			ObjHelper.RemoveAllObjectsRelatedToDatasource(dso.MetaObject.ProjectHandle, appGuid, folderGuid, dso.MetaObject.Name, listOfRelatedObjects);
		}

		/// <summary>
		/// In removal mode the content stays empty and the GVL named after the data source is
		/// removed. An exception is swallowed, so the constants GVL step still runs.
		/// </summary>
		private void EnsureTopLevelGVL(IDataSourceObject dso, bool bRemoved, Guid appGuid, Guid folderGuid, bool bNeedsQualifiedOnly)
		{
			try
			{
				string stGVLContent = string.Empty;
				if (!bRemoved)
				{
					stGVLContent = GenerateTextDocumentForGVL(dso.Mapping.ToplevelMappings, dso.MetaObject.Name, dso, bNeedsQualifiedOnly);
				}
				ObjHelper.FindOrCreateOrRemoveGVLByName(dso.MetaObject.ProjectHandle, appGuid, folderGuid, dso.MetaObject.Name, stGVLContent, bRemoved);
			}
			catch (Exception) {}
		}

		/// <summary>
		/// The name is the data source name plus "Constants", for example "Pump" becomes
		/// "PumpConstants", the same name the rename handler removes under the old name.
		/// </summary>
		private void EnsureConstantGVL(IDataSourceObject dso, bool bRemoved, Guid appGuid, Guid folderGuid)
		{
			try
			{
				string stGVLContent = string.Empty;
				string gvlConstantsObjName = dso.MetaObject.Name + "Constants";
				if (!bRemoved)
					stGVLContent = GenerateTextDocumentForConstantGVL(gvlConstantsObjName, dso);
				ObjHelper.FindOrCreateOrRemoveGVLByName(dso.MetaObject.ProjectHandle, appGuid, folderGuid, gvlConstantsObjName, stGVLContent, bRemoved);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Each text list with content and a non-empty name is added as "&lt;data
		/// source&gt;_&lt;application&gt;_&lt;list name&gt;"; for example "DS1", "App", "Alarms"
		/// gives "DS1_App_Alarms". The fifth argument is true when no parent application was found.
		/// </summary>
		private static void AddAlarmConfigObject(IDataSourceObject dso, Guid appGuid, Guid folderGuid, IAlarmConfigTextListInfo alarmConfigTextListInfo)
		{
			ITextListInfo[] textListInfoArray = alarmConfigTextListInfo.GetTextLists();
			if (null != textListInfoArray)
			{
				for(int i=0;i<textListInfoArray.Length;++i)
				{
					if (null != textListInfoArray[i].TextList && !string.IsNullOrEmpty(textListInfoArray[i].TextListName))
					{
						// add textlist
						string objectName = String.Format("{0}_{1}_{2}", dso.MetaObject.Name, alarmConfigTextListInfo.Application, textListInfoArray[i].TextListName);
						ObjHelper.AddObjToFolder(dso.MetaObject.ProjectHandle, objectName, folderGuid, textListInfoArray[i].TextList, Guid.Empty == appGuid, false);
					}
				}
			}
		
		}

		/// <summary>
		/// Adds an empty pool named "&lt;data source&gt;_&lt;image name&gt;", then reopens it for
		/// modification. Each non-empty image is written to a temporary file, imported with
		/// AddNewItem, and the file is deleted. The finally block always hands the object back
		/// through SetObject, with bWasModified true once any image file was written.
		/// </summary>
		private static void AddImagePoolObject(IDataSourceObject dso, Guid appGuid, Guid folderGuid, IImagePoolInfo imagePoolInfo)
		{
			// add pool object
			IImagePoolObject3 imagePoolObj = APEnvironment.CreateImagePoolObject();
			string objectName = String.Format("{0}_{1}", dso.MetaObject.Name, imagePoolInfo.Name);
			Guid imagePoolGuid = ObjHelper.AddObjToFolder(dso.MetaObject.ProjectHandle, objectName, folderGuid, imagePoolObj, Guid.Empty == appGuid, false);

			// add images to pool object
			IMetaObject metaObject = null;
			bool bWasModified = false;
			try
			{
				metaObject = APEnvironment.ObjectMgr.GetObjectToModify(dso.MetaObject.ProjectHandle, imagePoolGuid);
				if (null != metaObject && metaObject.IsToModify)
				{
					imagePoolObj = (metaObject.Object as IImagePoolObject3);
					if (null != imagePoolObj)
					{
						IImagePoolItemInfo[] poolItemInfo = imagePoolInfo.GetImagePoolItems();
						if (null != poolItemInfo)
						{
							for (int i = 0; i < poolItemInfo.Length; ++i)
							{
								byte[] imageContent = poolItemInfo[i].FileContent;
								if (null != imageContent && 0 != imageContent.Length)
								{
									// write image content to temp file
									string tempFolder = Path.GetTempPath();
									// The temp folder and FileID are joined and normalised. IDs
									// that resolve outside the temp folder, such as one starting
									// with "..\", fail IsInsideFolder and that image is skipped.
									string tempFileName = Path.GetFullPath(tempFolder + poolItemInfo[i].FileID);
									if (!IsInsideFolder(tempFolder, tempFileName))
										continue;
									using (AuthFileStream fs = AuthFile.Create(tempFileName))
									{
										fs.Write(imageContent, 0, imageContent.Length);
										bWasModified = true;
									}
									// call pool object to import image from temp file
									imagePoolObj.AddNewItem(poolItemInfo[i].ID,
															tempFileName,
															true,
															false,
															AutoUpdateMode.AutoUpdateOn);
									AuthFile.Delete(tempFileName);
								}
							}
						}
					}
				}
			}
			finally
			{
				APEnvironment.ObjectMgr.SetObject(metaObject, bWasModified, null);
			}
		}

		/// <summary>
		/// A trailing separator is added to the base so that "C:\Temp" does not match "C:\Temp2\a".
		/// The path must be strictly longer than the base, so the folder itself is rejected. Case
		/// is ignored. fullPath is compared as given, so it must already be a full path.
		/// </summary>
		private static bool IsInsideFolder(string baseFolder, string fullPath)
		{
			string fullBase = Path.GetFullPath(baseFolder);
			if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
				fullBase += Path.DirectorySeparatorChar;
			return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase) && fullPath.Length > fullBase.Length;
		}

		#endregion
	}
}
