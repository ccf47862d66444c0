/*
 * Keeps the instance alarms stored in an alarm configuration in line with the alarm instances
 * found in the project. CreateOrUpdateAlarmInstance runs the plausibility check, flags the
 * instance manager as updating, reads the previously saved instance names and collects the current
 * instances, then always clears the flag again. UpdateAlarmInstance skips the check and collection
 * and takes the instances from its caller. Both then add new instances, update changed ones,
 * remove vanished ones, regenerate IDs and trigger visu code generation, with one message per
 * change and a count summary. The configuration is opened for modification lazily into a cached
 * field and written back after each phase.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Linq;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.Utilities;

    [TypeGuid("{E55151BF-1308-479D-A86E-34E57AD46FF6}")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be fixed with other issue: VIS-5655")]
    internal class AlarmInstanceService : IAlarmInstanceService2
    {
        /// <summary>
        /// Fixed editor position for messages that point to no single instance row, used for
        /// removals and the summary message.
        /// </summary>
        private static readonly EditorPosition MessagePosition = (EditorPosition)150L;

        /// <summary>
        /// These three fields are overwritten by each public entry point and read by all private
        /// steps, so they always reflect the most recent call.
        /// </summary>
        private int _projectHandle;
        private Guid _objectGuid;
        private EInstanceAlarmOptions _eInstanceAlarmOptions;

        private IEditorPositionCalculator _editorPositionCalculator;
        private IAlarmGroupTemplateCollector _alarmGroupTemplateCollector;

        /// <summary>
        /// Owning application of the configuration, looked up by FindOwningObject; its guid is
        /// passed to the saved-instance lookup and to the qualification of template names with
        /// their library.
        /// </summary>
        private IMetaObjectStub _appMos;
        /// <summary>
        /// Modifiable meta object of the configuration; it is non-null from the first access of
        /// AlarmConfigurationObjectToModify until ReleaseModifiedAlarmConfigurationObject writes it
        /// back.
        /// </summary>
        private IMetaObject _moAlarmConfigurationToModify;

        /// <summary>
        /// Progress callback of the running operation; it is null outside a run, and every use goes
        /// through ProgressCallbackOptional with ?. so that each step also works without one.
        /// </summary>
        private IProgressCallback _progressCB;

        /// <summary>
        /// Full cycle: check, collect and update, all under one boxing progress operation.
        /// </summary>
        public void CreateOrUpdateAlarmInstance(int projectHandle, Guid objectGuid, EInstanceAlarmOptions instanceAlarmOptions)
        {
            this._projectHandle = projectHandle;
            this._objectGuid = objectGuid;
            this._eInstanceAlarmOptions = instanceAlarmOptions;
            // A storage should always be there. If no found, we should not run.
            this._appMos = APEnvironment.ObjectMgrUtilities.FindOwningObject(this._projectHandle, this._objectGuid, typeof(IApplicationObject));

            // The finally block finishes the boxing progress even when a step throws.
            // UpdateAllAlarmInstances sees the callback as set here, so it does not finish it
            // itself.
            try
            {
                this.InitProgressCallback();
                this.ProgressCallbackOptional?.NextTask(Strings.AlarmInstanceProgress_PerformCheck, -1, "");

                // Run only the plausibility check in this step.
                // The synchronisation of the check messages and the following collecting
                // of variables in Code generation need to be done synchronously -
                // so here we have a blocking state and before progress is very short.
                AlarmCommon.PerformAlarmInstanceCheck(this._projectHandle, this._objectGuid);

                // Throws InvalidOperationException when the configuration can't be modified, the
                // latch count change is refused or collection fails; the exception reaches the
                // caller after the progress is finished.
                this.CollectAllAlarmInstance();
            }
            finally
            {
                this.ProgressCallbackOptional?.Finish();
                this._progressCB = null;
            }
        }

        /// <summary>
        /// A boxing operation comes from the frame, cast to IFrame18; otherwise a plain lengthy
        /// operation is started on the engine. Any previous callback in the field is replaced
        /// without being finished.
        /// </summary>
        private void InitProgressCallback(bool bBoxingOperation = true)
        {
            if (bBoxingOperation)
            {
                this._progressCB = ((IFrame18)APEnvironment.Engine.Frame).StartBoxingLengthyOperation();
            }
            else
            {
                this._progressCB = APEnvironment.Engine.StartLengthyOperation();
            }
        }

        private IProgressCallback ProgressCallbackOptional {
            get { return this._progressCB; }
        }

        /// <summary>
        /// Brackets the collection with the updating flag on the instance manager: it is set first
        /// and reset in finally. The update runs only after a successful collection, otherwise the
        /// method throws.
        /// </summary>
        private void CollectAllAlarmInstance()
        {
            // Keys are the instance names saved so far; only the keys decide between add, update
            // and remove below.
            Dictionary<string, string> alarmInstanceVariableOld = new Dictionary<string, string>();
            Dictionary<string, IAlarmInstanceData> alarmInstances = new Dictionary<string, IAlarmInstanceData>();
            // Stays false if the try block throws; in that case the exception propagates after the
            // finally block and this value is never read.
            bool bContinue = false;

            try
            {
                this.ProgressCallbackOptional?.NextTask(Strings.AlarmInstanceProgress_CheckCompile, -1, "");

                // 1. Prepare for update
                //    - overwrite updating state 
                //    - collect all name-guid pairs of instance alarms
                //      (as we must distinguish between new instances and updates)
                bool bCollectState = SetUpdatingAlarmInstances(true);
                // False only when the configuration object can't be opened for modification.
                if (false == bCollectState)
                {
                    throw new InvalidOperationException(Strings.AlarmInstanceService_Exception_IAlarmConfigurationObject);
                }
                // Read from the read-only copy, because SetUpdatingAlarmInstances has already
                // written back and released the modifiable one.
                alarmInstanceVariableOld = AlarmCommon.CollectLatestSavedAlarmInstances(this.AlarmInstanceManagerToRead, this._projectHandle, this._objectGuid, this._appMos.ObjectGuid);

                // 2. Collect instances (if any of the project is out of compile state - no update)
                Utilities.AlarmInstanceCollector instanceCollector = new Utilities.AlarmInstanceCollector();
                // Returns false when some part of the project is not in a compiled state; the flag
                // is still reset in finally, and the else branch below throws.
                bContinue = instanceCollector.CollectInstanceAlarmsByCompileContext(this._projectHandle, this._objectGuid, alarmInstances, false, false);
            }
            finally
            {
                // Reset updating state is necessary for new added alarm instances. In
                // all other cases (collection failed or any other problem) reset is always
                // the right decision as the goal is to stop working with this state
                this.SetUpdatingAlarmInstances(false);
            }

            if (bContinue)
            {
                this.UpdateAllAlarmInstances(alarmInstances, alarmInstanceVariableOld);
            }
            else
            {
                throw new InvalidOperationException(Strings.AlarmInstanceService_Exception_CompilationFailed);
            }
        }

        /// <summary>
        /// Shared by both entry points. Without a running progress callback, as when called from
        /// UpdateAlarmInstance, it starts a plain lengthy operation and finishes it itself.
        /// </summary>
        private void UpdateAllAlarmInstances(Dictionary<string, IAlarmInstanceData> alarmInstances, Dictionary<string, string> alarmInstanceVariableOld)
        {
            bool topLevelTransaction = false;
            if (this.ProgressCallbackOptional == null)
            {
                // There is no progress callback and assuming that this function is the top most one,
                // then we have to call StartLengthyOperation to initialize ProgressCallbackOptional property.
                this.InitProgressCallback(false);
                topLevelTransaction = true;
            }

            try
            {
                this.ProgressCallbackOptional?.NextTask(Strings.AlarmInstanceProgress_AddToManager, -1, "");

                // 3. Create or change the alarm object
                this.AddAlarmInstancesToManager(alarmInstances, alarmInstanceVariableOld);

                // 4. Update all identifier on alarm object
                this.ProgressCallbackOptional?.NextTask(Strings.AlarmInstanceProgress_GenerateIDs, -1, "");
                // Runs after AddAlarmInstancesToManager has written its changes back, so the read
                // copy used here already holds the added instances that need IDs.
                AlarmCommon.GenerateAlarmInstanceIds(this.AlarmConfigurationObjectToRead.MetaObject);

                // 5. Generate IEC-Code
                this.ProgressCallbackOptional?.NextTask(Strings.AlarmInstanceProgress_GenerateVisuCode, -1, "");
                EventListener.CheckVisuRelevantAlarmObjectChanged(typeof(IAlarmGroupObject), this._projectHandle, this._objectGuid, this._objectGuid);
            }
            finally
            {
                if (topLevelTransaction)
                {
                    this.ProgressCallbackOptional?.Finish();
                    this._progressCB = null;
                }
            }
        }

        /// <summary>
        /// Compares collected instances with saved names by key. Example: saved {A, B}, collected
        /// {A, C}: C is added, A is updated only if the manager reports a change, and B is removed,
        /// giving counts 1, 0 or 1, and 1.
        /// </summary>
        private void AddAlarmInstancesToManager(Dictionary<string, IAlarmInstanceData> alarmInstances, Dictionary<string, string> alarmInstanceVariableOld)
        {
            int nAdded = 0;
            int nChanged = 0;
            int nDeleted = 0;
            // Fetched before the manager is opened; this step may itself write back the group with
            // a new internal ID.
            IAlarmGroupObject alarmGroup = this.CreateOrFindDefaultAlarmGroup();

            // Work with IAlarmInstanceManager instead of IAlarmConfigurationObject2
            // in order to have the original interface semantic and do not do every
            // update call an variable update correction
            IAlarmInstanceManager aimToModify = this.AlarmInstanceManagerToModify;
            // Null only when the configuration can't be opened for modification.
            if (aimToModify == null)
            {
                throw new InvalidOperationException(Strings.AlarmInstanceService_Exception_IAlarmConfigurationObject);
            }

            try
            {
                IAlarmConfigurationObject ac2ToModify = aimToModify.AlarmConfiguration;

                // Check if the to large number of latch variables has been (mis)configured.
                // If so, try to find the generated alarm group that contains the highest number of latch variables.
                // Adjust the NumberOfLatchVariables to this value.
                if (false == this.CheckMaximumNumberOfLatchVariable(aimToModify, alarmInstances))
                {
                    throw new InvalidOperationException(Strings.AlarmInstanceService_Exception_LatchVarChangedAborted);
                }

                // Built before the loop so that changed instances can look up the qualified name
                // of their template.
                Dictionary<IMetaObjectStub, string> dictAlarmTemplateNames = this.GetAlarmTemplateNamesDictionaryFromInstances(alarmInstances);
                // Names seen in this run; any saved name missing here is removed after the loop.
                HashSet<string> hashObservedInstances = new HashSet<string>();

                // If not an ongoing update cycle, the instances here should all 
                // be created and are not updated. Therefore bulk change them.
                IAlarmInstanceManager2 aim2ToModify = aimToModify as IAlarmInstanceManager2;
                // Bulk mode is used only when the manager implements IAlarmInstanceManager2; the
                // matching EndUpdate is in finally.
                if (aim2ToModify != null)
                {
                    aim2ToModify.BeginUpdate();
                }
                foreach (KeyValuePair<string, IAlarmInstanceData> instance in alarmInstances)
                {
                    // <Name, instance-pair>
                    IAlarmInstanceData aidSrc = instance.Value;
                    IMetaObjectStub agtAlarmInstance = aidSrc.AlarmGroupTemplate;
                    hashObservedInstances.Add(instance.Key);

                    // An instance name that was not saved before counts as new.
                    if (!alarmInstanceVariableOld.ContainsKey(instance.Key))
                    {
                        // The returned number is used as the row of the editor position for the
                        // message.
                        int number = aimToModify.AddAlarmInstance(
                            instance.Key,
                            agtAlarmInstance,
                            alarmGroup,
                            aidSrc.Create,
                            aidSrc.AlarmGroupTemplateBaseDefinition,
                            ac2ToModify);

                        // a message with position
                        EditorPosition re = this.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmsInstanceEditor, number, 0);
                        this.CreateAddedMessage(aidSrc, re, instance.Key);
                        nAdded++;
                    }
                    else
                    {
                        int alarmId;
                        // Returns true only when the stored instance differs; alarmId gives the
                        // row for the message position.
                        bool bChanged = aimToModify.UpdateAlarmInstance(instance.Key, agtAlarmInstance, aidSrc.AlarmGroupTemplateBaseDefinition, this._projectHandle, this._objectGuid, ac2ToModify, out alarmId);
                        if (bChanged)
                        {
                            // Update internal map for the matching
                            alarmInstanceVariableOld[instance.Key] = dictAlarmTemplateNames[agtAlarmInstance];

                            // a message with position
                            EditorPosition re = this.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmsInstanceEditor, alarmId, 0);
                            AlarmManagementMessageCategory.AddMessage(
                                string.Format(Strings.AlarmInstanceCheck_Information_Changed, instance.Key),
                                this._projectHandle,
                                this._objectGuid,
                                re,
                                Severity.Information);
                            nChanged++;
                        }
                    }
                }

                // remove the vanished instances (Remove old name -> overall NameGuid map)
                foreach (KeyValuePair<string, string> nameGuidPair in alarmInstanceVariableOld)
                {
                    // A saved name that was not collected in this run is removed, and its message
                    // uses the fixed position because it has no row any more.
                    if (!hashObservedInstances.Contains(nameGuidPair.Key))
                    {
                        aimToModify.RemoveAlarmInstance(nameGuidPair.Key);
                        AlarmManagementMessageCategory.AddMessage(
                            string.Format(Strings.AlarmInstanceCheck_Information_Remove, nameGuidPair.Key),
                            this._projectHandle,
                            this._objectGuid,
                            MessagePosition,
                            Severity.Information);
                        nDeleted++;
                    }
                }

                // Write a message with statistics
                AlarmManagementMessageCategory.AddMessage(
                    string.Format(Strings.AlarmInstanceCheck_Information_Count, nAdded, nChanged, nDeleted),
                    this._projectHandle,
                    this._objectGuid,
                    MessagePosition,
                    Severity.Information);
            }
            finally
            {
                // EndUpdate runs before the release, and both run even if the loop throws, so the
                // configuration is always written back and the cache cleared.
                IAlarmInstanceManager2 aim2ToModify = aimToModify as IAlarmInstanceManager2;
                if (aim2ToModify != null)
                {
                    aim2ToModify.EndUpdate();
                }
                // release object
                this.ReleaseModifiedAlarmConfigurationObject();
            }
        }

        /// <summary>
        /// Get Alarm Templates
        /// </summary>
        /// <param name="alarmInstances">alarm instances</param>
        /// <returns>distinct dictionary of alarm templates and the names of the alarm templates</returns>
        private Dictionary<IMetaObjectStub, string> GetAlarmTemplateNamesDictionaryFromInstances(Dictionary<string, IAlarmInstanceData> alarmInstances)
        {
            // Null templates are dropped and Distinct removes repeated stubs, since ToDictionary
            // would throw on a duplicate key. Each remaining stub maps to its template name
            // qualified with its library.
            return alarmInstances.Select(kvp => kvp.Value.AlarmGroupTemplate).Where(templ => templ != null).Distinct().ToDictionary
            (
                (alarmTemplate) => alarmTemplate,
                (alarmTemplate) => GetAlarmTemplateName(alarmTemplate)
            );
        }

        /// <summary>
        /// Get the AlarmGroupTemplate name, including library name
        /// </summary>
        /// <param name="mosAlarmGroupTemplate">Meta information for alarm group template</param>
        /// <returns>alarm group template name, including library name</returns>
        private string GetAlarmTemplateName(IMetaObjectStub mosAlarmGroupTemplate)
        {
            // Reads the template object and casts it to IAlarmGroupTemplateObject; the name is
            // qualified relative to the owning application.
            IAlarmGroupTemplateObject agt = (IAlarmGroupTemplateObject)APEnvironment.ObjectMgr.GetObjectToRead(mosAlarmGroupTemplate.ProjectHandle, mosAlarmGroupTemplate.ObjectGuid).Object;
            return AlarmCommon.GetQualifiedLibraryName(agt, this._projectHandle, this._appMos.ObjectGuid);
        }

        /// <summary>
        /// Returns the default alarm group of the configuration. When AlarmCommon flags that the
        /// group stands at internal ID 0 and its ID is indeed 0, the group is opened for
        /// modification, given the next ID from the configuration's counter, written back and
        /// re-read. Otherwise the group is returned unchanged, which may be null.
        /// </summary>
        private IAlarmGroupObject CreateOrFindDefaultAlarmGroup()
        {
            IAlarmGroupObject alarmGroup = AlarmCommon.GetDefaultAlarmInstanceAlarmGroupObject(this.AlarmConfigurationObjectToModify, out bool isAlarmGroupInternId0);

            // overwrite ID to 0 if no default alarm group was created / found during loading 
            if (isAlarmGroupInternId0 && alarmGroup != null && alarmGroup.InternalID == 0)
            {
                // Handle and guid are captured before modification so that the group can be read
                // again after SetObject.
                int pHAlarmGroup = ((IObject)alarmGroup).MetaObject.ProjectHandle;
                Guid gdAlarmGroup = ((IObject)alarmGroup).MetaObject.ObjectGuid;
                IMetaObject metaGroupModify = APEnvironment.ObjectMgr.GetObjectToModify(((IObject)alarmGroup).MetaObject);
                if (metaGroupModify?.Object is AlarmGroupObject agModified)
                {
                    agModified.InternalID = AlarmCommon.GetNextIdWithOverflowCheck(this.AlarmConfigurationObjectToModify);
                    APEnvironment.ObjectMgr.SetObject(metaGroupModify, true);
                    return this.GetAlarmGroupObjectToRead(pHAlarmGroup, gdAlarmGroup);
                }
            }
            return alarmGroup;
        }

        /// <summary>
        /// Returns null when the stub at this guid is not an alarm group type.
        /// </summary>
        private IAlarmGroupObject GetAlarmGroupObjectToRead(int projHandle, Guid gdAlarmGroup)
        {
            IMetaObjectStub groupLookup = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, gdAlarmGroup);
            if (typeof(IAlarmGroupObject).IsAssignableFrom(groupLookup.ObjectType))
            {
                return (IAlarmGroupObject)APEnvironment.ObjectMgr.GetObjectToRead(projHandle, gdAlarmGroup).Object;
            }
            return null;
        }

        /// <summary>
        /// Creates a new message about the addition of an alarm instance
        /// </summary>
        /// <param name="aid">Instance alarm data with information if there
        /// are more than one alarm group templates in the instance</param>
        /// <param name="position">position of the created alarm instance instance</param>
        /// <param name="alarmInstanceName">Name of this alarm instance</param>
        private void CreateAddedMessage(IAlarmInstanceData aid, EditorPosition position, string alarmInstanceName)
        {
            // Instances that have several alarm group templates get a Warning that wraps the
            // normal "added" text; all others get an Information message.
            IAlarmInstanceData2 aid2 = (IAlarmInstanceData2)aid;
            if (aid2 != null && aid2.MultipleAlarmGroupTemplates)
            {
                AlarmManagementMessageCategory.AddMessage(
                    string.Format(
                        Strings.AlarmInstanceCheck_Information_Added_WithAGTs,
                        string.Format(Strings.AlarmInstanceCheck_Information_Added, alarmInstanceName)),
                    this._projectHandle,
                    this._objectGuid,
                    position,
                    Severity.Warning);
            }
            else
            {
                AlarmManagementMessageCategory.AddMessage(
                    string.Format(Strings.AlarmInstanceCheck_Information_Added, alarmInstanceName),
                    this._projectHandle,
                    this._objectGuid,
                    position,
                    Severity.Information);
            }
        }

        /// <summary>
        /// Created on first use and kept for the life of the service.
        /// </summary>
        private IEditorPositionCalculator EditorPositionCalculator {
            get
            {
                if (this._editorPositionCalculator == null)
                {
                    this._editorPositionCalculator = new EditorPositionCalculator();
                }
                return this._editorPositionCalculator;
            }
        }

        private IAlarmGroupTemplateCollector AlarmGroupTemplateCollector {
            get
            {
                if (this._alarmGroupTemplateCollector == null)
                {
                    this._alarmGroupTemplateCollector = new Utilities.AlarmGroupTemplateCollector();
                }
                return this._alarmGroupTemplateCollector;
            }
        }

        /// <summary>
        /// Also extends the manager's class ID mapping with every alarm class the templates use.
        /// The latch maximum starts at the default and rises to the largest template count.
        /// Example: default 4, templates needing 3 and 7, manager at 5: 7 exceeds both, so the
        /// options decide. With the manager at 8, the else branch sets it to 7, which lowers it.
        /// </summary>
        private bool CheckMaximumNumberOfLatchVariable(IAlarmInstanceManager aim, Dictionary<string, IAlarmInstanceData> alarmInstances)
        {
            // First adds every alarm class object of the configuration, then the loop adds classes
            // referenced by the templates' alarms.
            this.UpdateAlarmClassIdMapping(aim, this._objectGuid);
            Dictionary<string, int> alarmClassesToIdMap = aim.AlarmClassIdMapping;

            int maximumNumberOfLatchVariables = AlarmCommon.GetDefaultNumberLatchVars();
            foreach (KeyValuePair<string, IAlarmInstanceData> kvp in alarmInstances)
            {
                IMetaObjectStub mosAlarmGroupTemplate = kvp.Value.AlarmGroupTemplate;
                IAlarmGroupTemplateObject alarmGroupTemplate = (IAlarmGroupTemplateObject)APEnvironment.ObjectMgr.GetObjectToRead(mosAlarmGroupTemplate.ProjectHandle, mosAlarmGroupTemplate.ObjectGuid).Object;
                this.AddAlarmClassesToIdMapping(alarmGroupTemplate, alarmClassesToIdMap, this.AlarmGroupTemplateCollector, aim.AlarmConfiguration);
                int dummy;
                // The second output of the count is not used here.
                maximumNumberOfLatchVariables = Math.Max(maximumNumberOfLatchVariables, AlarmCommon.CountLatchVariablesForAlarmGroup(alarmGroupTemplate, out dummy));
            }

            // The extended mapping is written back to the manager before any early return below.
            aim.AlarmClassIdMapping = alarmClassesToIdMap;

            if (maximumNumberOfLatchVariables > AlarmCommon.GetDefaultNumberLatchVars() &&
                maximumNumberOfLatchVariables > aim.MaximumNumberOfLatchVariables)
            {
                // SilentLatchVarChange accepts the change. PromptForLatchVarChange asks a Yes/No
                // question that defaults to No. Any other option refuses the change.
                if (this._eInstanceAlarmOptions == EInstanceAlarmOptions.SilentLatchVarChange ||
                    (this._eInstanceAlarmOptions == EInstanceAlarmOptions.PromptForLatchVarChange &&
                        PromptResult.Yes == APEnvironment.MessageService.Prompt(
                            Strings.ChangeMaximumNumberOfLatchVariables_Message,
                            PromptChoice.YesNo,
                            PromptResult.No,
                            "ChangeMaximumNumberOfLatchVariables_Message")))
                {
                    aim.MaximumNumberOfLatchVariables = maximumNumberOfLatchVariables;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // At or below the default, or not above the current maximum: the value is set
                // without asking, even if that lowers it.
                aim.MaximumNumberOfLatchVariables = maximumNumberOfLatchVariables;
            }

            return true;
        }

        /// <summary>
        /// Keys are class names, prefixed with the placeholder and a dot when the placeholder is
        /// not empty; for example, placeholder "P" and class "Err" give "P.Err". Existing keys keep
        /// their ID, and new keys take the next ID from the configuration's counter. Uses
        /// _projectHandle, so an entry point must have set it first.
        /// </summary>
        public void UpdateAlarmClassIdMapping(IAlarmInstanceManager aimToModify, Guid alarmConfigurationGuid)
        {
            Dictionary<string, int> alarmClassIdMapping = aimToModify.AlarmClassIdMapping;
            IAlarmConfigurationObject acToModify = aimToModify.AlarmConfiguration;
            IAlarmGroupTemplateCollector templateCollector = this.AlarmGroupTemplateCollector;
            if (alarmClassIdMapping == null)
            {
                alarmClassIdMapping = new Dictionary<string, int>();
            }
            foreach (IMetaObjectStub mosClass in templateCollector.GetAllAlarmClassObject(this._projectHandle, alarmConfigurationGuid))
            {
                string placeholder = templateCollector.GetPlaceholder(mosClass);
                string classKey = mosClass.Name;
                if (!string.IsNullOrEmpty(placeholder))
                {
                    classKey = string.Format("{0}.{1}", placeholder, classKey);
                }
                if (!alarmClassIdMapping.ContainsKey(classKey))
                {
                    alarmClassIdMapping.Add(classKey, (int)templateCollector.GetNextIdWithOverflowCheck(acToModify));
                }
            }
            aimToModify.AlarmClassIdMapping = alarmClassIdMapping;
        }

        /// <summary>
        /// Only templates that also implement IAlarmGroupObject4 are scanned, and only alarms
        /// implementing IAlarm4 with a non-empty full class name that is not yet mapped get a new
        /// ID.
        /// </summary>
        private void AddAlarmClassesToIdMapping(IAlarmGroupTemplateObject alarmGroupTemplate, Dictionary<string, int> alarmClassIdMapping, IAlarmGroupTemplateCollector templateCollector, IAlarmConfigurationObject alarmConfig)
        {
            IAlarmGroupObject4 alarmGroup = alarmGroupTemplate as IAlarmGroupObject4;
            if (alarmGroup != null)
            {
                foreach (IAlarm alarm in alarmGroup.AlarmsFast)
                {
                    IAlarm4 alarm2 = alarm as IAlarm4;
                    if (alarm2 != null && !string.IsNullOrEmpty(alarm2.FullAlarmClassName) && !alarmClassIdMapping.ContainsKey(alarm2.FullAlarmClassName))
                    {
                        alarmClassIdMapping.Add(alarm2.FullAlarmClassName, (int)templateCollector.GetNextIdWithOverflowCheck(alarmConfig));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the flag and releases the configuration right away, so the flag is stored and the
        /// cache is empty for the read-only steps that follow.
        /// </summary>
        private bool SetUpdatingAlarmInstances(bool bUpdate)
        {
            IAlarmInstanceManager aim = this.AlarmInstanceManagerToModify;
            if (aim == null)
            {
                return false;
            }

            aim.UpdatingAlarmInstances = bUpdate;

            // release object
            this.ReleaseModifiedAlarmConfigurationObject();
            return true;
        }

        /// <summary>
        /// Opens the configuration for modification through the cached property and creates an
        /// instance manager when none exists; returns null when the configuration can't be opened.
        /// </summary>
        private IAlarmInstanceManager AlarmInstanceManagerToModify {
            get {
                IAlarmConfigurationObject3 acToModify = this.AlarmConfigurationObjectToModify;
                if (acToModify == null)
                {
                    return null;
                }

                IAlarmInstanceManager aim = acToModify.AlarmInstanceManager;
                if (aim == null)
                {
                    aim = acToModify.CreateAlarmInstanceManager();
                }

                return aim;
            }
        }

        /// <summary>
        /// Same lookup on a freshly read copy, which also creates a manager on that copy when none
        /// exists.
        /// </summary>
        private IAlarmInstanceManager AlarmInstanceManagerToRead {
            get {
                IAlarmConfigurationObject3 ac2ToRead = this.AlarmConfigurationObjectToRead;
                if (ac2ToRead == null)
                {
                    return null;
                }

                IAlarmInstanceManager aim = ac2ToRead.AlarmInstanceManager;
                if (aim == null)
                {
                    aim = ac2ToRead.CreateAlarmInstanceManager();
                }

                return aim;
            }
        }

        /// <summary>
        /// GetObjectToModify is called again only after a release or when the previous call
        /// returned null.
        /// </summary>
        private IAlarmConfigurationObject3 AlarmConfigurationObjectToModify {
            get {
                if (this._moAlarmConfigurationToModify == null)
                {
                    this._moAlarmConfigurationToModify = APEnvironment.ObjectMgr.GetObjectToModify(this._projectHandle, this._objectGuid);
                }
                if (this._moAlarmConfigurationToModify == null)
                {
                    return null;
                }

                return (IAlarmConfigurationObject3)this._moAlarmConfigurationToModify.Object;
            }
        }

        /// <summary>
        /// SetObject with true stores the changes; clearing the field makes the next access reopen
        /// the object.
        /// </summary>
        private void ReleaseModifiedAlarmConfigurationObject()
        {
            if (this._moAlarmConfigurationToModify != null)
            {
                APEnvironment.ObjectMgr.SetObject(this._moAlarmConfigurationToModify, true);
                this._moAlarmConfigurationToModify = null;
            }
        }

        /// <summary>
        /// Runs without the plausibility check, the compile-context collection and the updating
        /// flag; the instances come from the caller, and progress is handled inside
        /// UpdateAllAlarmInstances.
        /// </summary>
        public void UpdateAlarmInstance(int projectHandle, Guid objectGuid, Dictionary<string, IAlarmInstanceData> alarmInstances, EInstanceAlarmOptions instanceAlarmOptions)
        {
            this._projectHandle = projectHandle;
            this._objectGuid = objectGuid;
            this._eInstanceAlarmOptions = instanceAlarmOptions;
            this._appMos = APEnvironment.ObjectMgrUtilities.FindOwningObject(this._projectHandle, this._objectGuid, typeof(IApplicationObject));
            Dictionary<string, string> alarmInstanceVariableOld = AlarmCommon.CollectLatestSavedAlarmInstances(this.AlarmInstanceManagerToRead, this._projectHandle, this._objectGuid, this._appMos.ObjectGuid);
            this.UpdateAllAlarmInstances(alarmInstances, alarmInstanceVariableOld);
        }

        /// <summary>
        /// Reads the object anew on every access, with no caching.
        /// </summary>
        private IAlarmConfigurationObject3 AlarmConfigurationObjectToRead {
            get {
                IMetaObject moAlarmConfig = APEnvironment.ObjectMgr.GetObjectToRead(this._projectHandle, this._objectGuid);
                if (moAlarmConfig == null)
                {
                    return null;
                }
                return (IAlarmConfigurationObject3)moAlarmConfig.Object;
            }
        }
    }
}
