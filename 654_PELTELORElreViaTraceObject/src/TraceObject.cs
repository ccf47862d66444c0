using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using PELTELOR.ElreVia._PlotLib;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TraceObject.Resources;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The trace object has a single active record in _trRecord and one settings object in
    /// _tsSettings, and the versioned interfaces it implements all route to these same members.
    /// Fields marked with DefaultSerialization are stored under the given names and copied by
    /// serializing when the object is duplicated.
    /// </summary>
    [TypeGuid("{F7AA3620-8073-4c91-B6EC-86ED9EB60303}")]
    [StorageVersion("3.3.0.0")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes",
        Justification = "Class cannot be divided into subclasses because of released interfaces")]
    public class TraceObject : GenericObject2, ITraceObject8, ITraceObject7, ITraceObject6, ITraceObject5,
        ITraceObject4, ITraceObject3, ITraceObject2, ITraceObject, ITraceObjectFactory, IMemorySettingsProvider,
        IOnlineApplicationObject4, ILanguageModelProviderBuildPropertiesControl, ILanguageModelProvider,
        IFindReplace, IDeviceChildObject
    {
        /// <summary>
        /// Assigned once in the static constructor and returned unchanged by the Namespace
        /// property.
        /// </summary>
        private static readonly Guid GUID_NAMESPACE;

        #region TraceObject
        [DefaultDuplication(DuplicationMethod.Serialize), DefaultSerialization("TraceSettings")]
        [StorageVersion("3.3.0.0")]
        private ITraceSettings _tsSettings;

        /// <summary>
        /// Only AfterDeserialize reads this list: its records are taken over only when the legacy
        /// hashtables produced none, and it is cleared in every case. The RecordList property
        /// returns null and ignores assignments, so the field is never exposed.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Serialize), DefaultSerialization("RecordList")]
        [StorageVersion("3.3.0.0")]
        [Obsolete("DO NOT USE")]
        private ITraceRecordList _trlRecords;


        /// <summary>
        /// The one record that code generation, find and replace, position texts and the
        /// visualization flags all read. Its owner information is set from MetaObject in the Record
        /// and MetaObject setters, whichever runs after both values exist.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Serialize), DefaultSerialization("Record")]
        [StorageVersion("3.3.2.0")]
        [StorageIgnorable]
        private ITraceRecord _trRecord;

        /// <summary>
        /// True only while PutApplicationModel runs, and GetLanguageModel emits the standard trace
        /// code only when it sees this flag set. The finally block in PutApplicationModel resets it
        /// even if the language model manager throws.
        /// </summary>
        private bool _bPutApplicationModel;
        protected System.Collections.ArrayList m_alTracePOUsAnsFBs;

        #endregion

        /// <summary>
        /// Runs once per type before first use, so the event watcher is attached a single time no
        /// matter how many trace objects are created.
        /// </summary>
        static TraceObject()
        {
            // This guid is handed out by the Namespace property.
            GUID_NAMESPACE = new Guid("{CB50B5A1-F9F6-4743-ACD6-E9918DFCD607}");
            TraceObjectEventWatcher.AttachEvents();
        }

        #region Fields

        //Old TraceFields
        /// <summary>
        /// Trace data configuration data 
        /// The key of the Hashtable is the point of insertion (the segment name)
        /// and its value is a another Hashtable containing configuration 
        /// data which then then written in the project file
        /// </summary>
        protected Hashtable m_hashTraceDataConfig = new Hashtable();

        /// <summary>
        /// Trace output configuration data 
        /// The key of the Hashtable is the point of insertion (the segment name) 
        /// and its value is a another Hashtable containing configuration data 
        /// which then then written in the project file
        /// </summary>
        protected Hashtable m_hashTraceOutputConfig = new Hashtable();

        /// <summary>
        /// Id of the helper function block POU (TRACE_FB or TraceState) and the pou-id of the
        /// standard FB_Exit method. UpdateGuids replaces it with a fresh guid when it is called
        /// with bVisuOnly false.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Serialize), DefaultSerialization("AppGuid")]
        [StorageVersion("3.3.0.0")]
        protected Guid m_guidTraceFB = Guid.NewGuid();

        /// <summary>
        /// Id of the standard download POU. The visualization download POU gets its id from
        /// GetVisuGuid instead.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Serialize), DefaultSerialization("DownloadGuid")]
        [StorageVersion("3.3.0.0")]
        protected Guid m_guidDownloadPOU = Guid.NewGuid();

        /// <summary>
        /// Id of the FB_Exit method that GenerateCode attaches to the standard helper function
        /// block.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Serialize), DefaultSerialization("ExitGuid")]
        [StorageVersion("3.3.0.0")]
        protected Guid m_guidExitMethod = Guid.NewGuid();

        /// <summary>
        /// Maps generated POU and method names to guids. GetVisuGuid fills it lazily, and because
        /// it is serialized a name yields the same guid in every later generation.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Serialize), DefaultSerialization("VisuCodeGuids")]
        [StorageVersion("3.3.0.0")]
        protected Hashtable m_htVisuGuids = new Hashtable();

        #endregion

        #region Construction

        public TraceObject()
        {
            // A new object starts with default settings and a single record named "Trace", so
            // _trRecord is never null after construction.
            _tsSettings = new TraceSettings(false);
            _trRecord = new TraceRecord("Trace");
        }

        #endregion

        #region Known Trace Variables for Legacy Support

        /// <summary>
        /// Legacy key/value store of per-variable data from old project files. AfterDeserialize
        /// converts its contents into records and then clears it.
        /// </summary>
        [DefaultSerialization("TraceDataConfig")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Serialize)]
        public Hashtable TraceDataConfig
        {
            get { return m_hashTraceDataConfig; }
            set { m_hashTraceDataConfig = value; }
        }

        /// <summary>
        /// Legacy key/value store of output and per-record data. AfterDeserialize reads and clears
        /// it together with TraceDataConfig.
        /// </summary>
        [DefaultSerialization("TraceOutputConfig")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Serialize)]
        public Hashtable TraceOutputConfig
        {
            get { return m_hashTraceOutputConfig; }
            set { m_hashTraceOutputConfig = value; }
        }
        #endregion

        #region ITraceObject4 Members

        public ITraceSettings TraceSettings
        {

            get { return _tsSettings; }
            set { _tsSettings = value; }
        }

        [Obsolete("DO NOT USE")]
        public ITraceRecordList RecordList
        {
            get { return null; } 
            set {  }
        }

        /// <summary>
        /// Replacing the record sets owner information only for the concrete TraceRecord type and
        /// only when MetaObject is known. Otherwise the MetaObject setter does it once the object
        /// is attached.
        /// </summary>
        public ITraceRecord Record
        {
            get { return _trRecord; }
            set
            {
                _trRecord = value;
                if (_trRecord is TraceRecord && MetaObject != null)
                {
                    ((TraceRecord)_trRecord).SetOwnerInformation(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
                }
            }
        }

        /// <summary>
        /// Returns a new, empty record tied to this object's project and guid when attached. It
        /// does not replace _trRecord.
        /// </summary>
        public ITraceRecord CreateTraceRecord()
        {
            TraceRecord tr = new TraceRecord();
            if (MetaObject != null)
            {
                tr.SetOwnerInformation(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
            }
            return tr;
        }

        public ITraceVariable CreateTraceVariable()
        {
            // Each created variable gets a fresh guid of its own.
            return new TraceVariable(Guid.NewGuid());
        }

        public ITraceMgrVariable CreateTraceMgrVariable()
        {
            // A trace variable also serves as a trace manager variable, so both factory methods
            // build the same kind of object.
            return CreateTraceVariable();
        }

        /// <summary>
        /// Unlike CreateTraceRecord, the packet starts with empty trigger and condition info
        /// objects, so callers can fill them in without null checks.
        /// </summary>
        public ITraceMgrPacket CreateTraceMgrPacket()
        {
            TraceRecord tr = new TraceRecord();
            tr.tmiTrigger = new TraceMgrInfo();
            tr.tmiCondition = new TraceMgrInfo();
            if (MetaObject != null)
            {
                tr.SetOwnerInformation(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
            }
            return tr;
        }
        public ITraceMgrInfo CreateTraceMgrVariableInfo()
        {
            return new TraceMgrInfo();
        }

        public ITraceTypeHelper GetTypeHelper()
        {
            return new TraceTypeHelper();
        }
        #endregion

        #region AfterDeserialize()

        /// <summary>
        /// Converts data from old file formats into the single _trRecord model. First, keys
        /// suffixed with an index build one record per legacy record and one variable per legacy
        /// variable. Next, every record found is merged into the first one. Last, plot hashtables
        /// are turned into appearance and axis settings. The hashtable keys are matched as literal
        /// strings, and an absent key leaves the TraceRecord or TraceVariable default in place.
        /// </summary>
        public override void AfterDeserialize()
        {
            List<ITraceRecord> lstTr = new List<ITraceRecord>();
            // The legacy conversion runs only when either hashtable holds data, and both are
            // cleared at the end, so loading the same object again does not convert twice.
            if (m_hashTraceDataConfig.Count != 0 || m_hashTraceOutputConfig.Count != 0)
            {
                if (m_hashTraceOutputConfig.Contains("Trace Timer Duration"))
                {
                    _tsSettings.nRefreshDuration = (int)m_hashTraceOutputConfig["Trace Timer Duration"];
                }

                if (m_hashTraceOutputConfig.Contains("Trace AutoSave FileName"))
                {
                    _tsSettings.stAutoSaveFileName = (string)m_hashTraceOutputConfig["Trace AutoSave FileName"];
                }

                if (m_hashTraceOutputConfig.Contains("Trace AutoSave MaxSize"))
                {
                    // The boxed value is stored as a ulong, and unboxing requires the exact boxed
                    // type, so it is unboxed as ulong first and then narrowed to uint.
                    _tsSettings.uiBufferPerVariable = (uint)((ulong)m_hashTraceOutputConfig["Trace AutoSave MaxSize"]);
                }

                if (m_hashTraceOutputConfig.Contains("Horizontal Order"))
                {
                    _tsSettings.bHorizontalOrder = (bool)m_hashTraceOutputConfig["Horizontal Order"];
                }

                // Set when the data holds an explicit record count. Variables may then be attached
                // to those records through their DrawSpace index further down.
                bool bModified = (m_hashTraceOutputConfig.Contains("Trace NumberOfRecords"));
                if (bModified)
                {
                    int nNumberOfRecords = (int)m_hashTraceOutputConfig["Trace NumberOfRecords"];

                    // Record i reads every key ending in i, so for i = 2 it looks for "Trace
                    // Record Task 2", "Trace Record Comment 2" and so on.
                    for (int i = 0; i < nNumberOfRecords; i++)
                    {
                        TraceRecord trNew = new TraceRecord();
                        lstTr.Add(trNew);

                        if (m_hashTraceOutputConfig.Contains("Trace Record Trigger " + i.ToString()))
                        {
                            trNew.stTriggerVariable = (string)m_hashTraceOutputConfig["Trace Record Trigger " + i.ToString()];
                        }

                        if (m_hashTraceOutputConfig.Contains("Trace Record Trigger Edge " + i.ToString()))
                        {
                            // Stored as a boxed int, so it is unboxed as int, narrowed to byte,
                            // then cast to the edge enum.
                            trNew.teTriggerEdge = (TriggerEdge)(byte)(int)m_hashTraceOutputConfig["Trace Record Trigger Edge " + i.ToString()];
                        }

                        if (m_hashTraceOutputConfig.Contains("Trace Record HistoryTime " + i.ToString()))
                        {
                            trNew.uiBufferEntries = (uint)(int)m_hashTraceOutputConfig["Trace Record HistoryTime " + i.ToString()];
                        }

                        if (m_hashTraceOutputConfig.Contains("Trace Record AfterTrigger " + i.ToString()))
                        {
                            trNew.byTriggerPosition = (byte)(int)m_hashTraceOutputConfig["Trace Record AfterTrigger " + i.ToString()];
                        }

                        if (m_hashTraceOutputConfig.Contains("Trace Record CycleToHit " + i.ToString()))
                        {
                            trNew.uiEveryNCycles = (uint)(int)m_hashTraceOutputConfig["Trace Record CycleToHit " + i.ToString()];
                        }

                        if (m_hashTraceOutputConfig.Contains("Trace Record Trigger Level " + i.ToString()))
                        {
                            trNew.stTriggerLevel = (string)m_hashTraceOutputConfig["Trace Record Trigger Level " + i.ToString()];
                        }

                        if (m_hashTraceOutputConfig.Contains("Trace Record Task " + i.ToString()))
                        {
                            trNew.stTaskName = (string)m_hashTraceOutputConfig["Trace Record Task " + i.ToString()];
                        }

                        if (m_hashTraceOutputConfig.Contains("Trace Record GuidPOU " + i.ToString()))
                        {
                            trNew.guidPOU = new Guid((string)m_hashTraceOutputConfig["Trace Record GuidPOU " + i.ToString()]);
                        }

                        if (m_hashTraceOutputConfig.Contains("Trace Record Comment " + i.ToString()))
                        {
                            trNew.stComment = (string)m_hashTraceOutputConfig["Trace Record Comment " + i.ToString()];
                        }

                        if (m_hashTraceOutputConfig.Contains("Trace Record Record Condition " + i.ToString()))
                        {
                            trNew.stCondition = (string)m_hashTraceOutputConfig["Trace Record Record Condition " + i.ToString()];
                        }

                        if (m_hashTraceOutputConfig.Contains("Trace Record GenerateVisuCode " + i.ToString()))
                        {
                            trNew.bGenerateVisuCode = (bool)m_hashTraceOutputConfig["Trace Record GenerateVisuCode " + i.ToString()];
                        }

                        // PlotLib reads the drawing data for index i from the same hashtable. Its
                        // appearance name overrides any record name, and its data is written into
                        // the record's htPlotLib under slot 0.
                        PlotLib p = new PlotLib(m_hashTraceOutputConfig, i);
                        trNew.stRecordName = p.AppearanceName;
                        p.WriteToHashtable(trNew.htPlotLib, 0);
                    }
                }

                // Get the number of variables that are used
                if (m_hashTraceDataConfig.Contains("Trace NumberOfVariables"))
                {
                    int nNumberOfVariables = (int)m_hashTraceDataConfig["Trace NumberOfVariables"];

                    for (int i = 0; i < nNumberOfVariables; i++)
                    {
                        TraceVariable tvar = new TraceVariable();

                        if (m_hashTraceDataConfig.Contains("Trace Variable Name " + i.ToString()))
                        {
                            tvar.stVariableName = (string)m_hashTraceDataConfig["Trace Variable Name " + i.ToString()];
                        }

                        if (m_hashTraceDataConfig.Contains("Trace Variable GraphColor " + i.ToString()))
                        {
                            tvar.nGraphColor = (int)m_hashTraceDataConfig["Trace Variable GraphColor " + i.ToString()];
                        }

                        if (m_hashTraceDataConfig.Contains("Trace Variable GraphName " + i.ToString()))
                        {
                            tvar.stGraphName = (string)m_hashTraceDataConfig["Trace Variable GraphName " + i.ToString()];
                        }

                        if (m_hashTraceDataConfig.Contains("Trace Variable GraphType " + i.ToString()))
                        {
                            tvar.nGraphType = (int)m_hashTraceDataConfig["Trace Variable GraphType " + i.ToString()];
                        }
                        if (m_hashTraceDataConfig.Contains("Trace Variable GraphMaxWarning " + i.ToString()))
                        {
                            tvar.fMaxWarningArea = (float)m_hashTraceDataConfig["Trace Variable GraphMaxWarning " + i.ToString()];
                        }

                        if (m_hashTraceDataConfig.Contains("Trace Variable GraphMinWarning " + i.ToString()))
                        {
                            tvar.fMinWarningArea = (float)m_hashTraceDataConfig["Trace Variable GraphMinWarning " + i.ToString()];
                        }

                        if (m_hashTraceDataConfig.Contains("Trace Variable GraphMaxColor " + i.ToString()))
                        {
                            tvar.nMaxColor = (int)m_hashTraceDataConfig["Trace Variable GraphMaxColor " + i.ToString()];
                        }

                        if (m_hashTraceDataConfig.Contains("Trace Variable GraphMinColor " + i.ToString()))
                        {
                            tvar.nMinColor = (int)m_hashTraceDataConfig["Trace Variable GraphMinColor " + i.ToString()];
                        }

                        if (m_hashTraceDataConfig.Contains("Trace Variable GraphActivateMaxWarning " + i.ToString()))
                        {
                            tvar.bActivateMaxWarning = (bool)m_hashTraceDataConfig["Trace Variable GraphActivateMaxWarning " + i.ToString()];
                        }

                        if (m_hashTraceDataConfig.Contains("Trace Variable GraphActivateMinWarning " + i.ToString()))
                        {
                            tvar.bActivateMinWarning = (bool)m_hashTraceDataConfig["Trace Variable GraphActivateMinWarning " + i.ToString()];
                        }

                        if (m_hashTraceDataConfig.Contains("Trace Variable Guid " + i.ToString()))
                        {
                            tvar.guid = new Guid((string)m_hashTraceDataConfig["Trace Variable Guid " + i.ToString()]);
                        }

                        if (m_hashTraceDataConfig.Contains("Trace Variable Axis " + i.ToString()))
                        {
                            tvar.nYAxis = (int)m_hashTraceDataConfig["Trace Variable Axis " + i.ToString()];
                        }

                        // With record entries present, a DrawSpace of 1 adds the variable to the
                        // second record built above. A DrawSpace index at or beyond lstTr.Count
                        // makes the List indexer throw ArgumentOutOfRangeException.
                        if (bModified && m_hashTraceDataConfig.Contains("Trace Variable DrawSpace " + i.ToString()))
                        {
                            int nDrawSpace = (int)m_hashTraceDataConfig["Trace Variable DrawSpace " + i.ToString()];
                            lstTr[nDrawSpace].VariableList.Add(tvar);
                        }
                        else
                        {
                            // Without a usable DrawSpace, the variable gets a record of its own
                            // named "Standard_" plus its index, for example "Standard_3", unless a
                            // GraphName key gives the name. Trigger, task and buffer values then
                            // come from the per-variable keys.
                            TraceRecord trNew = new TraceRecord();

                            trNew.stRecordName = "Standard_" + i.ToString();
                            if (m_hashTraceDataConfig.Contains("Trace Variable GraphName " + i.ToString()))
                            {
                                trNew.stRecordName = (string)m_hashTraceDataConfig["Trace Variable GraphName " + i.ToString()];
                            }
                            if (m_hashTraceDataConfig.Contains("Trace Variable HistoryTime " + i.ToString()))
                            {
                                trNew.uiBufferEntries = (uint)(int)m_hashTraceDataConfig["Trace Variable HistoryTime " + i.ToString()];
                            }
                            if (m_hashTraceDataConfig.Contains("Trace Variable Trigger " + i.ToString()))
                            {
                                trNew.stTriggerVariable = (string)m_hashTraceDataConfig["Trace Variable Trigger " + i.ToString()];
                            }
                            if (m_hashTraceDataConfig.Contains("Trace Variable Trigger Edge " + i.ToString()))
                            {
                                trNew.teTriggerEdge = (TriggerEdge)((byte)(int)m_hashTraceDataConfig["Trace Variable Trigger Edge " + i.ToString()]);
                            }
                            if (m_hashTraceDataConfig.Contains("Trace Variable Trigger Level " + i.ToString()))
                            {
                                trNew.stTriggerLevel = (string)m_hashTraceDataConfig["Trace Variable Trigger Level " + i.ToString()];
                            }
                            if (m_hashTraceDataConfig.Contains("Trace Variable Task " + i.ToString()))
                            {
                                trNew.stTaskName = (string)m_hashTraceDataConfig["Trace Variable Task " + i.ToString()];
                            }
                            if (m_hashTraceDataConfig.Contains("Trace Variable AfterTrigger " + i.ToString()))
                            {
                                trNew.byTriggerPosition = (byte)(int)m_hashTraceDataConfig["Trace Variable AfterTrigger " + i.ToString()];
                            }
                            if (m_hashTraceDataConfig.Contains("Trace Variable CycleToHit " + i.ToString()))
                            {
                                trNew.uiEveryNCycles = (uint)(int)m_hashTraceDataConfig["Trace Variable CycleToHit " + i.ToString()];
                            }
                            if (m_hashTraceDataConfig.Contains("Trace Variable GuidPOU " + i.ToString()))
                            {
                                trNew.guidPOU = new Guid((string)m_hashTraceDataConfig["Trace Variable GuidPOU " + i.ToString()]);
                            }
                            trNew.VariableList.Add(tvar);

                            // When the output config has drawing data for this index, its
                            // appearance name, visibility and selection override the values set
                            // above.
                            if (m_hashTraceOutputConfig.Contains("DrawingSpace Name " + i.ToString()))
                            {
                                PlotLib p = new PlotLib(m_hashTraceOutputConfig, i);
                                trNew.stRecordName = p.AppearanceName;



                                p.WriteToHashtable(trNew.htPlotLib, 0);

                                trNew.bVisible = p.VisibleEx;
                                trNew.bSelected = p.Selected;
                            }

                            lstTr.Add(trNew);

                            // The export marker is removed after it is first handled, so the
                            // swapped graph-type handling applies only to the first variable that
                            // reaches this branch.
                            if (m_hashTraceDataConfig.Contains("ElreVia 2.3 export"))
                            {
                                // These values are swapped !
                                if (tvar.nGraphType == 0) // hide
                                {
                                    trNew.bVisible = false;
                                    tvar.nGraphType = 1;
                                }
                                else
                                {
                                    trNew.bVisible = true; // Default value
                                }

                                m_hashTraceDataConfig.Remove("ElreVia 2.3 export");
                            }
                        }
                    }
                }

                // The legacy keys are dropped after conversion, so they are not written back into
                // the project on a later save.
                m_hashTraceDataConfig.Clear();
                m_hashTraceOutputConfig.Clear();
            }

            // default lst storage is superseeded by config
            if (_trlRecords != null)
            {
                // Records from the obsolete list are used only as a fallback when the hashtable
                // conversion produced none.
                if (lstTr.Count == 0)
                {
                    foreach (ITraceRecord tr in _trlRecords)
                    {
                        lstTr.Add(tr);
                    }
                }
                _trlRecords.Clear();
            }

            // Every collected record is made visible and unselected before it is merged into the
            // single active record.
            for (int i = 0; i < lstTr.Count; i++)
            {
                ITraceRecord tr = lstTr[i];
                tr.bSelected = false;
                tr.bVisible = true;

                if (tr.htPlotLib != null && tr.htPlotLib.Count > 0)
                {
                    PlotLib p = new PlotLib(tr.htPlotLib, 0);

                    AxisSystemInterface[] axis = p.GetAxis();
                    // Only the first axis system is kept. It is then set to direction (1, -1) and
                    // position (-1, 1), with arrow flag 2 set and flags 4 and 8 cleared, and
                    // written into a fresh hashtable that replaces the record's htPlotLib.
                    if (axis.Length > 1)
                    {
                        p.RemoveAxis(1);
                    }

                    AxisSystemConfigClass asc = axis[0].GetProperties();
                    asc.pDirection.X = 1;
                    asc.pDirection.Y = -1;
                    asc.nPaintArrow |= 2;

                    asc.nPaintArrow &= ~4;
                    asc.nPaintArrow &= ~8;

                    asc.pPosition.X = -1;
                    asc.pPosition.Y = 1;

                    Hashtable htNew = new Hashtable();
                    p.WriteToHashtable(htNew, 0);
                    tr.htPlotLib = htNew;
                }

                // The first record becomes the active one and keeps its trigger, task and buffer
                // settings, and the buffer-size override is switched on for it.
                if (i == 0)
                {
                    _trRecord = tr;
                    ((TraceRecord)_trRecord).UpdatePostTriggerSamples();
                    ((TraceSettings)TraceSettings).bOverrideRTSBufferSize = true;
                }
                else
                {
                    // Later records give up only their variables. For example, three legacy
                    // records with two variables each end up as one record with six variables that
                    // uses the first record's trigger.
                    foreach (TraceVariable tv in ((ITraceMgrPacket)tr).Variables)
                    {
                        _trRecord.VariableList.Add(tv);
                    }
                }
            }

            // If lstTr stayed empty, this still checks the record from the constructor or the
            // serialized Record field. Plot data is converted only once, because the hashtables
            // are cleared right after conversion.
            if (_trRecord.htPlotLib != null && _trRecord.htPlotLib.Count != 0)
            {
                ((ITraceRecord4)(object)_trRecord).Appearance = Legacy.htPlotLib2AppearanceSettings(_trRecord.htPlotLib);
                _trRecord.htPlotLib.Clear();
                // Variables are converted only when the record itself had plot data, and each
                // variable's own table is cleared after its axis settings are derived from it.
                foreach(TraceVariable tv in ((ITraceMgrPacket)_trRecord).Variables)
                {
                    if (tv.htPlotLib !=null && tv.htPlotLib.Count !=0 )
                    {
                        tv.YAxisSettings = Legacy.htPLotLib2AxisSettings(tv.htPlotLib, false);
                        tv.htPlotLib.Clear();
                    }
                }
            }
        }
        #endregion

        #region Visu Helpers
        /// <summary>
        /// The visualization flag lives on the active record, so only one record decides whether
        /// visualization code is generated.
        /// </summary>
        public bool HasVisuRecords { get { return Record.bGenerateVisuCode; } }
        #endregion

        #region Application Models

        /// <summary>
        /// GetLanguageModel is called back through PutLanguageModel and emits the standard trace
        /// program only while this flag is set.
        /// </summary>
        public void PutApplicationModel()
        {
            try
            {
                _bPutApplicationModel = true;
                APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
            }
            finally
            {
                _bPutApplicationModel = false;
            }
        }

        public string GetLanguageModel()
        {
            try
            {
                if (MetaObject.ParentObjectGuid == Guid.Empty)
                    return string.Empty;

                IDeviceObject devicerParent = TargetInfo.FindRootDevice(MetaObject, false);
                if (devicerParent != null && TargetInfo.Get(devicerParent).bTraceManager
                    && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
                {
                    return "";
                }

                ITaskConfigObject taskcfg = null;
                Guid guidDeviceParentObject = Guid.Empty;
                Guid guidAppParentObject = Guid.Empty;
                string stApplicationName = "";
                string stDeviceName = "";

                IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid);
                IMetaObject moApplObj = null;
                IPlcLogicObject plo = null;
                // The chain must be trace object, then application, then PLC logic. The PLC logic
                // object supplies the device guid and name written into the generated XML.
                if (typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
                {
                    moApplObj = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid);
                    if (moApplObj != null)
                    {
                        IMetaObject moPLO = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, moApplObj.ParentObjectGuid);
                        if (moPLO != null)
                            plo = moPLO.Object as IPlcLogicObject;
                    }

                    if (plo == null)
                        return string.Empty;

                    guidDeviceParentObject = plo.MetaObject.ObjectGuid;
                    guidAppParentObject = moApplObj.ObjectGuid;
                    stApplicationName = moApplObj.Name;
                    stDeviceName = plo.DeviceName;

                    // Only the first sub-object of the application that is a task configuration is
                    // used to resolve task names.
                    foreach (Guid guidSubObj in moApplObj.SubObjectGuids)
                    {
                        if (typeof(ITaskConfigObject).IsAssignableFrom(
                            APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guidSubObj).ObjectType))
                        {
                            taskcfg = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, guidSubObj).Object as ITaskConfigObject;
                            break;
                        }
                    }
                }
                // A parent that is not an application leaves taskcfg null, so that case ends here
                // with an empty string.
                if (taskcfg == null) { return ""; }
                StringWriter strXMLWrt = new StringWriter();
                XmlWriter xmlWrt = new XmlTextWriter(strXMLWrt);
                xmlWrt.WriteStartElement("language-model-list");
                // The standard and visualization passes can both run and write into the same
                // language-model-list. The two external time functions are declared after them in
                // every case.
                if (_bPutApplicationModel)
                    GenerateCode(xmlWrt, guidDeviceParentObject, guidAppParentObject, stDeviceName, stApplicationName, taskcfg, false);

                if (HasVisuRecords)
                    GenerateCode(xmlWrt, guidDeviceParentObject, guidAppParentObject, stDeviceName, stApplicationName, taskcfg, true);

                // External POUs
                AddExternalLinkedFunctions(xmlWrt, guidDeviceParentObject);

                xmlWrt.WriteEndElement();

                return strXMLWrt.ToString();
            }
            catch (Exception ex)
            {
                Debug.Fail("GetLanguageModel:" + ex.Message);

                return "";
            }
        }

        /// <summary>
        /// Writes one language-model element. It contains the helper function block, the task
        /// program, the visualization function block when requested, the download POU, and for
        /// standard code the FB_Exit method. The standard pass and the visualization pass differ in
        /// the application id, the POU naming, the slot number and which generators are called.
        /// </summary>
        private void GenerateCode(XmlWriter xmlwriter, Guid guidDeviceID, Guid guidAppID, string stDeviceName, string stAppName,
            ITaskConfigObject TaskConfig, bool bGenerateVisuCode)
        {
            xmlwriter.WriteStartElement("language-model");
            xmlwriter.WriteAttributeString("plclogic-id", XmlConvert.ToString(guidDeviceID));
            xmlwriter.WriteAttributeString("object-id", MetaObject.ObjectGuid.ToString());

            // Visualization code goes into the parent application. Standard code uses this
            // object's guid as its application id and declares an application element under the
            // parent, which names this object as memory settings provider; UpdateMemorySettings
            // then supplies its memory area.
            if (bGenerateVisuCode)
            {
                xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(guidAppID));
            }
            else
            {
                xmlwriter.WriteAttributeString("application-id",
                    XmlConvert.ToString(MetaObject.ObjectGuid));

                xmlwriter.WriteStartElement("application");
                xmlwriter.WriteAttributeString("application",
                    ApplicationName.Replace(".", ""));
                xmlwriter.WriteAttributeString("plclogic", stDeviceName);
                xmlwriter.WriteAttributeString("parent-application-id",
                    XmlConvert.ToString(guidAppID));
                xmlwriter.WriteAttributeString("memory-settings-provider-id",
                    XmlConvert.ToString(MetaObject.ObjectGuid));
                xmlwriter.WriteEndElement();
            }

            string stTraceName = MetaObject.Name;

            ITraceRecord Record = _trRecord;

            Guid guidTaskID = Guid.Empty;
            // The task is matched by exact name. If no task matches, guidTaskID stays Guid.Empty,
            // and GetDownloadPOUBody then emits a task error and sets bError, which also
            // suppresses the standard exit method.
            foreach (ITaskObject task in TaskConfig.Tasks)
            {
                if (task.Name == Record.stTaskName)
                {
                    guidTaskID = task.MetaObject.ObjectGuid;
                    break;
                }
            }

            // The standard program is named after the trace and its task, for example
            // "Trace1_MainTask", and takes its id from the record's guidPOU.
            string stPouName = stTraceName + "_" + Record.stTaskName;
            Guid guidPou = Record.guidPOU;

            if (bGenerateVisuCode)
            {
                string RecordName = Record.stRecordName;

                stPouName = stTraceName + "_" + RecordName;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
                {
                    stPouName += "_VISU";
                }
                else
                {
                    stPouName += "_Visu";
                }
                guidPou = GetVisuGuid(stPouName);
            }

            // build data for the encapsulating FB
            StringWriter stwrFB = new StringWriter();
            // The program is written into its own writer and added to the main XML near the end.
            // As a result, the helper function block and, for visualization code, the extended
            // function block come before it in the output.
            XmlWriter xmlwrFB = new XmlTextWriter(stwrFB);
            xmlwrFB.WriteStartElement("pou");
            xmlwrFB.WriteAttributeString("name", stPouName);
            // The same slot numbers appear in the register and unregister calls built by
            // GetDownloadPOUBody and GetExitMethodBody, so the program attribute and those calls
            // must stay in step.
            xmlwrFB.WriteAttributeString("slot",
                XmlConvert.ToString(bGenerateVisuCode ? 44000 : 45000));
            xmlwrFB.WriteAttributeString("task-id", XmlConvert.ToString(guidTaskID));
            xmlwrFB.WriteAttributeString("id", XmlConvert.ToString(guidPou));

            // Bundles the program name, task and writer for the program body, download and exit
            // generators, so they all use the same name and task.
            var preparePouCreation = new PreparePouCreation
            {
                guidTask = guidTaskID,
                taskName = Record.stTaskName,
                guidPOU = Record.guidPOU,
                stringwriter = stwrFB,
                xmlwriter = xmlwrFB,
                name = stPouName
            };

            // Create code for FB if we are not in a Visu
            if (!bGenerateVisuCode)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    CreateXmlForFb_v3410(xmlwriter);
                }
                else
                {
                    CreateXmlForFb(xmlwriter);
                }
            }

            StringBuilder sbItf = new StringBuilder();
            StringBuilder sbBody = new StringBuilder();

            // This value is placed into the pou_flag attribute of the program interface.
            string stPlcLogic = 1.ToString();

            // Every program carries the pou_flag attribute. Standard programs are also hidden, and
            // visualization programs get the two data-source attributes instead.
            string stPouFlag = "{attribute 'pou_flag' := '" + stPlcLogic + "'}\r\n";
            //Do not download if a POU has a pou_flag.
            string stHideCompileFlag = "{attribute 'hide'}\r\n";


            string stSourceAttribute = "{attribute 'DataSource' := 'readwrite'}\r\n";
            string stDataSourceAttribute = "{attribute 'OriginalDataSourceType' := 'duplicate'}\r\n";

            sbItf.Append(stPouFlag);
            if (!bGenerateVisuCode)
            {
                sbItf.Append(stHideCompileFlag);
            }
            else
            {
                sbItf.Append(stSourceAttribute);
                sbItf.Append(stDataSourceAttribute);
            }

            sbItf.Append(MessageGuidPragma);
            sbBody.Append("<![CDATA[" + MessageGuidPragma + "{implicit on}");

            // The interface is opened with a CDATA section and the PROGRAM header. The generators
            // called next append the VAR sections, and the section is closed with "]]>" before it
            // is written.
            sbItf.Append("<![CDATA[{implicit on} PROGRAM " + preparePouCreation.name);

            if (!bGenerateVisuCode)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    CreateXmlForStandardTracePOU_v3410(sbItf, sbBody);
                }
                else
                {
                    CreateXmlForStandardTracePOU(sbItf, sbBody);
                }
            }
            else
            {
                CreateXmlForExtendedTracePOU(sbItf, sbBody, preparePouCreation.name + "_FB");
            }

            // Closes the implicit-on region that was opened at the start of the body, after the
            // generators have added their statements.
            sbBody.Append(" {implicit off}");

            // Write details to XML
            preparePouCreation.xmlwriter.WriteStartElement("interface");
            sbItf.Append("]]>");
            preparePouCreation.xmlwriter.WriteRaw(sbItf.ToString());
            preparePouCreation.xmlwriter.WriteEndElement(); // interface

            preparePouCreation.xmlwriter.WriteStartElement("body");
            sbBody.Append("]]>");
            preparePouCreation.xmlwriter.WriteRaw(sbBody.ToString());
            preparePouCreation.xmlwriter.WriteEndElement(); // body
            preparePouCreation.xmlwriter.WriteEndElement(); // pou

            if (bGenerateVisuCode)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    CreateXmlForExtendedTraceFB_v3410(xmlwriter, preparePouCreation, stAppName);
                }
                else
                {
                    CreateXmlForExtendedTraceFB(xmlwriter, preparePouCreation, stAppName);
                }
            }
            // End code

            // write FB information
            xmlwriter.WriteRaw(preparePouCreation.stringwriter.ToString());


            // Delivers information why this trace has to be downloaded. Used to upload unused traces.
            string stPouDownloadName = "__SPECIAL__DOWNLOAD__POU";
            // The standard download POU keeps the serialized guid. The visualization one is named,
            // for example, "__SPECIAL__DOWNLOAD__POU_Trace1_VISU" and gets its guid from
            // GetVisuGuid.
            Guid guidDownloadPou = m_guidDownloadPOU;

            if (bGenerateVisuCode)
            {
                stPouDownloadName += "_" + stTraceName + "_VISU";
                guidDownloadPou = GetVisuGuid(stPouDownloadName);
            }

            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(guidDownloadPou));
            xmlwriter.WriteAttributeString("name", stPouDownloadName);
            xmlwriter.WriteAttributeString("download_slot", XmlConvert.ToString(123));
            //Online change behavior depends on compiler version
            bool bOCNeeded = true;
            if (bGenerateVisuCode && (
                APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) ||
                APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 70) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
            {
                bOCNeeded = false;
            }
            if (bOCNeeded)
            {
                xmlwriter.WriteAttributeString("online_change_slot", XmlConvert.ToString(123));
            }

            string stAttribute = GetDownloadPOUInterface(stPouDownloadName);

            bool bError;
            // bError is set only when no task matched the record's task name.
            string stCode = GetDownloadPOUBody(preparePouCreation, out bError, stAppName, bGenerateVisuCode);

            xmlwriter.WriteElementString("interface", stAttribute);
            xmlwriter.WriteElementString("body", stCode);
            xmlwriter.WriteEndElement(); // Special POU


            // The standard FB_Exit method is added only when a task was found. Visualization exit
            // methods are created inside the extended function block generators instead.
            if (!bError && !bGenerateVisuCode)
            {
                CreateExitMethod(xmlwriter, m_guidTraceFB, m_guidExitMethod, preparePouCreation, stAppName, bGenerateVisuCode);
            }


            xmlwriter.WriteEndElement(); //language-model
        }

        /// <summary>
        /// Interface text of the generated FB_Exit method; its body is built per call by
        /// GetExitMethodBody.
        /// </summary>
        const string ExitMethodInterface = "{implicit on} \r\n" +
            "            METHOD FB_Exit : BOOL \r\n" +
            "            VAR_INPUT\r\n" +
            "                bInCopyCode : BOOL;\r\n" +
            "            END_VAR\r\n" +
            "            {implicit off}";

        /// <summary>
        /// Adds an FB_Exit method to the function block whose guid is given. Its body unregisters
        /// the program from the same task and slot that the download POU registered it in.
        /// </summary>
        private void CreateExitMethod(XmlWriter xmlwriter, Guid guidFB,
            Guid guidExit, PreparePouCreation ppc, string stAppName, bool bGenerateVisuCode)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(guidExit));
            xmlwriter.WriteAttributeString("pou-id", XmlConvert.ToString(guidFB));
            xmlwriter.WriteAttributeString("name", "FB_Exit");

            string stCode = GetExitMethodBody(ppc, stAppName, bGenerateVisuCode);

            xmlwriter.WriteElementString("interface", ExitMethodInterface);
            xmlwriter.WriteElementString("body", stCode);
            xmlwriter.WriteEndElement(); // method
        }

        /// <summary>
        /// Declares the external time functions the generated code calls: SysTimeGetMs for
        /// timestamps in TRACE_FB and TraceState, and SysTimeRtcGet for the trigger date. Each
        /// declaration is placed in its own language-model element under this object's guid as
        /// application id, with a fixed guid as POU id.
        /// </summary>
        private void AddExternalLinkedFunctions(XmlWriter xmlwriter,
            Guid guidDeviceID)
        {
            // SysTimeGetMs
            xmlwriter.WriteStartElement("language-model");
            xmlwriter.WriteAttributeString("plclogic-id", XmlConvert.ToString(guidDeviceID));
            xmlwriter.WriteAttributeString("application-id",
                XmlConvert.ToString(MetaObject.ObjectGuid));
            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("id", "04281EE4-F557-4802-AB56-33B1F6CA7CBA");
            xmlwriter.WriteAttributeString("name", "SysTimeGetMS");
            xmlwriter.WriteAttributeString("external", "true");
            string stCode = "{implicit on}\r\n" +
                            "      \t\t\t\t    {attribute 'signature_flag' := '4294967296'}\r\n" +
                            "\t\t\t\t\t\tFUNCTION SysTimeGetMs : UDINT\r\n" +
                            "\t\t\t\t\t\tVAR\r\n" +
                            "\t\t\t\t\t\tEND_VAR\r\n" +
                            "\t\t\t\t\t\t{implicit off}";
            xmlwriter.WriteElementString("interface", stCode);
            xmlwriter.WriteEndElement(); // External POU
            xmlwriter.WriteEndElement(); // Language Model

            // SysTimeRtcGet
            xmlwriter.WriteStartElement("language-model");
            xmlwriter.WriteAttributeString("plclogic-id", XmlConvert.ToString(guidDeviceID));
            xmlwriter.WriteAttributeString("application-id",
                XmlConvert.ToString(MetaObject.ObjectGuid));
            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("id", "AB31079B-7BE5-4fa4-A46A-DC37CDD70162");
            xmlwriter.WriteAttributeString("name", "SysTimeRtcGet");
            xmlwriter.WriteAttributeString("external", "true");
            stCode = "{attribute 'signature_flag' := '4294967296'}\r\n" +
                     "\t\t\tFUNCTION SysTimeRtcGet : DWORD\r\n" +
                     "\t\t\tVAR_IN_OUT\r\n" +
                     "\t\t\t\tpResult : UDINT;\r\n" +
                     "\t\t\tEND_VAR\r\n" +
                     "\t\t\tVAR\r\n" +
                     "\t\t\tEND_VAR";
            xmlwriter.WriteElementString("interface", stCode);
            xmlwriter.WriteEndElement(); // External POU
            xmlwriter.WriteEndElement(); // Language Model
        }

        /// <summary>
        /// Returns the guid already stored for a name, or creates one and stores it. The same name
        /// therefore gets the same guid on later calls, and UpdateGuids relies on this to
        /// pre-create entries.
        /// </summary>
        private Guid GetVisuGuid(string stName)
        {
            Guid guid;

            if (m_htVisuGuids.Contains(stName))
            {
                guid = (Guid)m_htVisuGuids[stName];
            }
            else
            {
                guid = Guid.NewGuid();
                m_htVisuGuids.Add(stName, guid);
            }

            return guid;
        }

        /// <summary>
        /// Used by the legacy generators. It declares a BOOL trigger variable named prefix +
        /// stTrigger + unique name and returns that name. The trigger logic is added only when the
        /// trigger is enabled, has an edge and a variable, and is either BOOL, a bit access or
        /// given a level or trigger name. An empty return means the trigger expression could not be
        /// resolved, and callers treat it as an error.
        /// </summary>
        private string AddTriggerCode(StringBuilder sbItf, StringBuilder sbBody, string stPrefix, string stUniqueName,
            string stTrigger, string stOldTrigger, string stTriggerName, ITraceRecord tr)
        {
            sbItf.Append("{p " + ((int)InputPosition.Trigger).ToString() + "}");
            sbBody.Append("{p " + ((int)InputPosition.Trigger).ToString() + "}");

            // Create variable declaration
            string stTriggerVariable = stPrefix + stTrigger + stUniqueName;
            // Assignment may happen in the body that is still part of the same 'MessageGuidPragma'
            // If so, the error disappears as a trigger cannot be constant.
            sbItf.Append(stTriggerVariable + ": BOOL := FALSE;");

            // A disabled or incomplete trigger still returns the declared variable, which stays
            // FALSE, so the function block call can refer to it unchanged.
            if (tr.teTriggerEdge == TriggerEdge.None || tr.stTriggerVariable.Length == 0 ||
                (tr.tfTriggerFlags & TriggerFlags.Enabled) == 0)
            {
                return stTriggerVariable;
            }

            // Non-boolean variable as trigger condition
            LanguageModelUtilities.IIECExprInfo tv = APEnvironment.TypeHelper.GetIECExprInfo(tr.stTriggerVariable, MetaObject.ParentObjectGuid);
            if (tv == null)
            {
                return string.Empty;
            }
            // A non-BOOL trigger with neither a level nor a trigger name cannot be compared, so
            // the variable is returned without logic and stays FALSE.
            if (!tv.IsBitAccess && tv.Type.Class != TypeClass.Bool && tr.stTriggerLevel == string.Empty && string.IsNullOrEmpty(stTriggerName))
            {
                return stTriggerVariable;
            }

            // The whole edge test sits inside IF NOT trigger, so once the trigger has been set
            // TRUE it stays latched.
            sbBody.Append("IF NOT " + stTriggerVariable + " THEN ");

            // prefer trigger name over trigger variable. trigger name might be translated into display name later
            string stVar = tr.stTriggerVariable;
            // A given trigger name replaces the variable in the comparison; the extended function
            // block passes "m_bTrigger". For properties, the monitor expression is used if the
            // type helper provides one.
            if (!string.IsNullOrEmpty(stTriggerName))
            {
                stVar = stTriggerName;
            }
            else if (tv.IsProperty && tv.PropertyMonitor != string.Empty)
            {
                stVar = tv.PropertyMonitor;
            }

            string stOldTriggerVariable;
            // The old value of a BOOL trigger starts at the variable's initial value where known,
            // so a variable initialised TRUE does not report a rising edge in the first cycle.
            if (tv.Type.Class == TypeClass.Bool || tv.IsBitAccess)
            {
                stOldTriggerVariable = stPrefix + stOldTrigger + stUniqueName; // _no_ semicolon!
                if (tv.Var != null && tv.Var.Initial != null)
                    sbItf.Append(stOldTriggerVariable + ": BOOL := " + tv.Var.Initial + ";");
                else
                    sbItf.Append(stOldTriggerVariable + ": BOOL := FALSE;");

                switch (tr.teTriggerEdge)
                {
                    case TriggerEdge.Rising:
                        sbBody.Append("IF (NOT " + stOldTriggerVariable + " AND " + stVar + ") THEN ");
                        sbBody.Append(stTriggerVariable + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                    case TriggerEdge.Falling:
                        sbBody.Append("IF (" + stOldTriggerVariable + " AND NOT " + stVar + ") THEN ");
                        sbBody.Append(stTriggerVariable + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                    case TriggerEdge.OnChange:
                        sbBody.Append("IF (" + stOldTriggerVariable + " <> " + stVar + ") THEN ");
                        sbBody.Append(stTriggerVariable + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                }
            }
            else
            {
                stOldTriggerVariable = stPrefix + stOldTrigger + stUniqueName; // _no_ semicolon!
                // The sbItf StringBuilder may contain a MessageGuidPragma after TRIGGER_ declarations
                // In that case, the error pragma will be shown, because old triggers cannot be constant.
                sbItf.Append(stOldTriggerVariable + ": " + tv.Type.Class + ":= 0;");

                switch (tr.teTriggerEdge)
                {
                    case TriggerEdge.Rising:

                        // With level 10, a rising edge fires when the old value was 8 and the new
                        // one is 12. It does not fire when the old value was exactly 10, because
                        // the old value must be strictly below the level.
                        sbBody.Append("IF (" + stOldTriggerVariable + " < " + tr.stTriggerLevel + " AND " + stVar + " >= " +
                                      tr.stTriggerLevel + ") THEN ");
                        sbBody.Append(stTriggerVariable + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                    case TriggerEdge.Falling:
                        sbBody.Append("IF (" + stOldTriggerVariable + " > " + tr.stTriggerLevel + " AND " + stVar + " <= " +
                                      tr.stTriggerLevel + ") THEN ");
                        sbBody.Append(stTriggerVariable + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                    case TriggerEdge.OnChange:
                        sbBody.Append("IF ((" + stOldTriggerVariable + " < " + tr.stTriggerLevel + " AND " + stVar +
                                      " >= " + tr.stTriggerLevel + ")  OR (" + stOldTriggerVariable + " > " +
                                      tr.stTriggerLevel + " AND " + stVar + " <= " + tr.stTriggerLevel + ")) THEN ");
                        sbBody.Append(stTriggerVariable + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                }
            }
            // Closes the outer IF NOT trigger. The old-value assignment after it is outside that
            // IF and runs every cycle.
            sbBody.Append("END_IF ");

            // Keep Old pragma fix
            sbBody.Append(stOldTriggerVariable + " := " + stVar + "; ");
            return stTriggerVariable;
        }

        private void AddTriggerCode_v3410(StringBuilder sbVar, StringBuilder sbVarTemp, StringBuilder sbBody, ITraceRecord tr, out bool bUseTrigger)
        {
            bUseTrigger = true;

            //if trigger is not active
            if (tr.teTriggerEdge == TriggerEdge.None || tr.stTriggerVariable.Trim() == string.Empty || 
                (tr.tfTriggerFlags & TriggerFlags.Enabled) == 0)
            {
                bUseTrigger = false;
                return;
            }

            LanguageModelUtilities.IIECExprInfo tv = APEnvironment.TypeHelper.GetIECExprInfo(tr.stTriggerVariable, MetaObject.ParentObjectGuid);
            if (tv == null || tv.Var == null || tv.Type is IPointerType || tv.Type is IReferenceType)
            {
                var msg = string.Format(Strings.InvalidTriggerVariable, tr.stTriggerVariable);
                sbVar.Append("{p " + ((int)InputPosition.Trigger).ToString() + "}\r\n");
                sbVar.Append("{error '" + msg + "'}\r\n");
                return;
            }

            // A property read with bit access is rejected with its own error message.
            if (tv.IsProperty && tv.IsBitAccess)
            {
                var msg = string.Format(Strings.InvalidTriggerVariablePropAndBit, tr.stTriggerVariable);
                sbVar.Append("{p " + ((int)InputPosition.Trigger).ToString() + "}\r\n");
                sbVar.Append("{error '" + msg + "'}\r\n");
                return;
            }

            // Non-boolean variable as trigger condition
            if (!tv.IsBitAccess && tv.Type.Class != TypeClass.Bool && tr.stTriggerLevel.Trim() == string.Empty)
            {
                var msg = Strings.TriggerLevelRequired;
                sbVar.Append("{p " + ((int)InputPosition.Trigger).ToString() + "}\r\n");
                sbVar.Append("{error '" + msg + "'}\r\n");
                return;
            }

            if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0)
                && APEnvironment.TypeHelper.ContainsPointerDeref(tr.stTriggerVariable)))
            {
                sbVar.Append("{p " + ((int)InputPosition.Trigger).ToString() + "}\r\n");
                sbBody.AppendFormat("{{error '{0}'}}\r\n", Strings.TriggerIsPointerDeRef);
            }

            // BOOL and bit triggers are compared as BOOL; any other trigger keeps its resolved
            // type name, so that TRIGGER_VAL and TRIGGER_LVL share the type of the variable.
            bool bBoolTrigger = (tv.Type.Class == TypeClass.Bool || tv.IsBitAccess);
            string stTypeName = bBoolTrigger ? "BOOL" : tv.Type.ToString();
            // TRIGGER_VAL_OLD is a VAR member that keeps the previous value between cycles.
            // TRIGGER_VAL and TRIGGER_LVL are VAR_TEMP, so each cycle's value and level are
            // evaluated once.
            sbVar.Append("  TRIGGER_VAL_OLD  : "  + stTypeName +";\r\n");

            sbVarTemp.Append("  TRIGGER_VAL : " + stTypeName + ";\r\n");
            if (!bBoolTrigger)
            {
                sbVarTemp.Append("  TRIGGER_LVL : " + stTypeName + ";\r\n");
            }

            string stVar = tr.stTriggerVariable;
            if (tv.IsProperty && tv.PropertyMonitor != string.Empty)
            {
                stVar = tv.PropertyMonitor;
            }

            sbBody.Append("{p " + ((int)InputPosition.Trigger).ToString() + "}");
            sbBody.Append(CreateTriggerCode(stVar, tr.stTriggerLevel, tr.teTriggerEdge, bBoolTrigger,true));
        }

        /// <summary>
        /// Builds the trigger block shared by the standard and visualization generators. Inside IF
        /// NOT m_bTriggerFired, it evaluates the edge or level condition while m_state.iState is
        /// above 0 and latches m_bTriggerFired. It then copies the current value into
        /// TRIGGER_VAL_OLD. With bUseTemporaries the expression and level are first loaded into
        /// TRIGGER_VAL and TRIGGER_LVL; without it they are inlined.
        /// </summary>
        private static string CreateTriggerCode(string stTriggerName, string stTriggerLevel, TriggerEdge tedge,
            bool bBoolTrigger, bool bUseTemporaries)
        {
            var sb = new StringBuilder();
            sb.Append("IF NOT m_bTriggerFired THEN\r\n");
            if (bUseTemporaries)
                sb.Append("  TRIGGER_VAL := " + stTriggerName + ";\r\n");
            // TraceState leaves iState at -1 or 0 only during its setup calls, so no trigger fires
            // until the state machine is waiting in state 1 or later.
            sb.Append("  IF (m_state.iState > 0) THEN\r\n");
            string stCond;
            string stTriggerVar = bUseTemporaries ? "TRIGGER_VAL" : stTriggerName;
            string stTriggerLvl = bUseTemporaries ? "TRIGGER_LVL"  : stTriggerLevel;
            if (bBoolTrigger)
            {
                stCond = CreatTriggerCondBool(stTriggerVar, tedge);
            }
            else
            {
                stCond = CreateTriggerCondAnalog(stTriggerVar, stTriggerLvl, tedge);
                // The level temporary is assigned just before the condition that reads it.
                if (bUseTemporaries)
                    sb.Append("  TRIGGER_LVL := " + stTriggerLevel + ";\r\n");
            }
            sb.Append("IF (" + stCond + ") THEN\r\n");
            sb.Append("  m_bTriggerFired  := TRUE;\r\n");
            sb.Append("END_IF\r\n");
            sb.Append("END_IF\r\n");
            // The old value is updated inside IF NOT m_bTriggerFired but outside the state check,
            // so it stays current even before the state machine is ready.
            sb.AppendFormat("TRIGGER_VAL_OLD := {0};\r\n", bUseTemporaries ? "TRIGGER_VAL" : stTriggerVar);
            sb.Append("END_IF\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// Formats a level-crossing test in which {0} is the value and {1} the level. Each operand
        /// is bracketed, so expressions such as "a + b" are compared as a whole. TriggerEdge.None
        /// yields null; the callers reach this only with an active edge.
        /// </summary>
        private static string CreateTriggerCondAnalog(string stTriggerVar, string stTriggerLvl, TriggerEdge tedge)
        {
            string stFmt = null;
            switch (tedge)
            {
                case TriggerEdge.Rising:
                    stFmt = "TRIGGER_VAL_OLD < ({1}) AND ({0}) >= ({1})";
                    break;
                case TriggerEdge.Falling:
                    stFmt = "TRIGGER_VAL_OLD > ({1}) AND ({0}) <= ({1})";
                    break;
                case TriggerEdge.OnChange:
                    // OnChange fires on a crossing in either direction, joined by OR. For level 5,
                    // it fires for old 3 with new 7 and for old 7 with new 3.
                    stFmt = "(TRIGGER_VAL_OLD < ({1}) AND ({0}) >= ({1})) OR\r\n    (TRIGGER_VAL_OLD > ({1}) AND ({0}) <= ({1}))";
                    break;
            }
            if (stFmt == null)
            {
                return null;
            }
            return string.Format(stFmt, stTriggerVar, stTriggerLvl);
        }

        /// <summary>
        /// Formats a BOOL edge test against TRIGGER_VAL_OLD; Rising needs old FALSE and new TRUE.
        /// Like the analog version, it returns null for TriggerEdge.None.
        /// </summary>
        private static string CreatTriggerCondBool(string stTriggerVar,  TriggerEdge tedge)
        {
            string stFmt = null;

            switch (tedge)
            {
                case TriggerEdge.Rising:
                    stFmt = "NOT TRIGGER_VAL_OLD AND ({0})";
                    break;
                case TriggerEdge.Falling:
                    stFmt = "TRIGGER_VAL_OLD AND NOT ({0})";
                    break;
                case TriggerEdge.OnChange:
                    stFmt = "TRIGGER_VAL_OLD  <> ({0})";
                    break;
            }
            if (stFmt == null)
            {
                return null;
            }
            return string.Format(stFmt, stTriggerVar);
        }

        /// <summary>
        /// Holds the data GenerateCode passes from program creation to the download POU, exit
        /// method and extended function block generators. The writer pair holds the program XML
        /// until it is appended to the main output.
        /// </summary>
        public class PreparePouCreation
        {
            public string name;
            public string taskName;
            public Guid guidTask;
            public Guid guidPOU;
            public StringWriter stringwriter;
            public XmlWriter xmlwriter;
        }

        /// <summary>
        /// The download POU is an empty PROGRAM with the given name, for example "{implicit on}
        /// PROGRAM __SPECIAL__DOWNLOAD__POU {implicit off}".
        /// </summary>
        private string GetDownloadPOUInterface(string stPouName)
        {
            string error = string.Format("{{implicit on}} PROGRAM {0} {{implicit off}}", stPouName);
            return error;

        }
        private string GetDownloadPOUBody(PreparePouCreation ppc, out bool bError, string stAppName, bool bGenerateVisuCode)
        {
            bError = false;
            StringBuilder sb = new StringBuilder();
            sb.Append("{implicit on}\r\n");
            sb.Append(MessageGuidPragma);

            if (ppc.guidTask == Guid.Empty)
            {
                sb.Append("{p " + ((int)InputPosition.Task).ToString() + "}\r\n");
                string stError = string.Format(Strings.TaskNotDefined_1, _trRecord.stRecordName);
                sb.Append("{error '" + stError + "'}\r\n");
                bError = true;
            }
            else if (!bGenerateVisuCode)
            {
                // Standard code names the parent application through the compile-time
                // __ApplicationName.__ParentApplicationName expression, because it runs as its own
                // application. Visualization code passes the parent application name as a literal.
                sb.AppendFormat("__sys__register__slot__pou(stTaskName := '{0}', stApplicationName := __ApplicationName.__ParentApplicationName, nSlotNumber := 45000, dwFunctionPointer := ADR({1}));\r\n", ppc.taskName, ppc.name);
            }
            else
            {
                sb.AppendFormat("__sys__register__slot__pou(stTaskName := '{0}', stApplicationName := '{1}', nSlotNumber := 44000, dwFunctionPointer := ADR({2}));\r\n", ppc.taskName, stAppName, ppc.name);
            }
            sb.Append("{implicit off}\r\n");

            return sb.ToString();
        }
        /// <summary>
        /// Mirrors GetDownloadPOUBody with the unregister call, using the same task, application
        /// and slot arguments.
        /// </summary>
        private string GetExitMethodBody(PreparePouCreation ppc, string stAppName, bool bGenerateVisuCode)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{implicit on}\r\n");
            sb.Append(MessageGuidPragma);

            if (!bGenerateVisuCode)
            {
                sb.AppendFormat("__sys__unregister__slot__pou(stTaskName := '{0}', stApplicationName := __ApplicationName.__ParentApplicationName, nSlotNumber := 45000, dwFunctionPointer := ADR({1}));\r\n", ppc.taskName, ppc.name);
            }
            else if (ppc.name.Equals(ppc.name))
            {
                sb.AppendFormat("__sys__unregister__slot__pou(stTaskName := '{0}', stApplicationName := '{1}', nSlotNumber := 44000, dwFunctionPointer := ADR({2}));\r\n", ppc.taskName, stAppName, ppc.name);
            }
            sb.Append("{implicit off}\r\n");

            return sb.ToString();
        }

        private void CreateXmlForStandardTracePOU(StringBuilder sbItf, StringBuilder sbBody)
        {
            var ti = (ITypeInfo2) APEnvironment.LanguageModelMgr.TypeInfo;

            // __bBitAccess is declared once and shared by all variables. Each bit access copies
            // into it right before its own function block call, so the copied values do not
            // interfere.
            sbItf.Append(" VAR\r\n" + "__bBitAccess: BOOL;"); //Variable needed for Bit Access

            ITraceRecord3 Record = (ITraceRecord3)(object)_trRecord;
            for (int i = 0; i < Record.VariableList.Count; i++)
            {
                ITraceVariable tTraceRecord = Record.VariableList[i];
                // Types are built incrementally, so we multiply index by 100 to reserve 100 declarations per variable
                int nVarIndexOffset = (i + 1) * 100;

                string stType;
                // The element size is the larger of the variable's type size and the ItfTime size,
                // so the size check also covers the timestamp entries.
                int buffersize = ti.GetSize(TypeClass.ItfTime, null);
                LanguageModelUtilities.IIECExprInfo iecInfo = APEnvironment.TypeHelper.GetIECExprInfo(tTraceRecord.stVariableName, MetaObject.ParentObjectGuid);

                if (iecInfo != null)
                {
                    stType = iecInfo.Type.ToString();
                    buffersize = Math.Max(ti.GetSize(iecInfo.Type.Class, null), buffersize);
                }
                else
                {
                    string stError = Strings.InvalidTraceVariable;
                    stError = string.Format(stError, tTraceRecord.stVariableName);

                    sbItf.Append("{messageguid '" + MetaObject.ObjectGuid.ToString() + "'}\r\n");
                    sbItf.Append("{p " + ((int)InputPosition.Trace + nVarIndexOffset).ToString() + "}\r\n");
                    sbItf.Append("{error '" + stError + "'}\r\n");
                    continue;
                }

                string stUniqueVarName = UniqueIECIdentifier(tTraceRecord.stVariableName,
                    Record.uiBufferEntries, i);
                sbItf.Append("{p " + ((int)InputPosition.Declare + nVarIndexOffset).ToString() + "}");
                sbItf.Append("INST_" + stUniqueVarName + ":TRACE_FB;");

                // Ten thousand entries of a 4-byte type give 40000 bytes, which is above 32767 and
                // produces the buffer-size error. The declarations are still written after the
                // error.
                long lBufferSize = Record.uiBufferEntries * (long)buffersize;

                if (lBufferSize > 32767)
                {
                    sbItf.Append("{p " + ((int)InputPosition.BufferSize + nVarIndexOffset).ToString() + "}\r\n");
                    string stError = Strings.BufferSizeTooBig;
                    stError = string.Format(stError,
                        tTraceRecord.stVariableName);

                    sbItf.Append("{error '" + stError + "'}\r\n");
                }

                sbItf.Append("TIMESTAMPS_" + stUniqueVarName + ":ARRAY[0.." + (Record.uiBufferEntries - 1).ToString() +
                             "] OF UDINT;");
                sbItf.Append("VALUES_" + stUniqueVarName + ":ARRAY[0.." + (Record.uiBufferEntries - 1).ToString() + "] OF " +
                             stType + ";");

                // Every variable gets its own trigger pair, for example TRIGGER_ plus the unique
                // name and Old_ plus the unique name, all driven by the one record trigger.
                string sTrigger = AddTriggerCode(sbItf, sbBody, "", stUniqueVarName, "TRIGGER_", "Old_", "", Record);
                // When the trigger cannot be resolved, the error is emitted and the loop stops, so
                // the remaining variables get no declarations or calls.
                if (string.IsNullOrEmpty(sTrigger))
                {
                    sbItf.Append("{p " + ((int)InputPosition.Trigger).ToString() + "}\r\n");
                    string stError = Strings.InvalidTriggerVariable;
                    stError = string.Format(stError, Record.stTriggerVariable);
                    sbItf.Append("{error '" + stError + "'}\r\n");
                    break;
                }

                // AND the condition from the record
                if (Record.stCondition != string.Empty)
                {
                    sbBody.Append("{p " + ((int)InputPosition.RecordCondition).ToString() + "}");
                    sbBody.Append("IF (" + Record.stCondition + ") THEN \r\n");
                }

                string varAdr = tTraceRecord.stVariableName;

                // The function block receives an address, so a bit access is first copied into
                // __bBitAccess. A property uses its monitor expression when one is given;
                // otherwise it is copied into a tmp_ variable declared for this purpose.
                if (iecInfo.IsBitAccess)
                {
                    sbBody.AppendFormat("__bBitAccess := {0};", tTraceRecord.stVariableName);
                    varAdr = "__bBitAccess";
                }
                else if (iecInfo.IsProperty)
                {
                    if (iecInfo.PropertyMonitor != string.Empty)
                    {
                        varAdr = iecInfo.PropertyMonitor;
                    }
                    else
                    {
                        var lazyname = "tmp_" + stUniqueVarName;
                        sbItf.AppendFormat("{0}: {1};\r\n", lazyname, iecInfo.Type);
                        sbBody.AppendFormat("{0} := {1};\r\n", lazyname, varAdr);
                        varAdr = lazyname;
                    }
                }
                sbBody.Append("{p " + ((int)InputPosition.Trace + nVarIndexOffset).ToString() + "}");
                sbBody.Append("INST_" + stUniqueVarName + "(");
                sbBody.Append("{p " + ((int)InputPosition.Trace + nVarIndexOffset).ToString() + "}");
                sbBody.Append("VARIABLE := ADR(" + varAdr + "),");
                // Values wont show up in trace if trigger does not match this position:
                sbBody.Append("{p " + ((int)InputPosition.Values + nVarIndexOffset).ToString() + "}");
                sbBody.Append("VALUES := ADR(VALUES_" + stUniqueVarName + "),");
                sbBody.Append("{p " + ((int)InputPosition.Trace + nVarIndexOffset).ToString() + "}");
                sbBody.Append("TYPESIZE := INT_TO_DWORD(SIZEOF(" + varAdr + ")),");
                sbBody.Append("{p " + ((int)InputPosition.BufferSize + nVarIndexOffset).ToString() + "}");
                sbBody.Append("BUFFERSIZE := " + Record.uiBufferEntries.ToString() + ",");
                sbBody.Append("{p " + ((int)InputPosition.Values_After_Trigger + nVarIndexOffset).ToString() + "}");
                sbBody.Append("VALUESAFTERTRIGGER := " + Record.uiPostTriggerSamples.ToString() + ",");
                sbBody.Append("{p " + ((int)InputPosition.Timestamps + nVarIndexOffset).ToString() + "}");
                sbBody.Append("TIMESTAMPS := ADR(TIMESTAMPS_" + stUniqueVarName + "),");
                sbBody.Append("{p " + ((int)InputPosition.Trigger + nVarIndexOffset).ToString() + "}");
                sbBody.Append("TRIGGER := " + sTrigger + ",");
                sbBody.Append("{p " + ((int)InputPosition.CycleToLeave + nVarIndexOffset).ToString() + "}");
                sbBody.Append("CYCLETOLEAVE := " + Record.uiEveryNCycles.ToString() + ");");

                if (Record.stCondition != string.Empty)
                {
                    sbBody.Append("END_IF");
                }
            }
            sbItf.Append(" END_VAR ");
        }

        private void CreateXmlForStandardTracePOU_v3410(StringBuilder sbItf, StringBuilder sbBody)
        {
            var Record = (ITraceRecord3)_trRecord;
            var sbVariables = new StringBuilder();
            var sbVarTemps = new StringBuilder();
            var ti = (ITypeInfo2)APEnvironment.LanguageModelMgr.TypeInfo;

            // Access a type
            sbVariables.Append("  {p " + ((int)InputPosition.Declare) + "}\r\n");
            sbVariables.Append("  m_state : TraceState;\r\n");

            sbVariables.Append("  timeStamps : ARRAY[0.." + (Record.uiBufferEntries - 1) + "] OF UDINT;\r\n");
            sbVariables.Append("  m_bTriggerFired  : BOOL := FALSE;\r\n");
            sbVariables.Append("  TRIGGERDATE      : DATE_AND_TIME;\r\n");
            sbVariables.Append("  TRIGGERTIMESTAMP : UDINT;\r\n");
            bool bUseTrigger;
            AddTriggerCode_v3410(sbVariables, sbVarTemps, sbBody, Record, out bUseTrigger);
            sbBody.Append("IF (m_state.iState <> 3) THEN\r\n");
            sbBody.Append("{p " + ((int)InputPosition.RecordCondition) + "}\r\n");
            if (Record.stCondition.Trim() != string.Empty 
                && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0)
                && APEnvironment.TypeHelper.ContainsPointerDeref(Record.stCondition))
            {
                sbBody.AppendFormat("{{error '{0}'}}\r\n", Strings.RecordConditionContainsPointerDeRef);
            }

            // Each guard from the record condition opens a nested IF here, and the same number of
            // END_IFs is appended after the recording block, so the two loops must stay paired.
            List<string> condGuards = TOU.GetRecordGuards(
                Record.stCondition, Record.VariableList, new Version(3, 5, 1, 0)
            );
            foreach (string s in condGuards)
                sbBody.Append("IF " + s + " THEN\r\n");

            uint postTriggerSamples = Record.uiPostTriggerSamples;
            sbBody.Append("{p " + ((int)InputPosition.BufferSize) + "}\r\n");
            // The record's buffer, post-trigger and cycle-gap values go straight into the
            // TraceState call, and the latched m_bTriggerFired serves as its trigger input.
            sbBody.Append("m_state(nBufferSize := " + Record.uiBufferEntries + ",\r\n");

            sbBody.Append("{p " + ((int)InputPosition.Values_After_Trigger) + "}\r\n");
            sbBody.Append("      nSamplesAfterTrigger := " + postTriggerSamples + ",\r\n");

            sbBody.Append("{p " + ((int)InputPosition.Trigger) + "}\r\n");
            sbBody.Append("      bTrigger := m_bTriggerFired,\r\n");

            sbBody.Append("{p " + ((int)InputPosition.CycleToLeave) + "}\r\n");
            sbBody.Append("      nCycleGap := " + Record.uiEveryNCycles + ");\r\n");

            // When a trigger is active, the cycle in which TraceState reports the trigger event
            // stores the trace timestamp and the real-time-clock date. RESULT is declared as the
            // temporary passed to SysTimeRtcGet.
            if (bUseTrigger)
            {
                sbVarTemps.Append("  RESULT      : UDINT := 0;\r\n");
                sbBody.Append("IF m_state.bTriggerEvent THEN\r\n");
                sbBody.Append("  TRIGGERTIMESTAMP := m_state.udiTimeStamp;\r\n");
                sbBody.Append("  TRIGGERDATE      := DWORD_TO_DT(SysTimeRtcGet(RESULT));\r\n");
                sbBody.Append("END_IF\r\n");
            }

            // m_state.bRecord is TRUE only on sample cycles, so each of those cycles writes one
            // timestamp and one value per variable into the same ring index.
            sbBody.Append("IF m_state.bRecord THEN\r\n");

            // add converted times
            sbBody.Append("  timeStamps[m_state.nSample] := m_state.udiTimeStamp;\r\n");


            for (int i = 0; i < Record.VariableList.Count; i++)
            {
                ITraceVariable tTraceRecord = Record.VariableList[i];
                // Types are built incrementally, so we multiply index by 100 to reserve 100 declarations per variable
                int nVarIndexOffset = (i + 1) * 100;

                LanguageModelUtilities.IIECExprInfo iecInfo = APEnvironment.TypeHelper.GetIECExprInfo
                    (tTraceRecord.stVariableName, MetaObject.ParentObjectGuid);
                if (iecInfo == null || iecInfo.Var == null || iecInfo.Type is IPointerType || iecInfo.Type is IReferenceType)
                {
                    var msg = string.Format(Strings.InvalidTraceVariable, tTraceRecord.stVariableName);
                    sbVariables.Append("{messageguid '" + MetaObject.ObjectGuid.ToString() + "'}\r\n"); 
                    sbVariables.Append("{p " + ((InputPosition)(nVarIndexOffset + 2)) + "}\r\n");
                    sbVariables.Append("{error '" + msg + "'}\r\n");
                    continue;
                }

                if (iecInfo.IsProperty && iecInfo.IsBitAccess)
                {
                    var msg = string.Format(Strings.InvalidTraceVariablePropAndBit, tTraceRecord.stVariableName);
                    sbVariables.Append("{messageguid '" + MetaObject.ObjectGuid.ToString() + "'}\r\n");
                    sbVariables.Append("{p " + (InputPosition)(nVarIndexOffset + 2) + "}\r\n");
                    sbVariables.Append("{error '" + msg + "'}\r\n");
                    continue;
                }

                string stTypeName = iecInfo.Type.ToString();
                string stUniqueVarName = UniqueIECIdentifier(tTraceRecord.stVariableName, Record.uiBufferEntries, i);
                string stDataVarName = "VALUES_" + stUniqueVarName;
                sbVariables.Append("{p " + (InputPosition)(nVarIndexOffset + 2) + "}\r\n");
                sbVariables.Append(stDataVarName + " : ARRAY[0.." + (Record.uiBufferEntries - 1) + "] OF " + stTypeName + ";\r\n");

                // Uses the same 32767-byte limit as the legacy generator, computed from the larger
                // of the type size and the ItfTime size.
                int buffersize = Math.Max(ti.GetSize(iecInfo.Type.Class, null), ti.GetSize(TypeClass.ItfTime, null));
                long lBufferSize = Record.uiBufferEntries * (long)buffersize;

                if (lBufferSize > Int16.MaxValue)
                {
                    sbVariables.Append("{p " + (nVarIndexOffset + 5) + "}\r\n");
                    var msg = string.Format(Strings.BufferSizeTooBig, tTraceRecord.stVariableName);
                    sbVariables.Append("{error '" + msg + "'}\r\n");
                }

                sbBody.Append("{p " + ((int)(nVarIndexOffset + 2)) + "}\r\n");
                // The variable expression is copied as written into the ring slot, so properties
                // and bit accesses are read by the compiler rather than through an address.
                sbBody.Append("  " + stDataVarName + "[m_state.nSample] := " + tTraceRecord.stVariableName + ";\r\n");
            }

            sbBody.Append("END_IF\r\n");             // m_state.bRecord
            foreach (string s in condGuards)
                sbBody.Append("END_IF\r\n");

            sbBody.Append("END_IF\r\n");            // iState <> 3

            // A VAR_TEMP section is written only when the trigger code or the trigger-date block
            // added temporaries.
            if (sbVariables.Length != 0)
            {
                sbItf.Append("\r\nVAR\r\n");
                sbItf.Append(sbVariables);
                sbItf.Append("END_VAR\r\n");
            }
            if (sbVarTemps.Length != 0)
            {
                sbItf.Append("VAR_TEMP\r\n");
                sbItf.Append(sbVarTemps);
                sbItf.Append("END_VAR\r\n");
            }

        }

        /// <summary>
        /// For "GVL.a[3]" with 1000 buffer entries and index 2, the raw name "GVL.a[3]_1000_2"
        /// becomes "GVL_a_3_1000_2". The index keeps two traces of the same expression apart.
        /// </summary>
        private static string UniqueIECIdentifier(string stVarName, uint uiBufferEntries, int iVariable)
        {
            var stUniqueName = stVarName + "_" + uiBufferEntries + "_" + iVariable;
            return ToIECIdentifier(stUniqueName);
        }

        /// <summary>
        /// Replaces each run of the listed characters with a single underscore. In the example
        /// above, "]_" collapses to one "_". Characters not in the list, including letters, digits
        /// and anything else, are copied unchanged.
        /// </summary>
        private static string ToIECIdentifier(string stVarName)
        {

            const string idChars = ".[]()%^,_";
            StringBuilder sb = new StringBuilder(stVarName.Length);
            bool lastIdChar = false;
            foreach (char ch in stVarName)
            {
                if (idChars.IndexOf(ch) != -1)
                {
                    if (lastIdChar == false)
                    {
                        lastIdChar = true;
                        sb.Append('_');
                    }
                }
                else
                {
                    sb.Append(ch);
                    lastIdChar = false;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Visualization program interface and body. The program holds one instance of the
        /// generated _FB function block and calls it each cycle. The bLoad, bSave and bReset inputs
        /// each call one method of that instance and are reset to FALSE, so setting an input to
        /// TRUE acts once.
        /// </summary>
        private void CreateXmlForExtendedTracePOU(StringBuilder sbItf, StringBuilder sbBody, string stFbInstName)
        {
            string pragmaDSI = string.Empty;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
                // The braces are doubled because this text is joined into the format string given
                // to AppendFormat below, which turns them back into single braces.
                pragmaDSI = "{{attribute 'DataSourceIgnore'}}";
            }
            sbItf.AppendFormat(" VAR_INPUT\n" +
                               "\tbLoad: BOOL;\n" +
                               "\tbSave: BOOL;\n" +
                               "\tbReset: BOOL;\n" +
                               "END_VAR\n" +
                               "VAR\n" +
                               pragmaDSI + "\tTraceManager : {0};\n" +
                               "END_VAR\n", stFbInstName);

            sbBody.Append("IF bLoad THEN\n" +
                          "\tTraceManager.LoadTraceConfig();\n" +
                          "\tbLoad := FALSE;\n" +
                          "END_IF\n" +
                          "IF bSave THEN\n" +
                          "\tTraceManager.SaveTraceConfig();\n" +
                          "\tbSave := FALSE;\n" +
                          "END_IF\n" +
                          "IF bReset THEN\n" +
                          "\tTraceManager.Reset();\n" +
                          "\tbReset := FALSE;\n" +
                          "END_IF\n" +
                          "TraceManager();\n");
        }

        /// <summary>
        /// Legacy visualization function block for compilers before 3.4.1.0. It extends
        /// Default_Trace_Manager, the generated Initialize method fills one m_arrTraceVars entry
        /// per variable, and the body evaluates the trigger for each set entry before calling
        /// SUPER^(). FB_Init and FB_Reinit both just call Initialize.
        /// </summary>
        private void CreateXmlForExtendedTraceFB(XmlWriter xmlwriter, PreparePouCreation ppc, string stAppName)
        {
            uint MaxBufferLength = 0;
            string stFBName = ppc.name + "_FB";
            Guid guidFB = GetVisuGuid(stFBName);

            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("name", stFBName);
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(guidFB));
            xmlwriter.WriteStartElement("interface");


            StringBuilder sbItf = new StringBuilder();
            StringBuilder sbBody = new StringBuilder();
            StringBuilder sbEx = new StringBuilder();
            StringBuilder sbInitBody = new StringBuilder();

            string pragmaDO = "{attribute 'OriginalDataSourceType' := 'duplicate_tracefb'}\r\n";
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
                pragmaDO = string.Empty;
            }

            // Strips the last "_" suffix, so "Trace1_Trace_Visu" gives "Trace1_Trace", which
            // becomes m_stFileName in Initialize.
            string namespc = ppc.name.Remove(ppc.name.LastIndexOf('_'));

            sbItf.AppendFormat("{1}FUNCTION_BLOCK {0}  EXTENDS Default_Trace_Manager\r\n" +
                "VAR\r\n" +
                "\n" +
                "m_dwOffsetVars: DWORD;\n" +
                "m_dwOffsetTimeStamps: DWORD;\n",
                ppc.name + "_FB", pragmaDO);

            sbInitBody.AppendFormat("m_stFileName := '{1}';\n" +
                                "m_stApplicationName := '{0}';\n" +
                                "m_pArrTraceVars := ADR(m_arrTraceVars);\n" +
                                "m_pArrTraceBuffer := ADR(m_arrTraceBuffer);\n" +
                                "m_pArrTraceBufferTimeStamps := ADR(m_arrTraceBufferTimeStamps);\n" +
                                "m_dwOffsetVars := 0;\n" +
                                "m_dwOffsetTimeStamps := 0;\n",
                                stAppName,
                                namespc);

            sbBody.Append("<![CDATA[ IF m_pbTrigger <> 0 THEN\n" +
            "\tm_bTrigger := m_pbTrigger^;\n" +
            "FOR m_iCount := 0 TO m_nTraceVars - 1 DO\n");


            ITraceRecord3 Record = (ITraceRecord3)(object)_trRecord;

            int iVariables = 0;
            for (int i = 0; i < Record.VariableList.Count; i++)
            {
                ITraceVariable tTraceRecord = Record.VariableList[i];

                // Every variable uses the record's uiBufferEntries, so MaxBufferLength equals that
                // count once any variable exists and stays 0 when there are none.
                if (Record.uiBufferEntries > MaxBufferLength)
                {
                    MaxBufferLength = Record.uiBufferEntries;
                }
                sbBody.Append("IF m_pArrTraceVars^[m_iCount].bSet THEN\n;");
                string ptrName = "m_pArrTraceVars^[m_iCount].b";

                // The trigger and old-trigger state are fields of the current m_pArrTraceVars
                // entry, named bTrigger and bOldTrigger. The fixed trigger name "m_bTrigger" is
                // compared instead of the user expression, so the body holds no user expression at
                // this point.
                AddTriggerCode(sbEx, sbBody, ptrName, "", "Trigger", "OldTrigger", "m_bTrigger", Record);

                sbBody.Append("\rEND_IF\r");

                // AND the condition from the record
                if (Record.stCondition != string.Empty)
                {
                    sbBody.Append("{p " + ((int)InputPosition.RecordCondition).ToString() + "}");
                    sbBody.Append("IF (" + Record.stCondition + ") THEN");
                }

                string stVarName = tTraceRecord.stVariableName;

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
                {
                    sbItf.AppendFormat("m_pArrTraceVar_{0} : POINTER TO ARRAY[0..{1}] OF DWORD;\n", i, Record.uiBufferEntries - 1);
                    sbInitBody.AppendFormat("m_pArrTraceVar_{0} := m_pArrTraceBuffer + m_dwOffsetVars;\n", i);
                }

                // Each entry's data offset is the running sum of buffer size times element size,
                // rounded up to a multiple of 4. For example, 101 entries of a 2-byte variable add
                // 202 bytes, and 202 MOD 4 is 2, so the next offset becomes 204.
                sbInitBody.AppendFormat(
                                "m_pArrTraceVars^[{0}].varInfo.stVariableName := '{1}';\n" +
                                "m_pArrTraceVars^[{0}].varInfo.dwType := __TYPEOF({1});\n" +
                                "m_pArrTraceVars^[{0}].varInfo.dwSize := SIZEOF({1});\n" +
                                "m_pArrTraceVars^[{0}].varInfo.pVariable := ADR({1});\n" +
                                "m_pArrTraceVars^[{0}].dwTraceDataOffset := m_dwOffsetVars;\n" +
                                "m_pArrTraceVars^[{0}].uiBufferSize := {2};\n" +
                                "m_pArrTraceVars^[{0}].dwValuesAfterTrigger := {3};\n" +
                                "m_pArrTraceVars^[{0}].nCyclesToLeave := {4};\n" +
                                "m_pArrTraceVars^[{0}].bSet := TRUE;\n" +
                                "m_dwOffsetVars := m_dwOffsetVars + (m_pArrTraceVars^[{0}].uiBufferSize * m_pArrTraceVars^[{0}].varInfo.dwSize);\n" +
                                "IF (m_dwOffsetVars MOD 4) <> 0 THEN\n" +
                                "\tm_dwOffsetVars := m_dwOffsetVars + (4 - (m_dwOffsetVars MOD 4));\n" +
                                "END_IF\n",
                                new object[]{i, stVarName, Record.uiBufferEntries,
                                Record.uiPostTriggerSamples, Record.uiEveryNCycles});
                // End AND the condition from the record
                if (Record.stCondition != string.Empty)
                {
                    sbBody.Append("END_IF");
                }
                // The trigger address is assigned once per variable, always to the same record
                // trigger, so the final Initialize code sets it as often as there are variables.
                if (!string.IsNullOrEmpty(Record.stTriggerVariable))
                {
                    sbInitBody.AppendFormat("m_pbTrigger := ADR({0});\n", Record.stTriggerVariable);
                }

                iVariables++;
            }

            // The declared buffer size is four DWORD-sized slots per entry per variable, for
            // example 3 variables with 1000 entries give 12000.
            sbInitBody.AppendFormat("m_nTraceVars := {0};\n" +
                                "m_dwTraceBufferSize := {1};\n" +
                                "m_bRemote := FALSE;\n",
                                iVariables, iVariables * 4 * MaxBufferLength);

            sbBody.Append("\nEND_FOR\nEND_IF\nSUPER^();\n ]]>");

            pragmaDO = "{attribute 'DataSource' := 'read'}\r\n";
            string pragmaSD = "{attribute 'OriginalDataSourceType' := 'original'}\r\n";
            sbItf.AppendFormat("{1}{2}m_arrTraceVars : ARRAY[0 .. {0}] OF DUT_TraceItem;\n", iVariables - 1, pragmaDO, pragmaSD);
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
            {
                sbItf.AppendFormat("{1}m_arrTraceBuffer : ARRAY[0 .. {0}] OF DWORD;\n",
                             iVariables * 4 * (MaxBufferLength - 1), pragmaDO);
                sbItf.AppendFormat("{1}m_arrTraceBufferTimeStamps : ARRAY[0 .. {0}] OF DWORD;\n", MaxBufferLength - 1,
                    pragmaDO);
            }
            else
            {
                sbItf.AppendFormat("{1}m_arrTraceBuffer : ARRAY[0 .. {0}] OF DWORD;\n",
                            iVariables * 4 * MaxBufferLength, pragmaDO);
                sbItf.AppendFormat("{1}m_arrTraceBufferTimeStamps : ARRAY[0 .. {0}] OF DWORD;\n", 4 * MaxBufferLength,
                    pragmaDO);
            }
            sbItf.Append("END_VAR\n");

            xmlwriter.WriteRaw(sbItf.ToString());
            xmlwriter.WriteEndElement(); // Interface
            xmlwriter.WriteStartElement("body");
            xmlwriter.WriteRaw(sbBody.ToString());
            xmlwriter.WriteEndElement(); // Body
            xmlwriter.WriteEndElement(); // POU


            // Method names are the function block name joined directly to the method name, for
            // example "Trace1_Trace_Visu_FBFB_Init". UpdateGuids pre-creates guids under exactly
            // these names.
            string stNameInit = stFBName + "FB_Init";
            string stNameReInit = stFBName + "FB_Reinit";
            string stNameExit = stFBName + "FB_Exit";
            string stNameInitialize = stFBName + "Initialize";

            Guid guidInit = GetVisuGuid(stNameInit);
            Guid guidReinit = GetVisuGuid(stNameReInit);
            Guid guidExit = GetVisuGuid(stNameExit);
            Guid guidInitialize = GetVisuGuid(stNameInitialize);

            CreateMethod(xmlwriter, guidInit, guidFB, "FB_Init", InitInterface, "Initialize();\r\n");
            CreateMethod(xmlwriter, guidReinit, guidFB, "FB_Reinit", ReInitInterface, "Initialize();\r\n");
            CreateMethod(xmlwriter, guidInitialize, guidFB, "Initialize", InitializeInterface, sbInitBody.ToString());
            CreateExitMethod(xmlwriter, guidFB, guidExit, ppc, stAppName, true);
        }

        private void CreateXmlForExtendedTraceFB_v3410(XmlWriter xmlwriter, PreparePouCreation ppc, string stAppName)
        {
            var Record = (ITraceRecord3)_trRecord;

            string stFBName = ppc.name + "_FB";
            var guidFB = GetVisuGuid(stFBName);

            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("name", stFBName);
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(guidFB));
            xmlwriter.WriteStartElement("interface");

            StringBuilder sbItf = new StringBuilder();
            StringBuilder sbVariables = new StringBuilder();
            StringBuilder sbTemp = new StringBuilder();
            StringBuilder sbBody = new StringBuilder();
            StringBuilder sbInitBody = new StringBuilder();

            string pragmaDO = "{attribute 'OriginalDataSourceType' := 'duplicate_tracefb'}\r\n";
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
                pragmaDO = string.Empty;
            }

            string namespc = ppc.name.Remove(ppc.name.LastIndexOf('_'));
            sbItf.AppendFormat("{1}FUNCTION_BLOCK {0}  EXTENDS Default_Trace_Manager\r\n", ppc.name + "_FB", pragmaDO);

            uint postTriggerSamples = Record.uiPostTriggerSamples;
            sbInitBody.AppendFormat("m_stFileName                := '{1}';\r\n" +
                                "m_stApplicationName         := '{0}';\r\n" +
                                "m_pArrTraceVars             := ADR(m_arrTraceVars);\r\n" +
                                "m_pArrTraceBuffer           := ADR(m_arrTraceBuffer);\r\n" +
                                "m_pArrTraceBufferTimeStamps := ADR(m_arrTraceBufferTimeStamps);\r\n" +
                                "m_nBufferSize               := {2};\r\n" +
                                "m_nSamplesAfterTrigger      := {3};\r\n" +
                                "m_nCycleGap                 := {4};\r\n" +
                                "dwOffsetVars                := 0;\r\n",
                                stAppName,
                                namespc,
                                Record.uiBufferEntries,
                                postTriggerSamples,
                                Record.uiEveryNCycles);

            sbBody.Append(MessageGuidPragma + "\r\n");
            sbBody.Append("<![CDATA[");


            string IEC_Trigger = Record.stTriggerVariable.Trim();

            // The trigger is used only when an expression is given, an edge is chosen and the
            // Enabled flag is set; otherwise no trigger code is generated.
            bool bUseTrigger = (IEC_Trigger != string.Empty
                && Record.teTriggerEdge != TriggerEdge.None 
                && (Record.tfTriggerFlags & TriggerFlags.Enabled) != 0);

            // Trigger parameters are runtime template! protect from interfering user input

            if (bUseTrigger && IEC_Trigger.StartsWith("param::"))
            {
                sbBody.Append("{p " + ((int)(InputPosition.Trigger)) + "}\r\n");
                sbBody.AppendFormat("{{error '{0}'}}\r\n", Strings.VisuTraceDoesNotSupportParameters);
            }
            else if (bUseTrigger)
            {
                sbVariables.Append("  TRIGGER_VAL_OLD  : __LAZY;\r\n");

                sbBody.Append("{p " + ((int)InputPosition.Trigger) + "}\r\n");
                // lazy evaluation
                // need an assignment, so type gets added as dependency 
                sbBody.Append("IF FALSE THEN\r\n");
                sbBody.AppendFormat("  TRIGGER_VAL_OLD := {0};\r\n", IEC_Trigger);
                sbBody.Append("END_IF\r\n");

                // BOOL trigger pragma
                sbBody.Append(PragmaIsExprBoolOrBit(IEC_Trigger));

                sbBody.Append(CreateTriggerCode(IEC_Trigger, Record.stTriggerLevel, Record.teTriggerEdge, true, false));

                // no trigger level, so level has to be non-bool, too.
                sbBody.Append("{ELSE}\r\n");

                if (Record.stTriggerLevel.Trim() != string.Empty)
                {
                    sbBody.Append(CreateTriggerCode(IEC_Trigger, Record.stTriggerLevel, Record.teTriggerEdge, false,false));
                }
                else
                {
                    string pragmaShow = "";
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
                    {
                        pragmaShow = "{{error '{0}' show_compile}}\r\n";
                    }
                    else
                    {
                        pragmaShow = "{{error '{0}'}}\r\n";
                    }
                    sbBody.AppendFormat(pragmaShow, Strings.TriggerLevelRequired);
                }

                sbBody.Append("{END_IF}\r\n");

                // show "is pointer deref" errors afterwards, so codegen for the pointer access is not disturbed
                string derefTargetType;
                if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0)
                    && APEnvironment.TypeHelper.IsPointerDeref(IEC_Trigger, out derefTargetType))
                    || ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0)
                         || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 50)
                             && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
                         && APEnvironment.TypeHelper.ContainsPointerDeref(IEC_Trigger)
                        )
                    )
                {
                    sbBody.AppendFormat("{{error '{0}'}}\r\n", Strings.TriggerIsPointerDeRef);
                }
            }

            // visu record condition

            // the record condition doesnt affect hiding params in the body(!), so no need for additional pragmas

            sbBody.Append("{p " + ((int)InputPosition.RecordCondition) + "}\r\n");

            if (Record.stCondition.Trim() != string.Empty &&
                APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0)
                && APEnvironment.TypeHelper.ContainsPointerDeref(Record.stCondition))
            {
                sbBody.AppendFormat("{{error '{0}'}}\r\n", Strings.RecordConditionContainsPointerDeRef);
            }

            List<string> condGuards = TOU.GetRecordGuards(
                Record.stCondition, Record.VariableList,  APEnvironment.CompilerVersionMgr.CompilerVersionToUse()
            );

            // On newer compilers m_bRecordCondition starts TRUE and the first guard that fails
            // sets it FALSE through an IF/ELSIF chain. Two guards a and b give "IF NOT a THEN ...
            // ELSIF NOT b THEN ... END_IF". Older compilers assign the conjunction of all guards
            // in one expression.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0) || 
                (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 50)
                 && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
            {
                sbBody.Append("m_bRecordCondition := TRUE;\r\n");
                for (int i = 0; i != condGuards.Count; ++i)
                {
                    sbBody.AppendFormat("{0} NOT {1} THEN m_bRecordCondition := FALSE;\r\n",
                                        i == 0 ? "IF" : "ELSIF", condGuards[i]);
                }
                if (condGuards.Count != 0)
                    sbBody.Append("END_IF\r\n");
            }
            else
            {
                string condStr = TOU.Conjunction(condGuards);
                sbBody.AppendFormat("m_bRecordCondition := {0};\r\n", condStr);
            }

            // assign variables

            string attrNoSwap = string.Empty;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
            {
                attrNoSwap = "{attribute 'DataSourceNoSwapComplexValue'}\r\n";
            }

            int variables = 0;
            for (int i = 0; i < Record.VariableList.Count; i++)
            {
                sbInitBody.Append("\r\n");
                int nVarIndex = (i + 1) * 100;

                ITraceVariable tTraceRecord = Record.VariableList[i];
                if (tTraceRecord.stVariableName.Trim() == "")
                {
                    sbBody.Append("{p " + ((int)(nVarIndex + 2)) + "}\r\n");
                    sbBody.AppendFormat("{{error '{0}'}}\r\n",
                        string.Format(Strings.InvalidTraceVariable, tTraceRecord.stVariableName));
                    continue;
                }

                if (tTraceRecord.stVariableName.Trim().StartsWith("param::"))
                {
                    sbBody.Append("{p " + ((int)(nVarIndex + 2)) + "}\r\n");
                    sbBody.AppendFormat("{{error '{0}'}}\r\n", Strings.VisuTraceDoesNotSupportParameters);
                    continue;
                }

                // Each traced variable gets a typed pointer into the shared trace buffer at its
                // current offset.
                sbVariables.AppendFormat(
                    "m_pArrTraceVar_{0} : POINTER TO ARRAY[0..{1}] OF DWORD;\r\n", i, Record.uiBufferEntries - 1);
                sbInitBody.AppendFormat(
                    "m_pArrTraceVar_{0} := m_pArrTraceBuffer + dwOffsetVars;\r\n", i);

                string stUniqueVarName = UniqueIECIdentifier(tTraceRecord.stVariableName,
                    Record.uiBufferEntries, i);
                // The proxy has the name PROXY_ plus the unique identifier and is declared __LAZY.
                // Its type comes from the expression assigned to it in the body, and the table
                // entry records the proxy's address and size.
                string stPointerName = string.Format("{0}", "PROXY_" + stUniqueVarName);


                sbVariables.Append("{p " + ((int)(nVarIndex + 2)) + "}\r\n");
                sbVariables.AppendFormat("{0} : __LAZY;\r\n", stPointerName);

                // Assignment is in a separate statement, so we dont get an array index warning in the declaration.
                // so no reportable assignment errors will be reported for array accesses whose indices are _variables (!).
                sbBody.Append("{p " + ((int)(nVarIndex + 2)) + "}\r\n");

                // IEC test by hand 
                // (-> ignore internal pragma doc, since it is a specific case 
                // spanning multiple statements)

                bool doubleIf = false; // double IF needed
                IEnumerable<string> doubleIfDerefTargets = null;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0) ||
                    (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 50)
                     && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
                {
                    if (APEnvironment.TypeHelper.ContainsPointerDeref(tTraceRecord.stVariableName))
                    {
                        // double if

                        doubleIfDerefTargets = TOU.GetPointerDerefs(tTraceRecord.stVariableName);

                        foreach (string s in doubleIfDerefTargets)
                            sbBody.AppendFormat("IF ({0} <> 0) THEN\n", s);
                    }
                }
                if (doubleIfDerefTargets == null &&
                    APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) &&
                    APEnvironment.TypeHelper.IsPointerDeref(tTraceRecord.stVariableName, out var derefTargetType)
                )
                {
                    sbBody.AppendFormat("IF ({0} <> 0) THEN\n", derefTargetType);
                    doubleIf = true;
                }

                sbBody.AppendFormat("{0} := {1};\r\n",
                    stPointerName, tTraceRecord.stVariableName);
                if (doubleIfDerefTargets != null)
                {
                    // double if
                    foreach (string s in doubleIfDerefTargets)
                        sbBody.Append("END_IF\n");
                }
                else if (doubleIf)
                {
                    sbBody.Append("END_IF\n");
                }
                sbInitBody.Append("{p " + ((int)(nVarIndex + 2)) + "}\r\n");
                sbInitBody.AppendFormat("m_arrTraceVars[{0}].varInfo.stVariableName := '{1}';\r\n",
                    i, tTraceRecord.stVariableName);
                // The recorded type is BOOL's when the expression is BOOL or BIT, and the proxy's
                // type in every other case, chosen at compile time.
                sbInitBody.Append(PragmaIsExprBoolOrBit(tTraceRecord.stVariableName));
                sbInitBody.AppendFormat("m_arrTraceVars[{0}].varInfo.dwType         := __TYPEOF(TRUE);\r\n", i);
                sbInitBody.Append("{ELSE}\r\n");
                sbInitBody.AppendFormat("m_arrTraceVars[{0}].varInfo.dwType         := __TYPEOF({1});\r\n", i, stPointerName);
                sbInitBody.Append("{END_IF}\r\n");

                // Offsets advance by entries times proxy size and are rounded up to a multiple of
                // 4, as in the legacy version, but they use the local dwOffsetVars from
                // InitializeInterface_v3410.
                sbInitBody.AppendFormat(
                    "m_arrTraceVars[{0}].varInfo.dwSize         := SIZEOF({1});\r\n" +
                    "m_arrTraceVars[{0}].varInfo.pVariable      := ADR({1});\r\n" +
                    "m_arrTraceVars[{0}].dwTraceDataOffset      := dwOffsetVars;\r\n" +
                    "m_arrTraceVars[{0}].uiBufferSize           := {2};\r\n" +
                    "m_arrTraceVars[{0}].bSet                   := TRUE;\r\n" +
                    "dwOffsetVars := dwOffsetVars + ({2} * SIZEOF({1}));\r\n" +
                    "IF (dwOffsetVars MOD 4) <> 0 THEN\r\n" +
                    "    dwOffsetVars := dwOffsetVars + (4 - (dwOffsetVars MOD 4));\r\n" +
                    "END_IF\r\n",
                    i, stPointerName, Record.uiBufferEntries);

                variables++;
            }

            // For 3 variables with 500 entries this gives 3000, and m_arrTraceBuffer below is
            // declared as ARRAY[0 .. 2999] OF DWORD.
            long lBufferSize = 2 * variables * Record.uiBufferEntries;    // 2 (128 bit structure divided by 64 bit) * variables * buffersize

            sbInitBody.AppendFormat("\r\n" +
                                 "m_nTraceVars        := {0};\r\n" +
                                 "m_dwTraceBufferSize := {1};\r\n" +
                                 "m_bRemote           := FALSE;\r\n",
                                variables,
                                lBufferSize);

            sbBody.Append("\r\nSUPER^();\r\n ]]>");

            pragmaDO = "{attribute 'DataSource' := 'read'}\r\n";
            string pragmaSD = "{attribute 'OriginalDataSourceType' := 'original'}\r\n";

            sbVariables.AppendFormat("{1}{2}m_arrTraceVars : ARRAY[0 .. {0}] OF DUT_TraceItem;\r\n", variables - 1, pragmaDO, pragmaSD);
            sbVariables.AppendFormat("{1}{2}m_arrTraceBuffer : ARRAY[0 .. {0}] OF DWORD;\r\n", lBufferSize - 1, pragmaDO, attrNoSwap);
            sbVariables.AppendFormat("{1}{2}m_arrTraceBufferTimeStamps : ARRAY[0 .. {0}] OF DWORD;\r\n", Record.uiBufferEntries - 1, pragmaDO, attrNoSwap);

            if (sbVariables.Length > 0)
            {
                sbItf.Append("VAR\r\n");
                sbItf.Append(sbVariables);
                sbItf.Append("END_VAR\r\n");
            }

            if (sbTemp.Length > 0)
            {
                sbItf.Append("VAR_TEMP\r\n");
                sbItf.Append(sbTemp);
                sbItf.Append("END_VAR\r\n");
            }

            xmlwriter.WriteRaw(sbItf.ToString());
            xmlwriter.WriteEndElement(); // Interface
            xmlwriter.WriteStartElement("body");
            xmlwriter.WriteRaw(sbBody.ToString());
            xmlwriter.WriteEndElement(); // Body
            xmlwriter.WriteEndElement(); // POU

            string stNameInit = stFBName + "FB_Init";
            string stNameReInit = stFBName + "FB_Reinit";
            string stNameExit = stFBName + "FB_Exit";
            string stNameInitialize = stFBName + "Initialize";

            Guid guidInit = GetVisuGuid(stNameInit);
            Guid guidReinit = GetVisuGuid(stNameReInit);
            Guid guidExit = GetVisuGuid(stNameExit);
            Guid guidInitialize = GetVisuGuid(stNameInitialize);

            CreateMethod(xmlwriter, guidInit, guidFB, "FB_Init", InitInterface, "Initialize();\r\n");
            CreateMethod(xmlwriter, guidReinit, guidFB, "FB_Reinit", ReInitInterface, "Initialize();\r\n");
            CreateMethod(xmlwriter, guidInitialize, guidFB, "Initialize", InitializeInterface_v3410, sbInitBody.ToString());
            CreateExitMethod(xmlwriter, guidFB, guidExit, ppc, stAppName, true);
        }


        private string PragmaIsExprBoolOrBit(string stExpr)
        {
            return string.Format("{{IF (hastype (variable: {0}, BOOL)) OR (hastype (variable: {0}, BIT))}}", stExpr);
        }

        private void CreateMethod(XmlWriter writer, Guid gdMethod, Guid gdPou, string stName, string stInterface, string stBody)
        {
            writer.WriteStartElement("method");
            writer.WriteAttributeString("id", XmlConvert.ToString(gdMethod));
            writer.WriteAttributeString("pou-id", XmlConvert.ToString(gdPou));
            writer.WriteAttributeString("name", stName);

            writer.WriteElementString("interface", MessageGuidPragma + stInterface);
            // Body starts on new line so message guid pragma works with IsExpr pragmas.
            writer.WriteElementString("body", MessageGuidPragma + stBody);

            writer.WriteEndElement();
        }

        const string InitializeInterface =
            "METHOD Initialize: BOOL\r\n" +
            "VAR\r\n" +
            "iCount : INT;\r\n" +
            "END_VAR\r\n";
        const string InitializeInterface_v3410 =
            "METHOD Initialize: BOOL\r\n" +
            "VAR\r\n" +
            "  iCount : INT;\r\n" +
            "  dwOffsetVars : DWORD;\r\n" +
            "END_VAR\r\n";
        const string InitInterface =
            "METHOD FB_Init: BOOL\r\n" +
            "VAR_INPUT\r\n" +
            "\tbInitRetains, bInCopyCode: BOOL;\r\n" +
            "END_VAR\r\n";
        const string InitBody = "Initialize();\r\n";
        const string ReInitInterface = "METHOD FB_Reinit: BOOL\r\n";
        const string ReInitBody = "Initialize();\r\n";


        string MessageGuidPragma
        {
            get
            {
                var guid = Guid.Empty;
                if (MetaObject != null)
                {
                    guid = MetaObject.ObjectGuid;
                }
                return GetMessageGuidPragma(guid);
            }
        }

        private static string GetMessageGuidPragma(Guid gdObject)
        {
            return string.Format("{{messageguid '{0}'}}\r\n", gdObject);
        }

        #region Legacy TraceCode generation code

        /// <summary>
        /// Legacy per-variable function block. On every CYCLETOLEAVE-th call until stopped, it
        /// advances a millisecond timestamp and copies TYPESIZE bytes from VARIABLE into slot
        /// COUNTER of VALUES, with COUNTER wrapping at BUFFERSIZE. On the first TRIGGER it stores
        /// the trigger date and timestamp and then stops after VALUESAFTERTRIGGER more calls.
        /// </summary>
        private void CreateXmlForFb(XmlWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("name", "TRACE_FB");
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(m_guidTraceFB));
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw("<![CDATA[FUNCTION_BLOCK TRACE_FB\n\r" +
                               "VAR_INPUT\n\r" +
                               "VARIABLE:POINTER TO BYTE;\n\r" +
                               "VALUES:POINTER TO BYTE;\n\r" +
                               "TYPESIZE:DWORD;\n\r" +
                               "BUFFERSIZE:DWORD;\n\r" +
                               "VALUESAFTERTRIGGER:DWORD;\n\r" +
                               "TIMESTAMPS:POINTER TO UDINT;\n\r" +
                               "TRIGGER:BOOL;\n\r" +
                               "CYCLETOLEAVE:INT;\n\r" +
                               "END_VAR\n\r" +
                               "VAR_OUTPUT\n\r" +
                               "COUNTER:INT:=0;\n\r" +
                               "TRIGGERDATE: DATE_AND_TIME;\n\r" +
                               "TRIGGERTIMESTAMP: UDINT;\n\r" +
                               "END_VAR\n\r" +
                               "VAR\n\r" +
                               "CYLCLESINCESTART:UDINT:=0;\n\r" +
                               "STARTED: BOOL := FALSE;\n\r" +
                               "STOPPED: BOOL := FALSE;\n\r" +
                               "INITED: BOOL := FALSE;\n\r" +
                               "CYCLE:UDINT;\n\r" +
                               "BEFORE:UDINT:=0;\n\r" +
                               "NOW:UDINT := 0;\n\r" +
                               "NewTime:POINTER TO UDINT;\n\r" +
                               "BeforeTime:POINTER TO UDINT;\n\r" +
                               "ValuePointer:POINTER TO BYTE;\n\r" +
                               "CYCLECOUNTER:INT:=0;\n\r" +
                               "LocalCounter: DWORD := 0;\n\r" +
                               "RESULT: UDINT := 0;\n\r" +
                               "END_VAR\n\r" +
                               "]]>");
            xmlwriter.WriteEndElement();
            xmlwriter.WriteStartElement("body");
            xmlwriter.WriteRaw("<![CDATA[IF (CYCLECOUNTER MOD CYCLETOLEAVE) = 0 THEN " +
                               "IF NOT STOPPED THEN " +
                               " IF NOT INITED THEN " +
                               "  BEFORE:= SysTimeGetMs();" +
                               "  BeforeTime:= TIMESTAMPS + ((BUFFERSIZE - 1) *  INT_TO_WORD(SIZEOF(CYCLE)));" +
                               "  BeforeTime := 0;" +
                               "  INITED := TRUE;" +
                               " END_IF " +
                               " NOW := SysTimeGetMs();" +
                               " IF BEFORE > NOW THEN " +
                               "\tCYCLE := NOW;" +
                               "\tBEFORE := NOW;" +
                               " ELSE " +
                               "\tCYCLE := NOW - BEFORE;" +
                               "\tBEFORE := NOW;" +
                               " END_IF " +
                               " NewTime:= TIMESTAMPS + INT_TO_DWORD(COUNTER) * INT_TO_WORD(SIZEOF(CYCLE));" +
                               " IF COUNTER = 0 THEN " +
                               "  BeforeTime:= TIMESTAMPS + ((BufferSize - 1) * INT_TO_WORD(SIZEOF(CYCLE)));" +
                               " ELSE " +
                               "  BeforeTime:= TIMESTAMPS + (INT_TO_DWORD(COUNTER - 1) *  INT_TO_WORD(SIZEOF(CYCLE)));" +
                               " END_IF " +
                               " NewTime^:=  BeforeTime^ + CYCLE;" +
                               " FOR LocalCounter := 0 TO TypeSize - 1 DO " +
                               "  ValuePointer:=VALUES+ (INT_TO_DWORD(COUNTER) * TypeSize + LocalCounter);" +
                               "  ValuePointer^:=Variable^;" +
                               "  Variable:= Variable + 1;" +
                               " END_FOR " +
                               " COUNTER := (COUNTER +1) MOD DWORD_TO_INT(BUFFERSIZE);" +
                               "END_IF " +
                               "END_IF " +
                               "IF TRIGGER AND NOT(STARTED) AND NOT(STOPPED) THEN " +
                               " STARTED := TRUE;" +
                               " TRIGGERDATE := DWORD_TO_DT(SysTimeRtcGet(RESULT));" +
                               " TRIGGERTIMESTAMP:= NewTime^;" +
                               " CYLCLESINCESTART:=0;" +
                               "END_IF " +
                               "IF STARTED AND NOT(STOPPED) THEN " +
                               " IF CYLCLESINCESTART = VALUESAFTERTRIGGER THEN " +
                               "  STOPPED:=TRUE;" +
                               " END_IF " +
                               " CYLCLESINCESTART:=CYLCLESINCESTART+1;" +
                               "END_IF " +
                               "CYCLECOUNTER:=CYCLECOUNTER + 1 MOD CYCLETOLEAVE;]]>");
            xmlwriter.WriteEndElement();
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// TraceState runs one state machine shared by all variables. In state -1 it starts the
        /// clock; state 0 resets the counters; state 1 waits for bTrigger; state 2 counts the
        /// post-trigger samples; state 3 stops recording. Sampling happens only on calls where
        /// nCycles is 0, so with nCycleGap 2 every second call is a sample.
        /// </summary>
        private void CreateXmlForFb_v3410(XmlWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("name", "TraceState");
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(m_guidTraceFB));
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw("<![CDATA[FUNCTION_BLOCK TraceState\r\n" +
                               "VAR_INPUT\r\n" +
                               "   nBufferSize          : Int;\r\n" +
                               "   nSamplesAfterTrigger : INT;\r\n" +
                               "   bTrigger             : BOOL;\r\n" +
                               "   nCycleGap            : INT;\r\n" +
                               "END_VAR\r\n" +
                               "VAR_OUTPUT\r\n" +
                               "   iState        : INT := -1;\r\n" +
                               "   nSample       : INT;\r\n" +
                               "   bRecord       : BOOL;\r\n" +
                               "   bTriggerEvent : BOOL;\r\n" +
                               "   udiTimeStamp  : UDINT;\r\n" +
                               "END_VAR\r\n" +
                               "VAR\r\n" +
                               "   nSampleCounter    : INT;\r\n" +
                               "   nCycles           : INT;\r\n" +
                               "   nSamplesRemaining : INT;\r\n" +
                               "   udiLastTime       : UDINT;\r\n" +
                               "END_VAR\r\n" +
                               "VAR_TEMP\r\n" +
                               "   udiNOW   : UDINT;\r\n" +
                               "   udiDelta : UDINT;\r\n" +
                               "END_VAR\r\n" +
                               "]]>");
            xmlwriter.WriteEndElement();
            xmlwriter.WriteStartElement("body");
            // With nSamplesAfterTrigger 3, the trigger sample moves to state 2 and counts down to
            // 2 in the same call. The next samples take it to 1 and 0, and the one after records
            // and then sets state 3. The trigger sample is therefore followed by three recorded
            // samples.
            xmlwriter.WriteRaw("<![CDATA[bRecord       := FALSE;\r\n" +
                               "bTriggerEvent := FALSE;\r\n" +
                               "\r\n" +
                               "IF (iState = -1) THEN\r\n" +
                               "  udiTimeStamp := 0;\r\n" +
                               "  udiLastTime := SysTimeGetMs();\r\n" +
                               "  iState := 0;\r\n" +
                               "END_IF\r\n" +
                               "\r\n" +
                               "IF (iState = 0) THEN\r\n" +
                               "  nCycles        := 0;\r\n" +
                               "  nSampleCounter := 0;\r\n" +
                               "  iState         := 1;\r\n" +
                               "END_IF\r\n" +
                               "\r\n" +
                               "IF (nCycles = 0) THEN\r\n" +
                               "  IF (iState <> 3) THEN\r\n" +
                               "    udiNow := SysTimeGetMs();\r\n" +
                               "    if (udiNow < udiLastTime) THEN\r\n" +
                               "        udiDelta := 0;\r\n" +
                               "    ELSE\r\n" +
                               "        udiDelta := udiNow - udiLastTime;\r\n" +
                               "    END_IF\r\n" +
                               "    udiLastTime  := udiNow;\r\n" +
                               "    udiTimeStamp := udiTimeStamp + udiDelta;\r\n" +
                               "\r\n" +
                               "    bRecord := TRUE;\r\n" +
                               "    nSample := nSampleCounter;\r\n" +
                               "    nSampleCounter := (nSampleCounter + 1) MOD nBufferSize;\r\n" +
                               "  END_IF\r\n" +
                               "\r\n" +
                               "  IF (IState = 1 AND bTrigger) THEN\r\n" +
                               "    nSamplesRemaining := nSamplesAfterTrigger;\r\n" +
                               "    bTriggerEvent := TRUE;\r\n" +
                               "    iState := 2;\r\n" +
                               "  END_IF\r\n" +
                               "\r\n" +
                               "  IF (iState = 2) THEN\r\n" +
                               "    IF (nSamplesRemaining = 0) THEN\r\n" +
                               "      iState := 3;\r\n" +
                               "    ELSE\r\n" +
                               "      nSamplesRemaining := nSamplesRemaining - 1;\r\n" +
                               "    END_IF\r\n" +
                               "  END_IF\r\n" +
                               "END_IF\r\n" +
                               "\r\n" +
                               "nCycles := (nCycles + 1) MOD nCycleGap;\r\n" +
                               "]]>");
            xmlwriter.WriteEndElement();
            xmlwriter.WriteEndElement();
        }

        #endregion
        #endregion

        #region IGenericObject

        /// <summary>
        /// Attaching the object pushes its project handle and guid into the active record, so
        /// records set before attachment still get their owner information.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set
            {
                _metaObject = value;
                if (_metaObject != null && _trRecord is TraceRecord)
                {
                    ((TraceRecord)_trRecord).SetOwnerInformation(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
                }
            }
        }

        // For compatibility reasons this namespace cannot be changed!

        IMetaObject _metaObject;
        public Guid Namespace
        {
            get { return GUID_NAMESPACE; }
        }

        /// <summary>
        /// A name must scan as one identifier. Unless Unicode identifiers are enabled, it must also
        /// be plain ASCII.
        /// </summary>
        public virtual bool CheckName(string stName)
        {
            if (!IsIdentifier(stName))
            {
                return false;
            }
            if (APEnvironment.CompileOptions.UnicodeIdentifiers)
            {
                return true; // No more checks here, when Unicode identifiers are allowed
            }
            return IsASCII(stName);
        }

        private static bool IsASCII(string st)
        {
            // UTF-8 uses one byte only for characters below 128, so the counts match only for
            // ASCII text. "Trace1" gives 6 bytes for 6 characters, while "Spür" gives 5 bytes for
            // 4.
            return System.Text.Encoding.UTF8.GetByteCount(st) == st.Length;
        }

        private static bool IsIdentifier(string stName)
        {
            // Only the start of the text is matched as a name token, and a positive match length
            // is taken as a valid identifier.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, true /* bTaeAccess*/,
                true
            /* bJustAName */,
                true
            /* bValidName */,
                true
            /* consider Matching PRAGMAS not to be an error */);
            Debug.Assert(scanner != null);

            IToken token;
            return scanner.Match(TokenType.Name, true, out token) > 0;
        }

        public bool CanRename
        {
            get { return true; }
        }

        /// <summary>
        /// Either factory may accept the parent, so the object can sit under the parents that
        /// either factory allows.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return TraceObjectFactory.AcceptsParent(parentObject) || DeviceTraceObjectFactory.AcceptsParent(parentObject);
        }

        /// <summary>
        /// Only the visualization guids are refreshed, so names built from the new object name get
        /// entries while the standard guids are kept. The record is also renamed to match the
        /// object.
        /// </summary>
        public void HandleRenamed()
        {
            if (_metaObject != null)
            {
                UpdateGuids(_metaObject.Name, true);

                Record.stRecordName = _metaObject.Name;
            }
        }

        internal static bool DecodePosition(long nPosition, out int nVar, out InputPosition ip, out short nTraceOffset)
        {
            long nBase;
            short nOffset;
            PositionHelper.SplitPosition(nPosition, out nBase, out nOffset);
            if (nBase < 0L)
            {
                nVar = -1;
                ip = InputPosition.Declare;
                nTraceOffset = 0;
                return false;
            }
            int nEncoded = (int)(nBase & 4294967295L);
            bool is4BitOffset = (nBase & 140737488355328L) != 0L;
            nTraceOffset = is4BitOffset ? nOffset : (short)(nBase >> 32 & 65535L);
            // A record-level entry encoded with index -1 stores just the position value below 100,
            // so integer division gives 0 and the index decodes back to -1.
            nVar = nEncoded / 100 - 1;
            int nIndex = nEncoded % 100;
            // A remainder that is not a defined InputPosition makes the call return false, and
            // callers then return an empty text or make no change.
            if (Enum.IsDefined(typeof(InputPosition), nIndex))
            {
                ip = (InputPosition)nIndex;
                return true;
            }
            ip = InputPosition.Declare;
            return false;
        }

        /// <summary>
        /// Encodes the index and position, sets the flag mask, and lets PositionHelper attach the
        /// offset. DecodePosition reverses this for any index from -1 upward.
        /// </summary>
        internal static long EncodePosition(int nVar, InputPosition ip, short offset)
        {
            var h = (long)ip + (nVar + 1) * 100;
            long encodedPosition = h | 140737488355328L;
            return PositionHelper.CombinePosition(encodedPosition, offset);
        }
        /// <summary>
        /// Turns an encoded position into a readable location. The trigger, level and condition
        /// texts include the character offset, and a trace variable position also names the
        /// variable when its index is within the list.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            int nVar;
            InputPosition ip;
            short nTraceOffset;
            if (!DecodePosition(nPosition, out nVar, out ip, out nTraceOffset))
                return "";
            switch (ip)
            {
                case InputPosition.BufferSize:
                    return Strings.Pos_BufferSize;
                case InputPosition.CycleToLeave:
                    return Strings.Pos_CycleToLeave;
                case InputPosition.Declare:
                    return Strings.Pos_Declare;
                case InputPosition.RecordCondition:
                    return string.Format(Strings.Pos_RecordCondition_1, nTraceOffset);
                case InputPosition.Task:
                    return Strings.Pos_Task;
                case InputPosition.Timestamps:
                    return Strings.Pos_Timestamps;
                case InputPosition.Trigger:
                    return string.Format(Strings.Pos_Trigger_1, nTraceOffset);
                case InputPosition.TriggerLevel:
                    return string.Format(Strings.Pos_Trigger_Level_1, nTraceOffset);
                case InputPosition.Values:
                    return Strings.Pos_Values;
                case InputPosition.Values_After_Trigger:
                    return Strings.Pos_Values_After_T;
                case InputPosition.Trace:
                    var varName = string.Empty;
                    if (0 <= nVar && nVar < Record.VariableList.Count)
                        varName = DisplayName(Record.VariableList[nVar]);
                    return string.Format(Strings.Pos_Trace_Var_2, varName, nTraceOffset);
            }
            return string.Empty;
        }

        // Translate IEC ParamLoc to display path.
        private static string DisplayName(ITraceMgrVariable v)
        {
            // A variable name that parses as a parameter location is shown as a device path plus
            // the visible parameter name; otherwise the raw name is shown.
            ParamLoc pl = ParamLoc.Parse(v.stVariableName);
            if (pl == null)
                return v.stVariableName;
            return DPath.SubPath(pl.DevicePath, 1) + pl.VisibleParamName;
        }

        /// <summary>
        /// Returns the whole text of the record field or variable that the position decodes to, and
        /// an empty string for any other position.
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            int nVar;
            InputPosition ip;
            short nTraceOffset;
            if (!DecodePosition(nPosition, out nVar, out ip, out nTraceOffset))
                return "";
            switch (ip)
            {
                case InputPosition.Trigger:
                    return Record.stTriggerVariable;
                case InputPosition.TriggerLevel:
                    return Record.stTriggerLevel;
                case InputPosition.RecordCondition:
                    return Record.stCondition;
                case InputPosition.Trace:
                    if (0 <= nVar && nVar < Record.VariableList.Count)
                        return Record.VariableList[nVar].stVariableName;
                    break;
            }
            return "";
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        /// <summary>
        /// Returns -1 when the parent is not accepted, 1 when children are given, and 0 otherwise;
        /// AcceptsChildObject refuses every child type.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!AcceptsParentObject(parentObject))
                return -1;
            return childObjects.Length != 0 ? 1 : 0;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }
        #endregion

        #region Ip manager trace


        /// <summary>
        /// The same guid serves as the application id of the standard generated code.
        /// </summary>
        public Guid ApplicationGuid
        {
            get { return _metaObject.ObjectGuid; }
        }

        public ITraceVar CreateVariable()
        {
            return null;
        }
        #endregion

        #region ITraceObject3
        /// <summary>
        /// With bVisuOnly false the three standard guids are replaced with new ones. The
        /// visualization names get guids through GetVisuGuid, which adds entries only for names not
        /// yet stored and keeps existing ones. The names built in the loop do not depend on i, so
        /// all iterations request the same entries.
        /// </summary>
        public void UpdateGuids(string stName, bool bVisuOnly)
        {
            if (!bVisuOnly)
            {
                m_guidTraceFB = Guid.NewGuid();
                m_guidDownloadPOU = Guid.NewGuid();
                m_guidExitMethod = Guid.NewGuid();
            }

            // Update guids for visu fbs
            string stVisuPrefix = stName;

            if (HasVisuRecords)
            {
                for (int i = 0; i < _trRecord.VariableList.Count; i++)
                {
                    // Update POU Guid
                    string RecordName = _trRecord.stRecordName;

                    string stPouName = stVisuPrefix + "_" + RecordName + "_VISU";
                    GetVisuGuid(stPouName);
                    GetVisuGuid(stPouName + "_FB");

                    GetVisuGuid(stPouName + "_FBFB_Init");
                    GetVisuGuid(stPouName + "_FBFB_Exit");
                    GetVisuGuid(stPouName + "_FBFB_Reinit");

                    GetVisuGuid(stPouName + "_FBInitialize");
                }

                // Update guid for download pou
                GetVisuGuid("__SPECIAL__DOWNLOAD__POU_" + stVisuPrefix + "_VISU");
            }
        }
        #endregion

        #region ITraceObject2
        /// <summary>
        /// Walks up the parent chain until it finds a device and returns that device's guid. The
        /// loop stops when a parent's Object is null, in which case Guid.Empty is returned.
        /// </summary>
        public Guid DeviceGuid
        {
            get
            {
                for (IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid); parent.Object != null; parent = APEnvironment.ObjectMgr.GetObjectToRead(parent.ProjectHandle, parent.ParentObjectGuid))
                {
                    IDeviceObject device = parent.Object as IDeviceObject;

                    if (device != null)
                        return parent.ObjectGuid;
                }
                return Guid.Empty;
            }
        }

        public Guid ParentApplicationGuid
        {
            get { return _metaObject.ParentObjectGuid; }
        }

        [Obsolete("Name is not specific. Use ApplicationName instead.", false)]
        public string Name
        {
            get { return ApplicationName; }
        }

        public string SimpleName
        {
            get { return "__" + _metaObject.Name; }
        }

        /// <summary>
        /// An object "Trace1" under an application "App" yields "App.__Trace1". Without a parent,
        /// or under a parent that is not an online application, it yields just "__Trace1".
        /// </summary>
        public string ApplicationName
        {
            get
            {
                string stName = SimpleName;

                if (ParentApplicationGuid != Guid.Empty)
                {
                    IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);

                    if (parent == null || !(parent.Object is IApplicationObject))
                    {
                        return stName;
                    }

                    IOnlineApplicationObject2 app = parent.Object as IOnlineApplicationObject2;
                    if (app == null)
                    {
                        return stName;
                    }

                    return app.ApplicationName + "." + stName;
                }
                else
                {
                    return stName;
                }
            }
        }

        /// <summary>
        /// Walks up the stubs until a device type is found. An exception thrown during the walk
        /// yields null, the same result as having no device.
        /// </summary>
        private IDeviceObject GetContainingDevice()
        {
            try
            {
                for (IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid); parent != null; parent = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, parent.ParentObjectGuid))
                {
                    if (typeof(IDeviceObject).IsAssignableFrom(parent.ObjectType))
                        return APEnvironment.ObjectMgr.GetObjectToRead(parent.ProjectHandle, parent.ObjectGuid).Object as IDeviceObject;
                }
            }
            catch
            {
                return null;
            }
            return null;
        }
        #endregion

        #region ITraceObject
        /// <summary>
        /// Adds one retained, read-write memory area of 4096 for the generated code. When the
        /// settings support it and the target's MaxAreaSize is positive, that size is passed as a
        /// further limit on the area.
        /// </summary>
        public void UpdateMemorySettings(IMemorySettings memorySettings)
        {
            IDeviceObject device = GetContainingDevice();
            ITargetSettings ts = null;
            if (device != null)
                ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
            int maxAreaSize = LocalTargetSettings.MaxAreaSize.GetIntValue(ts);
            IArea area;
            if (memorySettings is IMemorySettings2 && maxAreaSize > 0)
            {
                IMemorySettings2 m2 = (IMemorySettings2)memorySettings;
                area = m2.CreateArea(
                DataSegmentFlags.RetainedData | DataSegmentFlags.ReadWrite,
                KindOfArea.Memory,
                4096, // should be enough
                0,
                10,
                maxAreaSize // maximum size each remote request, because the default maximum value of a remote request is small
                 // Beware, that changing the value of m_MaxAreaSize may change all IEC addresses that are uploaded or displayed in the logic
                     );
            }
            else
            {
                area = memorySettings.CreateArea(
                    DataSegmentFlags.RetainedData | DataSegmentFlags.ReadWrite,
                    KindOfArea.Memory,
                    4096, // should be enough
                    0,
                    0);
            }

            memorySettings.AddArea(area);
        }

        public bool OnlineChangePossible
        {
            get { return false; }
        }

        /// <summary>
        /// Generates the standard application model only for a device without trace-manager
        /// support, and returns true only in that case.
        /// </summary>
        public bool CreateBootProjectWithParent(bool bUserCommand)
        {
            if (_metaObject != null)
            {
                IDeviceObject device = TargetInfo.FindRootDevice(_metaObject, false);
                if (device != null && !TargetInfo.Get(device).bTraceManager)
                {
                    PutApplicationModel();
                    return true;
                }
            }
            return false;
        }


        [Obsolete("do not use")]
        public bool GetVariable(int varIndex, out TraceVarInfo var)
        {
            var = default(TraceVarInfo);
            return false;
        }

        [Obsolete("do not use")]
        public TraceVarInfo[] GetVariables()
        {
            return null;
        }

        [Obsolete("do not use")]
        public int NumberOfVars
        {
            get { return -1; }
        }

        [Obsolete("do not use")]
        public bool SetVariable(bool bOverwrite, TraceVarInfo[] vars)
        {
            return false;
        }

        [Obsolete("do not use")]
        public ITraceVar[] Variables
        {
            get { return null; }
            set { }
        }
        #endregion

        #region ISettingsObject Members

        /// <summary>
        /// The properties dialog and the exclude-from-build option are offered only for records
        /// that generate visualization code.
        /// </summary>
        public bool ShowPropertiesDialog
        {
            get { return ExcludeFromBuildEnabled; }
        }

        public bool ExcludeFromBuildEnabled
        {
            get { return _trRecord.bGenerateVisuCode; }
        }

        // 3.3.1.0
        public bool ExternalEnabled
        {
            get { return false; }
        }

        public bool EnableSystemCallEnabled
        {
            get { return false; }
        }

        public bool LinkAlwaysEnabled
        {
            get { return false; }
        }

        public bool CompilerDefinesEnabled
        {
            get { return false; }
        }
        // end 3.3.1.0

        #endregion

        #region ICopyPaste Members
        public bool SurviveReplaceDevice
        {
            get { return true; }
        }
        #endregion

        #region IFindReplace Members

        /// <summary>
        /// Offers the trigger variable, trigger level and record condition as blocks with index -1,
        /// plus each variable name with its list index. Each position is encoded with offset 0, so
        /// Replace and GetContentString can decode it back to the same field.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            return Fun.ToArr(Fun.Join(new IEnumerable<SearchableTextBlock>[]
            {
                Fun.Tuple(new SearchableTextBlock[]
                {
                    STB(Record.stTriggerVariable, -1, InputPosition.Trigger),
                    STB(Record.stTriggerLevel, -1, InputPosition.TriggerLevel),
                    STB(Record.stCondition, -1, InputPosition.RecordCondition)
                }),
                Fun.Map<Pair<int, ITraceVariable>, SearchableTextBlock>(STBFromVar,
                    Fun.Zip((IEnumerable<int>)Fun.SeqI(0, 1, Record.VariableList.Count),
                            Fun.Cast<ITraceVariable>(Record.VariableList)))
            }));
        }

        /// <summary>
        /// Each block has one position id and a zero offset, covering the whole text.
        /// </summary>
        private static SearchableTextBlock STB(string stText, int nVar, InputPosition ip)
        {
            SearchableTextBlock stb;
            stb.Text = stText;
            stb.PositionIds = new[] {EncodePosition(nVar, ip, 0)};
            stb.PositionOffsets = new int[1];
            return stb;
        }

        private static SearchableTextBlock STBFromVar(Pair<int, ITraceVariable> p)
        {
            return STB(p.second.stVariableName, p.first, InputPosition.Trace);
        }

        /// <summary>
        /// Decodes the position and replaces text in the matching record field or variable name.
        /// Variable indexes outside the list and positions that are not defined are ignored.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            int nVar;
            InputPosition ip;
            short nTraceOffset;
            if (!DecodePosition(nPosition, out nVar, out ip, out nTraceOffset))
                return;
            switch (ip)
            {
                case InputPosition.Trigger:
                    Record.stTriggerVariable = Rpl(Record.stTriggerVariable, nTraceOffset, nLength, stReplacement);
                    break;
                case InputPosition.TriggerLevel:
                    Record.stTriggerLevel = Rpl(Record.stTriggerLevel, nTraceOffset, nLength, stReplacement);
                    break;
                case InputPosition.RecordCondition:
                    Record.stCondition = Rpl(Record.stCondition, nTraceOffset, nLength, stReplacement);
                    break;
                case InputPosition.Trace:
                    if (0 <= nVar && nVar < Record.VariableList.Count)
                    {
                        ITraceVariable varName = Record.VariableList[nVar];
                        varName.stVariableName = Rpl(varName.stVariableName, nTraceOffset, nLength, stReplacement);
                    }
                    break;
            }
        }

        private static string Rpl(string st, short idx, int nLength, string stReplacement)
        {
            // Out-of-range requests return the text unchanged. For "abcdef" with index 2, length 2
            // and replacement "XY", the result is "abXYef".
            if (idx < 0 || idx + nLength > st.Length)
                return st;
            return st.Substring(0, idx) + stReplacement + st.Substring(idx + nLength);
        }

        #endregion

        #region IMemorySettingsProvider Members - - Code Generation

        /// <summary>
        /// Keeps parameter locations as they are, turns a display path that names a parameter into
        /// its location, and returns any other value unchanged.
        /// </summary>
        public string GetInternalRepresentationForStorage(string stConfigurationValue)
        {
            //Paramloc for replace device mechanism, either configuration value or its its devicepath
            string stInternalRepresentation;
            if (APEnvironment.ParamHelper.IsParamLoc(stConfigurationValue))
            {
                //could be still a "foreign" (can occur during copy&paste, replace device mechanism) paramloc then return it
                stInternalRepresentation = stConfigurationValue;
            }
            else 
            {
                string stParamLoc;
                if (IsParamDisplayName(stConfigurationValue, out stParamLoc))
                {
                    //This is a bin to text value displaying for parameters. We got the "foreign" paramloc.
                    stInternalRepresentation = stParamLoc;
                }
                else
                {
                    //Named questionable values like for Index
                    stInternalRepresentation = stConfigurationValue;    
                }
            }
            return stInternalRepresentation;
        }

        /// <summary>
        /// Returns true if the display name is representing a param. stParamLoc contains then the link loc
        /// </summary>
        /// <param name="stParamDisplayNameCandicate"></param>
        /// <param name="stParamLoc"></param>
        private bool IsParamDisplayName(string stParamDisplayNameCandicate, out string stParamLoc)
        {
            // The lookup is limited to this object's project and parent, and a null result means
            // the text is not the display path of a parameter.
            stParamLoc = APEnvironment.ParamHelper.FindParamLocByDisplayPath(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid, stParamDisplayNameCandicate);
            return stParamLoc != null;
        }
        #endregion
    }
}
