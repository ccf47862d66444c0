// Written from its callers (no part holds it): the safety task of a safety application. It keeps the list of the
// application's safety programs with their call order and check state and the cycle time, and writes them as the task
// code that the checker (637) and the code reader read: meta info, the declaration tables (one instance per called
// program), the task time section and the task call code (CallBegin, PushAdr instance, CallPou program, CallEnd).
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.SafetyEditor.TargetSettings;
using _3S.ElreVia.SafetyEditor;
using _3S.ElreVia.SafetyEditor.CodeFormat;

namespace _3S.ElreVia.Safety.Application
{
    [TypeGuid("{6A1C3E52-7E0B-4F0C-9B52-3D1E4C7A9F21}")]
    [StorageVersion("3.4.4.70")]
    public class SafetyTaskObject : AbstractSafetyCodeObject, ISafetyTaskObject
    {
        /// <summary>The scope of a program instance in the task's declarations.</summary>
        private const string PROGRAM_INSTANCE_SCOPE = "VAR";

        /// <summary>The cycle time a new task starts with, in milliseconds.</summary>
        private const double DEFAULT_CYCLE_TIME = 10.0;

        [DefaultSerialization("SafetyTaskCode")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.SharedRef)]
        private byte[] _code;

        [DefaultSerialization("SafetyTaskCycleTime")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private double _dCycleTime = DEFAULT_CYCLE_TIME;

        [DefaultSerialization("SafetyTaskListEntries")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private List<SafetyTaskListEntry> _taskListEntries = new List<SafetyTaskListEntry>();

        public SafetyTaskObject()
        {
            this._objectMetaInfo.Type = CodeFormatObjectType.Task;
            this._objectMetaInfo.Level = SafetyCodeLevel.Implicit;
        }

        /// <summary>A task stands directly below a safety application that has no task yet.</summary>
        internal static bool AcceptableAsParent(IObject objPotParent)
        {
            SafetyApplicationObject appObj = objPotParent as SafetyApplicationObject;
            return appObj != null && (appObj.MetaObject == null || appObj.FindTaskObject() == null);
        }

        public override bool AcceptsParentObject(IObject parentObject)
        {
            return AcceptableAsParent(parentObject);
        }

        public override bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        #region ISafetyTaskObject

        /// <summary>The task's cycle time in milliseconds.</summary>
        public double CycleTime
        {
            get { return _dCycleTime; }
            set { _dCycleTime = value; }
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public ISafetyTaskListEntry[] TaskListEntries
        {
            get { return _taskListEntries.ToArray(); }
            set
            {
                _taskListEntries = new List<SafetyTaskListEntry>();
                foreach (ISafetyTaskListEntry entry in value)
                    _taskListEntries.Add(entry as SafetyTaskListEntry ?? new SafetyTaskListEntry(entry.Checked, entry.Program, entry.Comment));
            }
        }

        [SuppressMessage("AP.Patterns", "EventPattern")]
        public event TaskListChangedEventHandler TaskObjectChanged;

        /// <summary>
        /// Brings the list in line with the safety programs of the application: programs that are gone leave it, new
        /// ones are appended unchecked; the others keep their place, check state and comment.
        /// </summary>
        public void UpdateTaskListEntries()
        {
            List<string> programs = GetProgramsOfApplication();
            List<SafetyTaskListEntry> updated = new List<SafetyTaskListEntry>();
            foreach (SafetyTaskListEntry entry in _taskListEntries)
            {
                if (programs.Exists(p => string.Equals(p, entry.Program, StringComparison.OrdinalIgnoreCase)))
                    updated.Add(entry);
            }
            foreach (string stProgram in programs)
            {
                if (!updated.Exists(e => string.Equals(e.Program, stProgram, StringComparison.OrdinalIgnoreCase)))
                    updated.Add(new SafetyTaskListEntry(false, stProgram, string.Empty));
            }
            _taskListEntries = updated;
        }

        /// <summary>Writes the code of the changed list and tells the editors, also where the code failed.</summary>
        public void CommitObjectChange(ISafetyTaskObject taskOld)
        {
            try
            {
                GenerateCode();
            }
            finally
            {
                TaskObjectChanged?.Invoke(this, new TaskListChangedEventArgs());
            }
        }

        #endregion

        /// <summary>The place of the program in the call order, or -1 where the list does not hold it.</summary>
        public int GetProgramPositionInTaskList(string stProgram)
        {
            return _taskListEntries.FindIndex(e => string.Equals(e.Program, stProgram, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Whether the task calls the program.</summary>
        public bool IsProgramCheckedInTaskList(string stProgram)
        {
            int nPos = GetProgramPositionInTaskList(stProgram);
            return nPos >= 0 && _taskListEntries[nPos].Checked;
        }

        /// <summary>
        /// Keeps the cycle time within the limits the controller's target settings give (microseconds there,
        /// milliseconds here); a time outside them becomes the controller's default. True where it changed.
        /// </summary>
        public bool AdaptCycleTimeToDevice()
        {
            IDeviceObject devObj = ObjectsCommon.FindParentDeviceObject(this);
            if (devObj == null || devObj.DeviceIdentification == null)
                return false;
            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
            if (targetSettings == null)
                return false;
            double dMin = SafetyEditorTargetSettings.SettingTaskConfigCycleMin.GetIntValue(targetSettings) / 1000.0;
            double dMax = SafetyEditorTargetSettings.SettingTaskConfigCycleMax.GetIntValue(targetSettings) / 1000.0;
            if ((dMin <= 0 || _dCycleTime >= dMin) && (dMax <= 0 || _dCycleTime <= dMax))
                return false;
            double dDefault;
            string stDefault = SafetyEditorTargetSettings.SettingTaskConfigCycleDefault.GetStringValue(targetSettings);
            if (!double.TryParse(stDefault, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dDefault))
                dDefault = dMin > 0 ? dMin : DEFAULT_CYCLE_TIME;
            if (dDefault == _dCycleTime)
                return false;
            _dCycleTime = dDefault;
            return true;
        }

        #region code

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override byte[] Code
        {
            get { return _code; }
            set
            {
                _code = value;
                if (_code != null)
                    BuildObjectFromCode();
            }
        }

        /// <summary>The checked programs in call order, each as an instance of its own name.</summary>
        private List<ISafetyDeclarationTableEntry> GetProgramInstances()
        {
            List<ISafetyDeclarationTableEntry> instances = new List<ISafetyDeclarationTableEntry>();
            foreach (SafetyTaskListEntry entry in _taskListEntries)
            {
                if (entry.Checked)
                    instances.Add(new SafetyDeclarationTableEntry(PROGRAM_INSTANCE_SCOPE, entry.Program, entry.Program, string.Empty, entry.Comment ?? string.Empty, false));
            }
            return instances;
        }

        public override void GenerateCode()
        {
            List<ISafetyDeclarationTableEntry> instances = GetProgramInstances();
            SafetyCodeWriter scw = new SafetyCodeWriter();

            SafetyStringTableWriter metaStrings = new SafetyStringTableWriter(scw, CodeFormatSectionTags.MetaStringTable);
            SafetyCodeWriterHelper.AddMetaStringsToTable(this.ObjectMetaInfo, metaStrings);
            new SafetyMetaInfoWriter(scw, this.ObjectMetaInfo, metaStrings).WriteSection();
            metaStrings.WriteSection();
            scw.MarkStartOfObjectContent();

            SafetyStringTableWriter contentStrings = new SafetyStringTableWriter(scw, CodeFormatSectionTags.ContentStringTable);
            SafetyVarDeclObject.CodeAddStringsToTable(contentStrings, instances, true);
            contentStrings.WriteSection();

            SafetyValueTableWriter values = new SafetyValueTableWriter(scw);
            SafetyVarDeclObject.CodeAddInitialValuesToTable(values, instances);
            values.WriteSection();

            SafetyDeclarationTableWriter declarations = new SafetyDeclarationTableWriter(scw);
            SafetyVarDeclObject.CodeAddDeclarations(contentStrings, values, declarations, instances);
            declarations.WriteSection();

            new SafetyTaskTimeWriter(scw, (int)Math.Round(_dCycleTime)).WriteSection();

            scw.WriteStartOfCodeSection((int)CodeFormatSectionTags.ModTaskCode << 24);
            foreach (ISafetyDeclarationTableEntry instance in instances)
            {
                scw.WriteCodeLine((int)SafetyOpCodes.CallBegin, 0);
                scw.WriteCodeLine((int)SafetyOpCodes.PushAdr, contentStrings.GetStringRef(instance.Name, true));
                scw.WriteCodeLine((int)SafetyOpCodes.CallPou, contentStrings.GetStringRef(instance.Type));
                scw.WriteCodeLine((int)SafetyOpCodes.CallEnd, 0);
            }
            scw.WriteCodeLine((int)SafetyOpCodes.EndOfCode, 0);
            scw.WriteEndOfCodeSection();

            ContentCRC = scw.WriteContentCRC();
            scw.WriteOverallLength();
            OverallCRC = scw.GetCodeAndReset(out _code);
        }

        /// <summary>Takes the meta info, the cycle time and the called programs back from the code.</summary>
        public override void BuildObjectFromCode()
        {
            SafetyCodeReader scr = new SafetyCodeReader(_code);
            SafetyMetaInfoReader metaInfoReader = new SafetyMetaInfoReader(scr);
            metaInfoReader.ReadSection();
            SafetyStringTableReader metaStrings = new SafetyStringTableReader(scr, CodeFormatSectionTags.MetaStringTable);
            metaStrings.ReadSection();
            this._objectMetaInfo = metaInfoReader.GetMetaInfoObject(metaStrings);

            SafetyStringTableReader contentStrings = new SafetyStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
            contentStrings.ReadSection();
            new SafetyValueTableReader(scr).ReadSection();
            new SafetyDeclarationTableReader(scr).ReadSection();

            SafetyTaskTimeReader taskTime = new SafetyTaskTimeReader(scr);
            taskTime.ReadSection();
            _dCycleTime = taskTime.GetTaskTime();

            List<string> calledPrograms = new List<string>();
            new SafetyCodeReaderHelper().ReadModTaskCode(scr, contentStrings, ref calledPrograms);
            foreach (SafetyTaskListEntry entry in _taskListEntries)
                entry.Checked = calledPrograms.Exists(p => string.Equals(p, entry.Program, StringComparison.OrdinalIgnoreCase));
            foreach (string stProgram in calledPrograms)
            {
                if (GetProgramPositionInTaskList(stProgram) < 0)
                    _taskListEntries.Add(new SafetyTaskListEntry(true, stProgram, string.Empty));
            }
        }

        #endregion

        /// <summary>The names of the safety programs below the task's application.</summary>
        private List<string> GetProgramsOfApplication()
        {
            List<string> programs = new List<string>();
            SafetyApplicationObject appObj = ObjectsCommon.FindParentSafetyAppObject(this);
            if (appObj == null || appObj.MetaObject == null)
                return programs;
            CollectPrograms(appObj.MetaObject.ProjectHandle, appObj.MetaObject.SubObjectGuids, programs);
            return programs;
        }

        private static void CollectPrograms(int nProjectHandle, Guid[] subObjectGuids, List<string> programs)
        {
            foreach (Guid guid in subObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(ISafetyPOUObject).IsAssignableFrom(stub.ObjectType))
                {
                    ISafetyPOUObject pou = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object as ISafetyPOUObject;
                    if (pou != null && pou.POUType == "PROGRAM")
                        programs.Add(stub.Name);
                }
                CollectPrograms(nProjectHandle, stub.SubObjectGuids, programs);
            }
        }

        public override object Clone()
        {
            SafetyTaskObject clone = new SafetyTaskObject();
            clone._objectMetaInfo = this._objectMetaInfo.Clone();
            clone._code = this._code != null ? (byte[])this._code.Clone() : null;
            clone._dCycleTime = this._dCycleTime;
            foreach (SafetyTaskListEntry entry in _taskListEntries)
                clone._taskListEntries.Add(new SafetyTaskListEntry(entry.Checked, entry.Program, entry.Comment));
            clone._metaObject = this._metaObject;
            return clone;
        }
    }
}
