/*
 * Holds the state of one trend recording (its variable packet and its recording settings) and
 * turns that state into generated code and archive data. Before serialization, variable graph and
 * curve types are clamped for older archive versions, and description texts are then pulled from
 * the project's global text list; UpdateGlobalTextList pushes them the other way and stores the
 * returned text IDs on the variables. Editor callbacks map an encoded position to a variable name,
 * a condition or the slowdown text. Code generation reads the packet through the meta object,
 * always adds a GVL and, except for HMI generation, builds a function block with its methods and
 * an online-change inhibit block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using CompilerVersions = PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    [TypeGuid("{ABF325DA-EDEF-4010-9B49-0DE4EC1BB653}")]
    [StorageVersion("3.5.5.0")]
    internal sealed partial class TrendRecordingObject : AbstractTrendRecordingObject, ITrendRecordingObject4
    {
        #region public methods
        #region IObject Members
        /// <summary>
        /// The compatibility step runs before the base class serializes, so the clamped values are
        /// already in place when it does. Description texts are refreshed afterwards.
        /// </summary>
        public override void BeforeSerialize(IArchiveVersionInfo info)
        {
            TestVariableCompatibility(info);
            base.BeforeSerialize(info);
            SaveVariableDescriptionTexts();
        }

        /// <summary>
        /// The changes are made on the packet's own variable objects, so they remain in place after
        /// the archive has been written.
        /// </summary>
        private void TestVariableCompatibility(IArchiveVersionInfo info)
        {
            if (Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 14, 0)))
            {
                if (Packet?.Variables != null)
                {
                    foreach (ITraceMgrVariable var in Packet.Variables)
                    {
                        // Any graph type whose numeric value exceeds 11 becomes
                        // DiscretMeasureValue. For example, a value of 12 is replaced, while
                        // values 0 to 11 are kept.
                        if ((int)var.GraphType > 11)
                        {
                            var.GraphType = EGraphType.DiscretMeasureValue;
                        }

                        // Only variables that implement ITraceMgrVariable7 carry a curve type. Any
                        // positive value is reset to Normal.
                        if (var is ITraceMgrVariable7 var7 && (int)var7.CurveType > 0)
                        {
                            var7.CurveType = ECurveType.Normal;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the global text list read-only and copies each resolvable description text into
        /// its variable. The method returns without changes when there are no variables, no text
        /// list is found, or the object is not an ITextListObject.
        /// </summary>
        private void SaveVariableDescriptionTexts()
        {
            if (Packet?.Variables == null)
            {
                return;
            }

            IMetaObjectStub globalTextListStub = FindGlobalTextList();
            if (globalTextListStub != null)
            {
                var textList = APEnvironment
                    .ObjectMgr.GetObjectToRead(globalTextListStub.ProjectHandle, globalTextListStub.ObjectGuid)
                    ?.Object as ITextListObject;

                if (textList != null)
                {
                    // Cast throws InvalidCastException as soon as it reaches a variable that does
                    // not implement ITraceMgrVariable6.
                    foreach (var var in Packet.Variables.Cast<ITraceMgrVariable6>())
                    {
                        // The empty default makes an unresolved ID fail the check below. Such a
                        // variable keeps the DescriptionText it already has.
                        string desc = textList.GetTextFromID(var.DescriptionTextID, string.Empty);

                        //if a description text id could be resolved a new description text exists in the global text list
                        if (!string.IsNullOrEmpty(desc))
                        {
                            var.DescriptionText = desc;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of SaveVariableDescriptionTexts: it opens the global text list for
        /// modification and registers every non-empty description text. The finally block hands the
        /// list back to the object manager whenever it was obtained, even if adding a text throws.
        /// </summary>
        public void UpdateGlobalTextList()
        {
            if (Packet?.Variables == null)
            {
                return;
            }
            var globalTextListStub = FindGlobalTextList();
            if (globalTextListStub != null)
            {
                IMetaObject globalTextList = null;
                try
                {
                    globalTextList = APEnvironment.ObjectMgr.GetObjectToModify(
                                    globalTextListStub.ProjectHandle, globalTextListStub.ObjectGuid);

                    // If the object is not an ITextListObject3, textList is null. Every variable
                    // with a description then gets its ID set to an empty string through the ??
                    // fallback below.
                    var textList = globalTextList?.Object as ITextListObject3;

                    //iterate over variables and add description texts to the global text list that do not have ids
                    foreach (var var in Packet.Variables.Cast<ITraceMgrVariable6>()
                                                        .Where(v => !string.IsNullOrEmpty(v.DescriptionText)))
                    {
                        // The variable's current ID is passed in, and whatever ID AddText returns
                        // replaces it. The out flag is discarded.
                        string newId = textList?.AddText(var.DescriptionText, var.DescriptionTextID, out bool _)
                                       ?? string.Empty;

                        var.DescriptionTextID = newId;
                    }
                }
                finally
                {
                    if (globalTextList != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(globalTextList, true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the object is not attached to a meta object. Otherwise it searches
        /// from this object's project handle and GUID, and the found language ID is not passed on.
        /// </summary>
        private IMetaObjectStub FindGlobalTextList()
        {
            if (MetaObject == null)
            {
                return null;
            }

            IGlobalTextListSearcher searcher = APEnvironment.CreateGlobalTextListSearcher();
            searcher.Initialize(MetaObject.ProjectHandle, MetaObject.ObjectGuid, false);

            string languageId;
            IMetaObjectStub globalTextListStub = searcher.SearchForTextList("I",
                out _, out languageId);
            return globalTextListStub;
        }
        #endregion
        #region IObjectDuplication Members
        public Guid Namespace => TREND_RECORDING_CLASS_NAMESPACE;
        #endregion
        #region IObjectRename
        /// <summary>
        /// Because the pattern uses * between anchors, an empty name is accepted. For example,
        /// "Trend_1-A" passes, while "Trend 1" fails on the space. A null name makes IsMatch throw
        /// ArgumentNullException.
        /// </summary>
        public bool CheckName(string stName)
        {
            // valid characters are letters (upper and lower case), digits, underscore, hyphen
            var regex = new Regex("^[a-zA-Z0-9_-]*$");
            return regex.IsMatch(stName);
        }

        public bool CanRename => true;

        /// <summary>
        /// Called when the user renamed the object.
        /// </summary>
        public void HandleRenamed()
        {
            // Keeps the packet name equal to the meta object's new name. Without a packet the
            // rename changes nothing here.
            if (_packet != null)
            {
                _packet.PacketName = _metaObject.Name;
            }
        }
        #endregion
        #region ITextEditorSite
        /// <summary>
        /// Turns an editor position into a label for messages. For NAME, the zero-based index is
        /// shown one-based, so index 0 is formatted with 1. Any other position type yields an empty
        /// string.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            int nIndex = -1;
            string stText = string.Empty;

            EEditorPosition nPositionType = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)nPosition, out nIndex);

            switch (nPositionType)
            {
                case EEditorPosition.NAME:
                    stText = string.Format(Strings.Variable_Text, nIndex + 1);
                    break;
                case EEditorPosition.CONDITION:
                    stText = Strings.RecordCondition_Text;
                    break;
                case EEditorPosition.STOREEVERYNMILLISECONDS:
                    stText = Strings.MeasurementSlowdownFactor;
                    break;
            }

            return stText;
        }

        /// <summary>
        /// The position carries two parts: the basic part selects which text is returned, and the
        /// extension part is a character offset into it. The ref arguments are read but never
        /// changed.
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            int nIndex = -1;
            PositionHelper.SplitPosition(nPosition, out long nBasicPos, out short nExtPos);
            EEditorPosition nPositionType = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)nBasicPos, out nIndex);
            string stText = string.Empty;
            switch (nPositionType)
            {
                case EEditorPosition.NAME:
                case EEditorPosition.CONDITIONOFVARIABLE:
                    {
                        // Indices outside the variable array leave the text empty. For
                        // CONDITIONOFVARIABLE, a text is returned only by variables that implement
                        // ITraceMgrVariable8.
                        if (nIndex >= 0 && nIndex < Packet.Variables.Length)
                        {
                            if (nPositionType == EEditorPosition.NAME)
                            {
                                stText = Packet.Variables[nIndex].VariableName;
                            }
                            else if (Packet.Variables[nIndex] is ITraceMgrVariable8 v)
                            {
                                stText = v.RecordCondition;
                            }
                        }
                        break;
                    }
                case EEditorPosition.CONDITION: stText = Packet.Condition; break;
                // Returns the stored slowdown-factor text, not the numeric StoreEveryNMilliseconds
                // value.
                case EEditorPosition.STOREEVERYNMILLISECONDS: stText = _measureSlowdownFactor; break;
            }
            // Cuts out at most nLength characters from the offset. For example, with "Temp1",
            // offset 2 and length 10, Substring(2, min(10, 3)) gives "mp1". If the offset is out
            // of range or the length is not positive, the whole text is returned.
            if (nExtPos >= 0 && nExtPos < stText.Length && nLength > 0)
            {
                stText = stText.Substring(nExtPos, Math.Min(nLength, stText.Length - nExtPos));
            }
            return stText;
        }
        #endregion
        #region IObjectStore
        public IEmbeddedObject[] EmbeddedObjects => null;
        #endregion
        #region IObjectUniqueId
        public IUniqueIdGenerator UniqueIdGenerator => _idGen;
        #endregion
        #region IValidRelations Members
        /// <summary>
        /// Only trend recording manager objects are accepted as parents, and AcceptsChildObject
        /// rejects every child type.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is ITrendRecordingManagerObject;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        /// <summary>
        /// Checks the relationships between all parent and child objects.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }
        #endregion
        #endregion
        #region ITrendRecordingObject
        /// <summary>
        /// These accessors store whatever value they are given, with no range check.
        /// MaxNumberOfVariables is a byte, so it cannot exceed 255.
        /// </summary>
        public ITraceMgrPacket Packet
        {
            get => _packet;
            set => _packet = value;
        }

        public byte MaxNumberOfVariables
        {
            get => _byMaxNumberOfVariables;
            set => _byMaxNumberOfVariables = value;
        }

        public IFileLimit Limit
        {
            get => _fileLimit;
            set => _fileLimit = value;
        }

        public uint StoreEveryNMilliseconds
        {
            get => _uiStoreEveryNMilliseconds;
            set => _uiStoreEveryNMilliseconds = value;
        }

        public ETrendRecordingMode RecordingMode
        {
            get => _recordingMode;
            set => _recordingMode = value;
        }

        public short IntervalTaskPriority
        {
            get => _taskPriority;
            set => _taskPriority = value;
        }

        public ETimeUnits IntervalTimeUnit
        {
            get => _intervalTimeUnit;
            set => _intervalTimeUnit = value;
        }

        public uint IntervalTimeValue
        {
            get => _uintervalTimeValue;
            set => _uintervalTimeValue = value;
        }
        #endregion
        #region ILanguageModelProvider Members
        public string GetLanguageModel()
        {
            return string.Empty;
        }

        /// <summary>
        /// Only the parent object is listed for update when this object's language model changes.
        /// </summary>
        public Guid[] ObjectsToUpdate => new[] { _metaObject.ParentObjectGuid };

        /// <summary>
        /// The handle passed to CreateLanguageModel is the project stub's ObjectGuid. When no
        /// project stub is found, both GUIDs stay Guid.Empty. The HMI flag is false, so the full
        /// function block is generated.
        /// </summary>
        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            IMetaObjectStub plcProject = null;
            Guid plcProjectGuid = Guid.Empty;
            Guid plcProjectHandle = Guid.Empty;

            GetParentObjects(out plcProjectGuid, out plcProject);
            if (plcProject != null)
            {
                plcProjectHandle = plcProject.ObjectGuid;
            }

            ILanguageModel languageModel = lmbuilder.CreateLanguageModel(plcProjectHandle, plcProjectGuid, _metaObject.ObjectGuid, String.Empty);

            AddToLanguageModel(lmbuilder, languageModel, false);

            return languageModel;
        }

        private void AddMethodRegisterVariables(ILanguageModelBuilder lmbuilder, IFunctionBlockBuilder fb)
        {
            if (lmbuilder is ILanguageModelBuilder3 lmbuilder3
                    && CompilerVersions.GE_V35_10)
            {
                const string stMethodName = "RegisterVariables";
                // A name-based GUID is deterministic, so regenerating the method for the same
                // object yields the same method ID.
                Guid idMethod = GuidHelper.CreateNameBasedGuid(PLUGIN_GUID, MetaObject.ObjectGuid, stMethodName);
                IMethodBuilder method = APEnvironment.CreateMethodBuilder();

                method.Initialize(lmbuilder, idMethod, _metaObject.ObjectGuid);

                method.Name = stMethodName;
                method.AddVariableDeclaration(null, VarFlag.Input, "paitfTraceMgrVariables"
                    , "POINTER TO ARRAY [0..0] OF VisuTrendStorageAccess.ITraceMgrVariable");
                method.AddVariableDeclaration(null, VarFlag.Input, "iCountVariables", TypeClass.Int);
                method.AddVariableDeclaration(null, VarFlag.Local, "i", TypeClass.Int);

                var varExpression = lmbuilder.CreateVariableExpression(null, "g_Datasources");
                var varReference = lmbuilder.CreateVariableReference(null, varExpression);
                IDefinedExpression defExpr = (IDefinedExpression)lmbuilder.CreateDefinedExpression(null, varReference);
                var seq1 = lmbuilder.CreateSequenceStatement(null);
                var compoAccessExpr = lmbuilder.CreateCompoAccessExpression(null, 
                    lmbuilder.CreateVariableExpression(null, "g_Datasources"),
                    lmbuilder.CreateVariableExpression(null, "BeginDataConfiguration"));
                var callParam2 = lmbuilder.CreateLiteralExpression(null, true);
                var callParameters2 = new List<IExpression> { callParam2 };
                var funcCall2 = lmbuilder3.CreateNonFormalCallStatement(null, compoAccessExpr, null, null, callParameters2, new List<IAssignmentExpression>());
                seq1.AddStatement(funcCall2);

                var seq2 = lmbuilder.CreateSequenceStatement(null);
                compoAccessExpr = lmbuilder.CreateCompoAccessExpression(null, 
                    lmbuilder.CreateVariableExpression(null, "g_Datasources"),
                    lmbuilder.CreateVariableExpression(null, "UseData"));
                var varExpressionArr = lmbuilder.CreateVariableExpression(null, "paitfTraceMgrVariables");
                var deref = lmbuilder.CreateDeRefAccessExpression(null, varExpressionArr);
                var arrayExpr = lmbuilder.CreateIndexAccessExpression(null, deref, 
                    lmbuilder.CreateVariableExpression(null, "i"));
                var compoAccessExpr2 = lmbuilder.CreateCompoAccessExpression(null, arrayExpr,
                    lmbuilder.CreateVariableExpression(null, "GetVariableName"));
                List<IExpression> callParameters = new List<IExpression>();
                var funcCall = lmbuilder3.CreateNonFormalCallExpression(null, compoAccessExpr2, null, null, new List<IExpression>(),
                    new List<IAssignmentExpression>());
                callParameters.Add(funcCall);

                var funcCall3 = lmbuilder3.CreateNonFormalCallStatement(null, compoAccessExpr, null, null, callParameters, new List<IAssignmentExpression>());
                seq2.AddStatement(funcCall3);
                // The loop runs from i = 0 to iCountVariables - 1 in steps of 1. For example, 3
                // variables give i = 0, 1, 2, and 0 variables give an upper bound of -1, so the
                // body does not run.
                var condition = lmbuilder.CreateOperatorExpression(null, Operator.Minus,
                    lmbuilder.CreateVariableExpression(null, "iCountVariables"),
                    lmbuilder.CreateLiteralExpression(null, 1L));
                seq1.AddStatement(lmbuilder.CreateForStatement(null,
                    lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "i"),
                        lmbuilder.CreateLiteralExpression(null, 0L)), condition,
                    lmbuilder.CreateLiteralExpression(null, 1L), seq2));
               
                // The condition is registered only when it is non-empty. It is passed as the
                // address of a string literal holding the condition text, after the loop and
                // before EndDataConfiguration.
                if (!string.IsNullOrEmpty(_packet.Condition))
                {
                    compoAccessExpr = lmbuilder.CreateCompoAccessExpression(null,
                        lmbuilder.CreateVariableExpression(null, "g_Datasources"),
                        lmbuilder.CreateVariableExpression(null, "UseData"));
                    var expr = lmbuilder.CreateLiteralExpression(null, _packet.Condition);
                    List<IExpression> callParameters3 = new List<IExpression>
                    {
                        lmbuilder.CreateOperatorExpression(null, Operator.AddressOf, expr)
                    };
                    seq1.AddStatement(lmbuilder3.CreateNonFormalCallStatement(null, compoAccessExpr, null, null, callParameters3,
                        new List<IAssignmentExpression>()));
                }

                compoAccessExpr = lmbuilder.CreateCompoAccessExpression(null, 
                    lmbuilder.CreateVariableExpression(null, "g_Datasources"),
                    lmbuilder.CreateVariableExpression(null, "EndDataConfiguration"));
                var funcCall4 = lmbuilder3.CreateNonFormalCallStatement(null, compoAccessExpr, null, null, new List<IExpression>(),
                    new List<IAssignmentExpression>());
                seq1.AddStatement(funcCall4);

                var pragmaIfStatement = lmbuilder.CreatePragmaIfStatement(null, defExpr, seq1, null);
                method.AddStatement(null, pragmaIfStatement);
                fb.AddMethod(method);
            }
        }

        /// <summary>
        /// Packet data is read through the meta object's object rather than through this instance.
        /// If that object is not an ITrendRecordingObject2, packetData keeps its defaults and
        /// packet stays null. The packet fields are copied only when the packet and its variables
        /// exist, while the settings are copied whenever the cast succeeds.
        /// </summary>
        private void AddToLanguageModel(ILanguageModelBuilder lmbuilder, ILanguageModel languageModel, bool bCodegenerationForHMI)
        {
            GetParentObjects(out Guid plc, out IMetaObjectStub plcProject);
            string etPlcProject = string.Empty;
            if (plcProject != null)
            {
                etPlcProject = plcProject.Name;
            }

            // Both names derive from the object's name. For example, "Trend1" gives
            // "__TrendRecording__Trend1" and "__TrendRecording__Trend1__InhibitOnlineChange".
            string stFunctionblockName = $"__TrendRecording__{string.Format(_metaObject.Name)}";
            string stInhibitOnlineChangeFB = $"__TrendRecording__{string.Format(_metaObject.Name)}__InhibitOnlineChange";

            ITraceMgrPacket packet = null;
            TrendRecordingObject.PacketData packetData = new TrendRecordingObject.PacketData();
            if (_metaObject.Object is ITrendRecordingObject2 patro)
            {
                packet = patro.Packet;
                if (packet != null && packet.Variables != null)
                {
                    packetData.CountVariables = packet.Variables.Length;
                    packetData.TaskName = packet.TaskName;
                    packetData.PacketName = packet.PacketName;
                    packetData.BufferEntries = packet.BufferEntries;
                }
                packetData.StoreEveryNMilliseconds = patro.StoreEveryNMilliseconds;
                packetData.MaxRecordCount = DetermineMaxRecordCount(patro);
                packetData.MaxNumberOfVariables = patro.MaxNumberOfVariables;
                packetData.ConfiguredSizeBytes = DetermineMaxLimitSize(patro);
                // A missing limit is recorded as FileLimit.None.
                packetData.FileLimit = patro.Limit == null ? FileLimit.None : patro.Limit.Type;
            }

            // The GVL is added in both the HMI and PLC cases. Everything below is produced only
            // for PLC generation.
            AddGvlToLanguageModel(lmbuilder, languageModel, bCodegenerationForHMI, stFunctionblockName, stInhibitOnlineChangeFB, packetData.CountVariables, packetData.PacketName);

            if (!bCodegenerationForHMI)
            {
                IFunctionBlockBuilder fb = CreateFbForLanguageModel(lmbuilder, stFunctionblockName, etPlcProject, packetData.CountVariables);

                IMethodBuilder init = GetFbInitMethod(lmbuilder, packet, packetData);
                fb.AddMethod(init);

                RemoveMethodFbExit();
                AddMethodBeforeCreationgPacket(lmbuilder, fb);
                AddMethodGetInitializeVersion(lmbuilder, fb);
                AddMethodGetUpdatableSettings(lmbuilder, fb);
                AddMethodRegisterVariables(lmbuilder, fb);

                // All methods are attached before the block is added to the language model, and
                // the online-change inhibit block follows after it.
                fb.AddToLanguageModel(null, languageModel);

                AddFbPreventOnlineChange(lmbuilder, languageModel, packet, stInhibitOnlineChangeFB, packetData);
            }
        }
        #endregion

        /// <summary>
        /// The packet is duplicated shallowly, while the numeric settings below are duplicated
        /// deeply.
        /// </summary>
        [DefaultSerialization("Packet"), StorageVersion("3.5.5.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private ITraceMgrPacket _packet = null;
        [DefaultSerialization("MaxNumberOfVariables"), StorageVersion("3.5.5.0"), DefaultDuplication(DuplicationMethod.Deep)]
        
        private byte _byMaxNumberOfVariables = 0;
        [DefaultSerialization("StoreEveryNMilliseconds"), StorageVersion("3.5.5.0"), DefaultDuplication(DuplicationMethod.Deep)]
        
        private uint _uiStoreEveryNMilliseconds = 0;
        [DefaultSerialization("RecordingMode"), StorageVersion("4.1.0.0")]
        [StorageDefaultValue(ETrendRecordingMode.Change)]
        [DefaultDuplication(DuplicationMethod.Shallow)]

        private ETrendRecordingMode _recordingMode = ETrendRecordingMode.Change;

        private const uint CRITICAL_STORE_EVERY_N_MILLSECONS = 500;

        private const string TREND_INTERVAL_MODE_TASK_NAME = "Visu_TrendTaskForIntervalMode";
        private const uint TREND_INTERVAL_MODE_INTERVAL = 10000;

        private uint _uiBufferSize = 0;
        private const string TASK_CALLBACK_FCT = "Trend_TaskEntry";

        /// <summary>
        /// MINIMUM_FILE_SIZE_KB evaluates to max(256, 55) = 256.
        /// </summary>
        internal static ulong INITIAL_DATABASE_SIZE_KB => 55;

        internal static ulong MINIMUM_FILE_SIZE_KB => Math.Max(256, INITIAL_DATABASE_SIZE_KB);

        /// <summary>
        /// Each record holds one 8-byte entry plus one per variable. For example, 10 variables give
        /// (1 + 10) * 8 = 88 bytes. The cast to uint happens before multiplying, so even 65535
        /// variables give 524288 bytes without overflow.
        /// </summary>
        internal static uint CalculateBytesPerRecord(ushort usMaxNumberOfVariables)
        {
            // 1 buffer entry + each variable contains 1 buffer entry
            return ((uint)(1 + usMaxNumberOfVariables)) * 8;
        }

        /// <summary>
        /// For example, 88 bytes per record gives 1024 / 88 ≈ 11.64 records per KB. An input of 0
        /// gives positive infinity rather than an exception, because this is double division.
        /// </summary>
        internal static double CalculateCountRecordsPerKB(double countBytesPerRecord)
        {
            return 1024d / countBytesPerRecord;
        }
    }
}
