/*
 * Turns the trend recordings under one application into generated IEC declarations and a task
 * callback, plus an XML summary. DetermineTrendRecordingCycleTime finds the task that calls the
 * manager's cyclic POU and stores that task's cycle time. DetermineTrendRecordingObjectsBufferSize
 * then sizes each recording against its own task, records the task cycle times used, and stores
 * the recordings sorted by key. PutLanguageModel runs these two steps in that order and then sets
 * _bInBeforeCompile, because GetStructuredLanguageModel builds nothing unless that flag is set.
 * The generated global list and the checks it reports all read the state those two steps leave
 * behind.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StructuredView;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;
using PELTELOR.ElreVia.TrendRecordingObjects.Download;
using PELTELOR.ElreVia.TrendRecordingObjects.SyncDownload;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	[TypeGuid("{49395B8D-29D2-40DB-A655-EAE6A5627611}")]
	[StorageVersion("3.5.4.0")]
	internal sealed class TrendRecordingManagerObject : AbstractTrendRecordingObject, ITrendRecordingManagerObject3, ITrendRecordingManagerObject2, ITrendRecordingManagerObject, IObject, IGenericObject, IArchivable, ICloneable, IComparable, ILanguageModelProvider, IStructuredLanguageModelProvider
	{
		/// <summary>
		/// Orders recordings by their Key so that the array index used in the generated variable
		/// names does not depend on the order the object manager returns them in.
		/// </summary>
		private class TrendRecordingComparer : IComparer<TrendRecordingObject>
		{
			public int Compare(TrendRecordingObject x, TrendRecordingObject y)
			{
				return x.Key.CompareTo(y.Key);
			}
		}

		/// <summary>
		/// Serves as the namespace for the name-based GUID of the generated task callback POU, so
		/// that GUID is the same on every build of the same manager object.
		/// </summary>
		private static readonly Guid PLUGIN_GUID = PlugInGuidAttribute.FromAssembly(Assembly.GetExecutingAssembly()).Guid;

		/// <summary>
		/// Task POU names are matched against this text, in lower case and by substring, to find
		/// the task that drives the manager.
		/// </summary>
		private const string POU_TO_CALL = "GlobalInstances.g_TrendRecordingManager.CyclicCall";

		/// <summary>
		/// Used as the callback POU's name, as its return variable's name and as the seed of its
		/// GUID.
		/// </summary>
		private const string TASK_CALLBACK_FCT = "Trend_TaskEntry";

		private const string ERROR_PRAGMA = "error '{0}' show_compile";

		/// <summary>
		/// Set by DetermineTrendRecordingCycleTime and read when errors are added to the global
		/// list. A search that returns early, before the task loop, leaves the previous value in
		/// place.
		/// </summary>
		private bool _bPouFound;

		/// <summary>
		/// Cycle time of the manager's task, which every recording's buffer size is scaled against.
		/// If no task is found, it keeps its previous value.
		/// </summary>
		private uint _uiCycleTimeMillis;

		/// <summary>
		/// Holds only the tasks that some recording references, keyed by task name, each with its
		/// cycle time from the first recording that names it. It is rebuilt on every buffer-size
		/// pass.
		/// </summary>
		private Dictionary<string, uint> _htTaskCycleTimes = new Dictionary<string, uint>();

		/// <summary>
		/// Holds the recordings sorted by Key, or null until the first buffer-size pass has run.
		/// Generated buffer variables are numbered by their index in this array.
		/// </summary>
		private TrendRecordingObject[] _trendRecordingObjects;

		/// <summary>
		/// True only while PutLanguageModel is pushing the model, which is the one window in which
		/// GetStructuredLanguageModel returns a model.
		/// </summary>
		private bool _bInBeforeCompile;

		/// <summary>
		/// Turns a task interval into whole milliseconds. Plain numbers are parsed directly and
		/// anything else goes through the IEC duration converter. Examples: "ms" with "10" gives
		/// 10, and "us" with "2000" gives 2. "us" with "500" gives 0 through integer division. Any
		/// other non-empty unit also gives 0.
		/// </summary>
		private uint GetCycleTimeMillis(ITaskObject taskObject)
		{
			uint result = 0u;
			if (taskObject.IntervalUnit == "ms")
			{
				if (!uint.TryParse(taskObject.Interval, out result))
				{
					result = (uint)APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetDuration(taskObject.Interval);
				}
			}
			else if (taskObject.IntervalUnit == "us" || taskObject.IntervalUnit == "\u00b5s")
			{
				if (uint.TryParse(taskObject.Interval, out result))
				{
					// Microseconds are truncated to milliseconds, so intervals below 1000 µs
					// become 0. Callers treat a cycle time of 0 as invalid or unscaled.
					result /= 1000u;
				}
				else
				{
					result = (uint)APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetDuration(taskObject.Interval);
					result /= 1000u;
				}
			}
			else if (string.IsNullOrEmpty(taskObject.IntervalUnit))
			{
				result = (uint)APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetDuration(taskObject.Interval);
			}
			return result;
		}

		private void DetermineTrendRecordingCycleTime()
		{
			// Only a task configuration under the same owning application counts. With none, or
			// with more than one, the search is skipped.
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IApplicationObject));
			List<IObject> allObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(_metaObject.ProjectHandle, typeof(ITaskConfigObject), metaObjectStub.ObjectGuid);
			if (allObjects.Count != 1)
			{
				return;
			}
			allObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(allObjects[0].MetaObject.ProjectHandle, typeof(ITaskObject), allObjects[0].MetaObject.ObjectGuid);
			string stPouToCall = POU_TO_CALL.ToLowerInvariant();
			if (allObjects == null)
			{
				return;
			}
			// The nested loops stop at the first matching POU of the first matching task. The
			// index is only advanced while nothing has been found, so the loops exit through the
			// flag.
			_bPouFound = false;
			int nTaskCount = allObjects.Count;
			int i = 0;
			while (!_bPouFound && i < nTaskCount)
			{
				ITaskObject taskObject = (ITaskObject)allObjects[i];
				IPouObjectList pous = taskObject.POUs;
				if (pous != null)
				{
					int nPouCount = ((ICollection)pous).Count;
					int j = 0;
					while (!_bPouFound && j < nPouCount)
					{
						IPouObject pouObject = pous[j];
						if (pouObject != null && pouObject.Name != null)
						{
							// The match is by substring, so a POU name that merely contains the
							// call text also counts.
							_bPouFound = pouObject.Name.ToLowerInvariant().Contains(stPouToCall);
						}
						if (_bPouFound)
						{
							_uiCycleTimeMillis = GetCycleTimeMillis(taskObject);
						}
						else
						{
							j++;
						}
					}
				}
				if (!_bPouFound)
				{
					i++;
				}
			}
		}

		private Dictionary<string, ITaskObject> CollectTasks()
		{
			// Maps task names to tasks from the single task configuration of the owning
			// application. It is empty when there are zero or several configurations. Duplicate
			// task names would make Add throw.
			Dictionary<string, ITaskObject> tasksByName = new Dictionary<string, ITaskObject>();
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IApplicationObject));
			List<IObject> allObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(_metaObject.ProjectHandle, typeof(ITaskConfigObject), metaObjectStub.ObjectGuid);
			if (1 == allObjects.Count)
			{
				foreach (ITaskObject task in ((ITaskConfigObject)allObjects[0]).Tasks)
				{
					tasksByName.Add(task.Name, task);
				}
			}
			return tasksByName;
		}

		/// <summary>
		/// Returns the direct trend recording objects found under this manager. Objects that are
		/// not the concrete TrendRecordingObject type are silently left out.
		/// </summary>
		internal List<TrendRecordingObject> CollectTrendRecordingObjects()
		{
			List<TrendRecordingObject> trendRecordings = new List<TrendRecordingObject>();
			foreach (IObject childObject in APEnvironment.ObjectMgrUtilities.GetAllObjects(_metaObject.ProjectHandle, typeof(ITrendRecordingObject2), _metaObject.ObjectGuid))
			{
				TrendRecordingObject trendRecordingObject = childObject as TrendRecordingObject;
				if (trendRecordingObject != null)
				{
					trendRecordings.Add(trendRecordingObject);
				}
			}
			return trendRecordings;
		}

		/// <summary>
		/// Sizes each recording's runtime buffer from its task's cycle time, relative to the
		/// manager's cycle time, and from its extra buffer time. It must run after
		/// DetermineTrendRecordingCycleTime, because it reads _uiCycleTimeMillis. Recordings with
		/// no packet or with an unknown task keep their existing BufferSize.
		/// </summary>
		private void DetermineTrendRecordingObjectsBufferSize()
		{
			List<TrendRecordingObject> trendRecordings = CollectTrendRecordingObjects();
			Dictionary<string, ITaskObject> tasksByName = CollectTasks();
			_htTaskCycleTimes.Clear();
			foreach (TrendRecordingObject trendRecording in trendRecordings)
			{
				ITraceMgrPacket2 traceMgrPacket = trendRecording.Packet as ITraceMgrPacket2;
				if (traceMgrPacket != null)
				{
					string taskName = traceMgrPacket.TaskName;
					uint everyNCycles = traceMgrPacket.EveryNCycles;
					uint additionalRuntimeBufferForNMilliseconds = traceMgrPacket.AdditionalRuntimeBufferForNMilliseconds;
					ITaskObject taskObject = null;
					if (taskName != null && tasksByName.TryGetValue(taskName, out taskObject))
					{
						uint cycleTimeMillis = GetCycleTimeMillis(taskObject);
						if (!_htTaskCycleTimes.ContainsKey(taskName))
						{
							_htTaskCycleTimes.Add(taskName, cycleTimeMillis);
						}
						// Worked example: a manager at 100 ms, a task at 10 ms, a 50 ms extra
						// buffer and EveryNCycles 1. The cycle factor is 100/10 = 10 and the
						// buffer factor is max(1, 50/10) = 5, which gives BufferSize 50. With both
						// factors at 1 and EveryNCycles 2, the result is 0.5, which truncates to
						// 0.
						float cycleFactor = 1f;
						float bufferFactor = 1f;
						if (cycleTimeMillis != 0)
						{
							// Scaling only happens when the recording's task is faster than the
							// manager's task. A slower or equal task keeps a factor of 1.
							if (cycleTimeMillis < _uiCycleTimeMillis)
							{
								cycleFactor = (float)_uiCycleTimeMillis / (float)cycleTimeMillis;
							}
							bufferFactor = (float)additionalRuntimeBufferForNMilliseconds / (float)cycleTimeMillis;
							bufferFactor = Math.Max(1f, bufferFactor);
						}
						bufferFactor /= everyNCycles;
						trendRecording.BufferSize = (uint)(cycleFactor * bufferFactor);
					}
				}
			}
			// Sorting after sizing fixes the index each recording gets in the generated
			// g_sTrendRecordingKey_n and g_bTrendRecordingBufferSize_n names.
			trendRecordings.Sort(new TrendRecordingComparer());
			_trendRecordingObjects = trendRecordings.ToArray();
		}

		/// <summary>
		/// Refreshes cycle time and buffer sizes, then publishes the language model. The flag is
		/// reset in finally, so an exception cannot leave GetStructuredLanguageModel permanently
		/// active.
		/// </summary>
		internal void PutLanguageModel()
		{
			if (_metaObject != null)
			{
				DetermineTrendRecordingCycleTime();
				DetermineTrendRecordingObjectsBufferSize();
				try
				{
					_bInBeforeCompile = true;
					APEnvironment.LanguageModelMgr.PutLanguageModel(this, false);
				}
				finally
				{
					_bInBeforeCompile = false;
				}
			}
		}

		/// <summary>
		/// When the owning device cannot do synchronized file transfer, trend storage files are
		/// sent through TrendStorageDownloader during the application download. Otherwise this
		/// method does nothing.
		/// </summary>
		internal void OnDuringApplicationDownload(int nProjectHandle, Guid gdAppl)
		{
			IMetaObjectStub deviceObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, gdAppl, typeof(IDeviceObject));
			if (!DownloadTransferHelper.SupportsSynchronizedFileTransfer(deviceObject.ObjectGuid))
			{
				IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(deviceObject.ProjectHandle, deviceObject.ObjectGuid);
				Debug.Assert(objectToRead != null, "moDevice != null");
				IDeviceObject5 device = (IDeviceObject5)objectToRead.Object;
				TrendStorageDownloader trendStorageDownloader = new TrendStorageDownloader(string.Empty, bSupportsSynchronizedFileTransfer: false, device);
				trendStorageDownloader.DownloadTrendStorageFiles(this, nProjectHandle, gdAppl);
			}
		}

		/// <summary>
		/// Emits two constants for one recording. One is a STRING holding its key. The other is a
		/// BOOL whose initializer calls AddBufferSize with the key's address and the buffer size,
		/// so the registration is part of the global list's initialization.
		/// </summary>
		private void AddBufferSizeVariableDeclaration(ILanguageModelBuilder lmbuilder, IGVLBuilder gvl, string stTrendRecordingInstanceKey, uint uiBufferSize, int iWhichTrendRecording)
		{
			string stName = $"g_sTrendRecordingKey_{iWhichTrendRecording}";
			gvl.AddVariableDeclaration(null, VarFlag.CONSTANT, stName, TypeClass.String, lmbuilder.CreateLiteralExpression(null, stTrendRecordingInstanceKey));
			List<IAssignmentExpression> arguments = new List<IAssignmentExpression>();
			arguments.Add(lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "psKey"), lmbuilder.CreateOperatorExpression(null, Operator.AddrOf, lmbuilder.CreateVariableExpression(null, stName))));
			arguments.Add(lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "udiBufferSize"), lmbuilder.CreateLiteralExpression(null, (long)uiBufferSize)));
			ICallExpression2 initExpression = null;
			// The path to g_TrendBufferSizeManager gets an extra VisuTrendStorageAccess prefix
			// when CompilerVersions.GE_V35_10_20 is set. Both branches build the same call with
			// the same arguments and a BOOL result.
			initExpression = ((!CompilerVersions.GE_V35_10_20) ? lmbuilder.CreateCallExpression(null, lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "GlobalInstances"), lmbuilder.CreateVariableExpression(null, "g_TrendBufferSizeManager")), lmbuilder.CreateVariableExpression(null, "AddBufferSize")), null, lmbuilder.CreateSimpleType(TypeClass.Bool), arguments, new List<IAssignmentExpression>()) : lmbuilder.CreateCallExpression(null, lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"), lmbuilder.CreateVariableExpression(null, "GlobalInstances")), lmbuilder.CreateVariableExpression(null, "g_TrendBufferSizeManager")), lmbuilder.CreateVariableExpression(null, "AddBufferSize")), null, lmbuilder.CreateSimpleType(TypeClass.Bool), arguments, new List<IAssignmentExpression>()));
			gvl.AddVariableDeclaration(null, VarFlag.CONSTANT, $"g_bTrendRecordingBufferSize_{iWhichTrendRecording}", TypeClass.Bool, initExpression);
		}

		public Guid Namespace => TrendRecordingManagerObjectFactory.NAMESPACE;

		/// <summary>
		/// Any name is accepted and renaming is disabled, so the name is never checked in practice.
		/// </summary>
		public bool CheckName(string stName)
		{
			return true;
		}

		public bool CanRename => false;

		public void HandleRenamed()
		{
		}

		public string GetPositionText(long nPosition)
		{
			return string.Empty;
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return string.Empty;
		}

		public IEmbeddedObject[] EmbeddedObjects => null;

		public IUniqueIdGenerator UniqueIdGenerator => null;

		/// <summary>
		/// The manager can only be placed directly under an application object. Any child type is
		/// accepted.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return parentObject is IApplicationObject;
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return true;
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return 0;
		}

		/// <summary>
		/// Builds the hidden global variable list and the optional task callback. It returns null
		/// outside PutLanguageModel, so requests made at other times yield no model.
		/// </summary>
		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
		{
			if (!_bInBeforeCompile)
			{
				return null;
			}
			GetParentObjects(out Guid projectGuidOut, out IMetaObjectStub parentObject);
			Guid compilePouHostGuid = Guid.Empty;
			if (parentObject != null)
			{
				compilePouHostGuid = parentObject.ObjectGuid;
			}
			ILanguageModel languageModel = lmbuilder.CreateLanguageModel(compilePouHostGuid, projectGuidOut, _metaObject.ObjectGuid, string.Empty);
			IGVLBuilder2 gVLBuilder = APEnvironment.CreateGVLBuilder();
			gVLBuilder.Initialize(lmbuilder, _metaObject.ObjectGuid, _metaObject.ObjectGuid);
			gVLBuilder.Name = "__GVL__TrendRecordingManager";
			StructLangModel_AddVariablesToGVL(gVLBuilder, lmbuilder);
			// The fixed init slot and the signature flags are set on the list after the variables
			// are added but before it is added to the model, as are the attributes and error
			// messages below.
			gVLBuilder.SetGlobalInitSlot("40000");
			gVLBuilder.SetSignatureFlag(SignatureFlag.NEVER | SignatureFlag.NO_COMPILE_ERRORS_CHANGE);
			gVLBuilder.AddAttribute("TrendRecordingManager");
			// The data source attributes are added only when CompilerVersions.GE_V35_17 is not
			// set.
			if (!CompilerVersions.GE_V35_17)
			{
				gVLBuilder.AddAttribute("DataSourceForceSignature");
				gVLBuilder.AddAttribute("DataSourceExtensionProvider", "DA98DF5B-3287-42AD-B699-72799493BB91");
			}
			StructLangModel_AddErrorsAndWarningsToGVL(gVLBuilder, projectGuidOut);
			gVLBuilder.AddToLanguageModel(null, languageModel);
			// The callback POU is added after the list, as a separate POU in the same model.
			AddFctForTaskCallbackForTrendsWithSampleIntervalMode(lmbuilder, languageModel);
			return languageModel;
		}

		/// <summary>
		/// Generates the Trend_TaskEntry function, which calls RecordUpdate on
		/// g_TrendRecording_&lt;name&gt; for each sample-interval recording. When there are no such
		/// recordings, it removes any earlier model stored under the same name-based GUID instead,
		/// so a stale callback is not kept.
		/// </summary>
		private void AddFctForTaskCallbackForTrendsWithSampleIntervalMode(ILanguageModelBuilder lmbuilder, ILanguageModel languageModel)
		{
			bool bAnySampleInterval = false;
			Guid poGuid = GuidHelper.CreateNameBasedGuid(PLUGIN_GUID, MetaObject.ObjectGuid, TASK_CALLBACK_FCT);
			ILMPOU pou = lmbuilder.CreatePou(TASK_CALLBACK_FCT, poGuid);
			ISequenceStatement seqStatement = lmbuilder.CreateSequenceStatement(null);
			// TrendRecord yields the sorted array once it exists, so the calls appear in key
			// order.
			foreach (ITrendRecordingObject2 item in TrendRecord)
			{
				ITrendRecordingObject3 trendRecordingObject = item as ITrendRecordingObject3;
				if (trendRecordingObject != null && trendRecordingObject.RecordingMode == ETrendRecordingMode.SampleInterval)
				{
					bAnySampleInterval = true;
					string name = $"g_TrendRecording_{item.MetaObject.Name}";
					ICallExpression2 expr = lmbuilder.CreateCallExpression(null, lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, name), lmbuilder.CreateVariableExpression(null, "RecordUpdate")), (IExpression)null, (ICompiledType)null, new List<IAssignmentExpression>(), new List<IAssignmentExpression>());
					seqStatement.AddStatement(lmbuilder.CreateExpressionStatement(expr));
				}
			}
			if (!bAnySampleInterval)
			{
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(base.MetaObject.ProjectHandle, poGuid);
				return;
			}
			ISequenceStatement sequenceStatement = lmbuilder.CreateSequenceStatement(null);
			IPOUDeclarationStatement pouDeclaration = lmbuilder.CreatePOUDeclarationStatement(null, Operator.StatementProp, TASK_CALLBACK_FCT);
			sequenceStatement.AddStatement(pouDeclaration);
			// The interface has one input, parameter, of the IEC_CYCLE_STRUCT type named here, and
			// a BOOL output named like the function. The message from resolving that type is
			// discarded.
			IVariableDeclarationStatement parameterDeclaration = lmbuilder.CreateSimpleVariableDeclarationStatement(null, "parameter", lmbuilder.CreateComplexType("VisuElemTrace.CmpIecTask.IEC_CYCLE_STRUCT", out IMessage _));
			ISequenceStatement inputDeclarations = lmbuilder.CreateSequenceStatement(null);
			inputDeclarations.AddStatement(parameterDeclaration);
			IVariableDeclarationListStatement inputDeclarationList = lmbuilder.CreateVariableDeclarationListStatement(null, VarFlag.ANY_INPUT, inputDeclarations);
			sequenceStatement.AddStatement(inputDeclarationList);
			IVariableDeclarationStatement outputDeclaration = lmbuilder.CreateSimpleVariableDeclarationStatement(null, TASK_CALLBACK_FCT, lmbuilder.CreateSimpleType(TypeClass.Bool));
			ISequenceStatement outputDeclarations = lmbuilder.CreateSequenceStatement(null);
			outputDeclarations.AddStatement(outputDeclaration);
			IVariableDeclarationListStatement outputDeclarationList = lmbuilder.CreateVariableDeclarationListStatement(null, VarFlag.ANY_OUTPUT, outputDeclarations);
			sequenceStatement.AddStatement(outputDeclarationList);
			pou.Interface = sequenceStatement;
			pou.Body = seqStatement;
			pou.MessageGuid = _metaObject.ObjectGuid;
			languageModel.AddPou(pou);
		}

		/// <summary>
		/// Emits g_aTaskInfo with one name and cycle time entry per task that a recording uses. It
		/// emits g_udiCycleTime, whose initializer passes the manager's cycle time and that array
		/// to TrendFctInitializeTrendRecordingManager. It emits buffer constants for each recording
		/// with a non-zero buffer size.
		/// </summary>
		private void StructLangModel_AddVariablesToGVL(IGVLBuilder2 gvl, ILanguageModelBuilder lmbuilder)
		{
			if (0 < _htTaskCycleTimes.Count)
			{
				List<IExpression> taskInfos = new List<IExpression>();
				foreach (string taskName in _htTaskCycleTimes.Keys)
				{
					List<IAssignmentExpression> taskInfoMembers = new List<IAssignmentExpression>();
					taskInfoMembers.Add(lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "m_sTaskName"), lmbuilder.CreateLiteralExpression(null, taskName)));
					taskInfoMembers.Add(lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "m_udiCycleTime"), lmbuilder.CreateLiteralExpression(null, (long)_htTaskCycleTimes[taskName])));
					IStructureInitialization taskInfo = (IStructureInitialization)lmbuilder.CreateStructureInitialisation(null, taskInfoMembers);
					taskInfos.Add(taskInfo);
				}
				IArrayInitialization taskInfoArray = lmbuilder.CreateArrayInitialisation(null, taskInfos);
				// The upper bound is count minus one. Three tasks give ARRAY [0..2] OF
				// TrendStructTaskInfo.
				gvl.AddVariableDeclaration(null, VarFlag.CONSTANT, "g_aTaskInfo", string.Format("ARRAY [0..{0}] OF TrendStructTaskInfo", _htTaskCycleTimes.Count - 1), taskInfoArray);
			}
			List<IAssignmentExpression> arguments = new List<IAssignmentExpression>();
			arguments.Add(lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "udiCountMillis"), lmbuilder.CreateLiteralExpression(null, (long)_uiCycleTimeMillis)));
			arguments.Add(lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "paTaskInfo"), lmbuilder.CreateOperatorExpression(null, Operator.AddrOf, lmbuilder.CreateVariableExpression(null, "g_aTaskInfo"))));
			arguments.Add(lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "iCountTaskInfo"), lmbuilder.CreateLiteralExpression(null, (long)_htTaskCycleTimes.Count)));
			IExpression cycleTimeCall = lmbuilder.CreateCallExpression(null, lmbuilder.CreateVariableExpression(null, "TrendFctInitializeTrendRecordingManager"), null, lmbuilder.CreateSimpleType(TypeClass.UDInt), arguments, new List<IAssignmentExpression>());
			gvl.AddVariableDeclaration(null, VarFlag.CONSTANT, "g_udiCycleTime", TypeClass.UDInt, cycleTimeCall);
			if (_trendRecordingObjects != null)
			{
				for (int i = 0; i < _trendRecordingObjects.Length; i++)
				{
					// Recordings with buffer size 0 are skipped but keep their index, so the
					// numbering can have gaps, for example _0 and _2.
					if (_trendRecordingObjects[i].BufferSize != 0)
					{
						AddBufferSizeVariableDeclaration(lmbuilder, gvl, _trendRecordingObjects[i].Key, _trendRecordingObjects[i].BufferSize, i);
					}
				}
			}
		}

		/// <summary>
		/// Reports one error when the manager's POU is in no task, or one error when it is found
		/// but its task's cycle time works out to 0. It also reports an error when trend recording
		/// is disabled and CompilerVersions.GE_V35_7_10 is set. Sample-interval checks follow.
		/// </summary>
		private void StructLangModel_AddErrorsAndWarningsToGVL(IGVLBuilder2 gvl, Guid deviceGuid)
		{
			if (_bPouFound)
			{
				if (_uiCycleTimeMillis == 0)
				{
					string message = string.Format(Strings.TrendRecordingPouTaskInvalidCycleTime_Error, POU_TO_CALL);
					gvl.AddErrorMessage(message);
				}
			}
			else
			{
				string message = string.Format(Strings.TrendRecordingPouNotFound_Error, POU_TO_CALL);
				gvl.AddErrorMessage(message);
			}
			if (CompilerVersions.GE_V35_7_10 && Utilities.IsTrendRecordingDisabled(this))
			{
				gvl.AddErrorMessage(Strings.DeviceDoesNotSupportTrend_Error);
			}
			StructLangModel_AddErrorsAndWarningsForIntervalMode(gvl, deviceGuid);
		}

		private void StructLangModel_AddErrorsAndWarningsForIntervalMode(IGVLBuilder2 gvl, Guid deviceGuid)
		{
			// Sample-interval checks only run when the current VisuElemBase version is 4.1 or
			// later.
			if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(4, 1, 0, 0))
			{
				StructLangModel_CheckTaskSettings(gvl, out bool bCheckTaskConfig, out bool bAddErrorTaskPriority);
				StructLangModel_CheckTargetSettings(gvl, deviceGuid, bCheckTaskConfig);
				if (bAddErrorTaskPriority)
				{
					// The priority mismatch is reported once, no matter how many recordings
					// differ.
					gvl.AddMessage(Strings.TrendRecordingIntervalMode_TaskPriority_Error, Severity.Error, Guid.Empty, null, 0);
				}
			}
		}

		private void StructLangModel_CheckTaskSettings(IGVLBuilder2 gvl, out bool bCheckTaskConfig, out bool bAddErrorTaskPriority)
		{
			// -1 marks that no sample-interval recording has been seen yet. The first one sets the
			// reference priority, and any later one that differs raises the mismatch flag.
			short nIntervalTaskPriority = -1;
			bCheckTaskConfig = false;
			bAddErrorTaskPriority = false;
			foreach (ITrendRecordingObject2 item in TrendRecord)
			{
				ITrendRecordingObject3 trendRecordingObject = item as ITrendRecordingObject3;
				if (trendRecordingObject != null && trendRecordingObject.RecordingMode == ETrendRecordingMode.SampleInterval)
				{
					if (nIntervalTaskPriority == -1)
					{
						nIntervalTaskPriority = trendRecordingObject.IntervalTaskPriority;
					}
					else if (nIntervalTaskPriority != trendRecordingObject.IntervalTaskPriority)
					{
						bAddErrorTaskPriority = true;
					}
					// Each sample-interval recording whose interval is out of range gets its own
					// error, naming it.
					if (StructLangModel_Helper_CheckIntervalTimeAndUnit(trendRecordingObject.IntervalTimeUnit, trendRecordingObject.IntervalTimeValue))
					{
						string message = string.Format(Strings.TrendRecordingIntervalMode_ExtendsLimit, trendRecordingObject.MetaObject.Name);
						gvl.AddErrorMessage(message);
					}
					// Set whenever any sample-interval recording exists, so the target settings
					// get checked.
					bCheckTaskConfig = true;
				}
			}
		}

		/// <summary>
		/// Returns true when the interval is invalid. Milliseconds must be a multiple of 10, so 25
		/// is rejected and 30 passes. The other limits all equal one span: 3456000 s = 57600 min =
		/// 960 h = 40 days. Units not listed always pass.
		/// </summary>
		private bool StructLangModel_Helper_CheckIntervalTimeAndUnit(ETimeUnits eIntervalTimeUnit, uint IntervalTimeValue)
		{
			bool result = false;
			switch (eIntervalTimeUnit)
			{
			case ETimeUnits.MilliSeconds:
				if (IntervalTimeValue % 10 != 0)
				{
					result = true;
				}
				break;
			case ETimeUnits.Seconds:
				if (IntervalTimeValue > 3456000)
				{
					result = true;
				}
				break;
			case ETimeUnits.Minutes:
				if (IntervalTimeValue > 57600)
				{
					result = true;
				}
				break;
			case ETimeUnits.Hours:
				if (IntervalTimeValue > 960)
				{
					result = true;
				}
				break;
			case ETimeUnits.Days:
				if (IntervalTimeValue > 40)
				{
					result = true;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Warns once if 10000 µs (10 ms) lies outside the device's minimum and maximum task cycle
		/// time, or if the target settings report no interval task support. When the device object
		/// cannot be read, nothing is checked.
		/// </summary>
		private void StructLangModel_CheckTargetSettings(IGVLBuilder2 gvl, Guid deviceGuid, bool bCheckTaskConfig)
		{
			if (!bCheckTaskConfig)
			{
				return;
			}
			IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, deviceGuid);
			if (objectToRead == null)
			{
				return;
			}
			IDeviceObject5 deviceObject = objectToRead.Object as IDeviceObject5;
			ITargetSettings targetSettingsById = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentificationNoSimulation);
			bool bTaskSettingsUnsuitable = false;
			if ((uint)LocalTargetSettings.CycleTimeMinUs.GetIntValue(targetSettingsById) > 10000u)
			{
				bTaskSettingsUnsuitable = true;
			}
			if ((uint)LocalTargetSettings.CycleTimeMaxUs.GetIntValue(targetSettingsById) < 10000u)
			{
				bTaskSettingsUnsuitable = true;
			}
			if (false == LocalTargetSettings.SupportInterval.GetBoolValue(targetSettingsById))
			{
				bTaskSettingsUnsuitable = true;
			}
			if (bTaskSettingsUnsuitable)
			{
				gvl.AddMessage(Strings.TrendRecordingIntervalMode_TaskError, Severity.Warning, Guid.Empty, null, 0);
			}
		}

		/// <summary>
		/// The textual model is always empty. The generated code comes from
		/// GetStructuredLanguageModel.
		/// </summary>
		public string GetLanguageModel()
		{
			return string.Empty;
		}

		/// <summary>
		/// Writes one trendrecording element with the recording's name, its variable count, its
		/// time span and its variable names joined by commas, for example "a,b". A null recording
		/// writes nothing. A missing packet or missing variables give 0, 0 and an empty list.
		/// </summary>
		private void AddTrendRecording(XmlTextWriter xmlwriter, ITrendRecordingObject2 trendRecording)
		{
			if (trendRecording != null)
			{
				xmlwriter.WriteStartElement("trendrecording");
				xmlwriter.WriteAttributeString("name", trendRecording.MetaObject.Name);
				int nCountVariables = 0;
				ulong ulRecordingTimeSpan = 0uL;
				string stVariables = string.Empty;
				ITraceMgrPacket packet = trendRecording.Packet;
				if (packet != null)
				{
					ITraceMgrVariable[] variables = packet.Variables;
					if (variables != null)
					{
						nCountVariables = variables.Length;
						uint uiTaskCycleTime = 0u;
						// The span is EveryNCycles times the task cycle time times 1000. For
						// example, 5 × 20 ms gives 100000. It stays 0 when the task is not in
						// _htTaskCycleTimes.
						if (_htTaskCycleTimes.TryGetValue(packet.TaskName, out uiTaskCycleTime))
						{
							ulRecordingTimeSpan = packet.EveryNCycles * uiTaskCycleTime * 1000;
						}
						if (nCountVariables > 0)
						{
							foreach (ITraceMgrVariable iTraceMgrVariable in variables)
							{
								stVariables += iTraceMgrVariable.VariableName;
								stVariables += ",";
							}
							// Drops the comma appended after the last name.
							stVariables = stVariables.Remove(stVariables.Length - 1, 1);
						}
					}
				}
				xmlwriter.WriteAttributeString("countvariables", XmlConvert.ToString(nCountVariables));
				xmlwriter.WriteAttributeString("recordingtimespan", XmlConvert.ToString(ulRecordingTimeSpan));
				xmlwriter.WriteAttributeString("variables", stVariables);
				xmlwriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Returns an XML string shaped like &lt;trendrecordings application="App" version="1"&gt;
		/// with one child element per recording. Because it reruns both determination steps first,
		/// it also updates the stored cycle time, task table, buffer sizes and sorted array.
		/// </summary>
		public string GetTrendRecordingDescription()
		{
			StringWriter stringWriter = new StringWriter();
			XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
			DetermineTrendRecordingCycleTime();
			DetermineTrendRecordingObjectsBufferSize();
			xmlTextWriter.WriteStartElement("trendrecordings");
			string stApplicationName = string.Empty;
			IMetaObjectStub iMetaObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, typeof(IApplicationObject));
			if (iMetaObjectStub != null)
			{
				stApplicationName = iMetaObjectStub.Name;
			}
			xmlTextWriter.WriteAttributeString("application", stApplicationName);
			xmlTextWriter.WriteAttributeString("version", XmlConvert.ToString(1));
			List<IObject> allObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(MetaObject.ProjectHandle, typeof(ITrendRecordingObject2), MetaObject.ObjectGuid);
			if (allObjects != null && 0 < allObjects.Count)
			{
				foreach (IObject item in allObjects)
				{
					AddTrendRecording(xmlTextWriter, item as ITrendRecordingObject2);
				}
			}
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.Close();
			return stringWriter.ToString();
		}

		/// <summary>
		/// Enumerates lazily. Before the first buffer-size pass it queries the child objects again
		/// on each enumeration, in the order the object manager returns them. After that pass it
		/// yields the cached sorted array instead.
		/// </summary>
		public IEnumerable<ITrendRecordingObject2> TrendRecord
		{
			get
			{
				if (_trendRecordingObjects == null)
				{
					List<TrendRecordingObject> trendRecordingList = CollectTrendRecordingObjects();
					foreach (ITrendRecordingObject2 item in trendRecordingList)
					{
						yield return item;
					}
				}
				else
				{
					TrendRecordingObject[] trendRecordingObjects = _trendRecordingObjects;
					foreach (ITrendRecordingObject2 item in trendRecordingObjects)
					{
						yield return item;
					}
				}
			}
		}
	}
}
