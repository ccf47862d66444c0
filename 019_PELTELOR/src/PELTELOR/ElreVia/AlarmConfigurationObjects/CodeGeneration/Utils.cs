using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Reflection;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Compression.Checksums;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    static partial class Utils
    {
        /// <summary>
        /// Created lazily on first access and then shared by all callers; there is no locking, so
        /// first use is expected on a single thread.
        /// </summary>
        private static IEditorPositionCalculator2 s_editorPositionCalculator = null;

        internal static IEditorPositionCalculator2 EditorPositionCalculator
        {
            get
            {
                if (null == s_editorPositionCalculator)
                {
                    s_editorPositionCalculator = new EditorPositionCalculator();
                }
                return s_editorPositionCalculator;
            }
        }

        /// <summary>
        /// Build precompile error pragma.
        /// </summary>
        /// <param name="stErrMsg">add this to pragma</param>
        /// <returns>error pragma</returns>
        internal static string GetPrecompileErrorPragma(string stErrMsg)
        {
            return String.Concat("{error '", stErrMsg, "'}\n");
        }

        /// <summary>
        /// Build compile error pragma.
        /// </summary>
        /// <param name="stErrMsg">add this to compile error pragma</param>
        /// <returns>compile error pragma</returns>
        internal static string GetCompileErrorPragma(string stErrMsg)
        {
            return String.Concat("{error '", stErrMsg, "' show_compile}\n");
        }

        /// <summary>
        /// Build compile warning pragma.
        /// </summary>
        /// <param name="stErrMsg">add this to compile warning pragma</param>
        /// <returns>compile warning pragma</returns>
        internal static string GetCompileWarningPragma(string stErrMsg)
        {
            return String.Concat("{warning '", stErrMsg, "' show_compile}\n");
        }

        /// <summary>
        /// Determines the PRAGMA line to specify the world infos for a given editor position.
        /// 
        /// Note: The line starts with a TAB and ends without a line break (TAB+{p##}).
        /// </summary>
        /// <param name="editorPosition">The editor position.</param>
        internal static string GetErrorPositionPragma(EditorPosition editorPosition)
        {
            return String.Format("\t{{p {0}}}", (long)editorPosition);
        }

        /// <summary>
        /// Determines the PRAGMA line to specify the world infos for a given editor position.
        /// 
        /// Note: The line starts with a TAB and ends without a line break (TAB+{p##}).
        /// </summary>
        /// <param name="lEditorPosition">The editor position.</param>
        internal static string GetErrorPositionPragma(string stMessageGuidPragma, Int64 lEditorPosition)
        {
            if (CompilerVersions.GE_V35_5)
                return GetErrorPositionPragma((EditorPosition)lEditorPosition);

            return stMessageGuidPragma + GetErrorPositionPragma((EditorPosition)lEditorPosition);
        }

        /// <summary>
        /// Determines the PRAGMA line to specify the world infos for a given alarm column and row.
        /// 
        /// Note: The line starts with a TAB and ends without a line break (TAB+{p##}).
        /// </summary>
        /// <param name="alarm">The alarm.</param>
        /// <param name="column">The column.</param>
        internal static string GetErrorPositionPragma(IAlarm alarm, AlarmProperty column)
        {
            int iColIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(column);
            // A negative index means the column has no table definition, so the position falls
            // back to column 0 rather than an invalid byte cast.
            if (0 > iColIndex)
                iColIndex = 0; // no definition found: we take the first column

            // The alarm is identified by the hash code of its ID and the column is narrowed to a
            // byte, so this only works for column indexes below 256.
            return GetErrorPositionPragma(EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, alarm.ID.GetHashCode(), (byte)iColIndex));
        }

        /// <summary>
        /// Add a method declaration and its implementation to the xml datastream
        /// </summary>
        internal static void AddMethodImplementation(string stImplementation, XmlTextWriter xmlwriter, List<List<string>> codeTables)
        {
            xmlwriter.WriteStartElement(PELTELOR.ElreVia.Core.LanguageModel.MetaConstants.LM_BODY);

            // Without code tables the body is written inline; with code tables the body element
            // just stores the index of a new single-entry table. That index is the table count
            // before the add, so it equals the position of the new entry.
            if (codeTables == null)
            {
                xmlwriter.WriteRaw(stImplementation);
            }
            else
            {
                xmlwriter.WriteAttributeString(PELTELOR.ElreVia.Core.LanguageModel.MetaConstants.LM_STRING_TABLE_REFERENCE, codeTables.Count.ToString());
                List<string> stringTable = new List<string>();
                stringTable.Add(stImplementation);
                codeTables.Add(stringTable);
            }
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Gets the count for latch variables from alarm group (>= 2)
        /// </summary>
        internal static int GetCountLatchVariables(IAlarmGroupObject6 alarmGroup)
        {
            // The count is always computed first, but when the group has no alarms and a previous
            // count is known, that previous count wins so the latch layout stays stable.
            int iCountLatchVars = alarmGroup.AlarmsFast != null ? GetCountLatchVariables(alarmGroup.AlarmsFast) : AlarmsLatched.MIN_LATCH_VARS;

            // if there are no alarms just take over the count from preceding version
            if (alarmGroup.AlarmsFast != null && !alarmGroup.AlarmsFast.Any() && alarmGroup.PrevLatchVarCount > 0)
                return alarmGroup.PrevLatchVarCount;

            return iCountLatchVars;
        }

        internal static int GetCountLatchVariables(IEnumerable<IAlarm> alarms)
        {
            // The count starts at the minimum, so the result never drops below it even for an
            // empty sequence. Alarms that do not implement IAlarm3 do not contribute.
            int iCountLatchVars = AlarmsLatched.MIN_LATCH_VARS;
            foreach (IAlarm alarm in alarms)
            {
                IAlarm3 alarm3 = alarm as IAlarm3;
                if (alarm3 != null)
                {
                    iCountLatchVars = Math.Max(iCountLatchVars, alarm3.CountLatchVariables);
                }
            }

            return iCountLatchVars;
        }

        internal static string AttributeNoPrecompileChecks
        {
            get
            {
                string attrib = string.Empty;
                // On older compilers this attribute is an empty string, so callers can concatenate
                // it unconditionally.
                if (CompilerVersions.GE_V35_8)
                    attrib = string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS);

                return attrib;
            }
        }

        internal static string AttributeGeneratedAddFlags(SignatureFlag additionalFlags)
        {
            // The signature flag always includes NO_SYMBOLS OR'ed with the extra flags, and the
            // POU is always flagged as a template.
            return string.Format("{{attribute 'qualified_only'}} {{attribute '{0}' := '{1}'}} {{attribute '{2}' := '{3}'}}", 
                                  CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, (long)SignatureFlag.NO_SYMBOLS | (long)additionalFlags, 
                                  CompileAttributes.ATTRIBUTE_POU_FLAG, (long)PouFlag.TEMPLATE);
        }

        internal static string AttributeNoAnalysis
        {
            get { return "{attribute 'no-analysis'}"; }
        }

        internal static string AttributeGenerated
        {
            get { return AttributeGeneratedAddFlags((SignatureFlag)0); }
        }

        internal static string AttributeCompileAlways
        {
            get { return "{attribute 'qualified_only'}" + string.Format(" {{attribute '{0}'}} ", CompileAttributes.ATTRIBUTE_LINK_ALWAYS); }
        }

        internal static string AttributeNoCopy
        {
            get { return string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_COPY); }
        }

        internal static string AttributeNoRelinkCode
        {
            get { return string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_RELINK_CODE); }
        }

        internal static string AttributeToplevel
        {
            get { return string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, (long)SignatureFlag.TOPLEVEL); }
        }

        internal static string AttributeAllowAddRemoveSignature
        {
            get { return string.Format("{{attribute '{0}' := '1'}}", CompileAttributes.ALLOW_ADD_OR_REMOVE__SIGNATURE_ATTRIBUTE); }
        }

        internal static string AttributeHide
        {
            get { return "{attribute '" + CompileAttributes.ATTRIBUTE_HIDE + "'}"; }
        }

        internal static void AddExpression(List<string> lstExpressions, string stExpression, EKindOfLiteral eWhichKindOfLiteralPossible)
        {
            if (string.IsNullOrEmpty(stExpression))
                return;

            // On compilers that support it, an expression that is only a literal of the given kind
            // is dropped: true/false for yes/no, or an integer for numeric. Any other kind keeps
            // every expression.
            if (CompilerVersions.GE_V35_10_10)// no TRUE AND FALSE conditions
            {
                bool bOK = false;
                if (eWhichKindOfLiteralPossible == EKindOfLiteral.Bool)
                {
                    bool boolExpression;
                    bOK = Boolean.TryParse(stExpression, out boolExpression);
                }
                else if (eWhichKindOfLiteralPossible == EKindOfLiteral.Numeric)
                {
                    long longExpression;
                    bOK = Int64.TryParse(stExpression, out longExpression);
                }

                // bOK is true only when the expression parsed as a plain literal; anything that
                // fails to parse is real code and is kept.
                if (!bOK)
                {
                    lstExpressions.Add(stExpression);
                }
            }
            else
            {
                lstExpressions.Add(stExpression);
            }
        }

        internal static long CalculateObjectContentCRC(AlarmConfigurationChildObject obj)
        {
            if (obj != null)
            {
                Crc32 crc32 = new Crc32();

                // Combines the content checksum with the object name, so renaming an object
                // changes the CRC even when its content is unchanged. A null object yields 0.
                long lChecksumContent = ChecksumTools.ObjectContentChecksum.CalculateObjectChecksum(obj, APEnvironment.CreateBinaryArchiveWriter(), null);

                crc32.Update(BitConverter.GetBytes(lChecksumContent));
                crc32.Update(Encoding.UTF8.GetBytes(obj.MetaObject.Name));

                return crc32.Value;
            }

            return 0;
        }

        internal static string DummyChecksumVariable(AlarmConfigurationChildObject obj)
        {
            // The variable name carries the CRC, so any content or name change alters the
            // generated declaration and the compiler sees a change.
            return "\r\ndummyVar_" + CalculateObjectContentCRC(obj) + " : BOOL;";
        }


    }

    /// <summary>
    /// Class AlarmConfigPutLanguageModelScheduler
    /// </summary>
    static class AlarmConfigPutLanguageModelScheduler
    {
        /// <summary>
        /// The already scheduled
        /// </summary>
        private static bool _alreadyScheduled;

        /// <summary>
        /// The during clear all
        /// </summary>
        private static bool _duringClearAll;

        #region Public interface

        /// <summary>
        /// Notifies the before clear all.
        /// </summary>
        internal static void NotifyBeforeClearAll()
        {
            _duringClearAll = true;
        }

        /// <summary>
        /// Notifies the after clear all.
        /// </summary>
        internal static void NotifyAfterClearAll()
        {
            _duringClearAll = false;
        }

        #endregion

        /// <summary>
        /// Schedules the alarm configuration put licensing language model.
        /// </summary>
        static internal void ScheduleAlarmConfigPutLicensingLanguageModel()
        {
            // While everything is being cleared, no refresh is queued at all.
            if (_duringClearAll)
                return;

            // At most one refresh is pending at a time; further requests are merged into the one
            // already queued on the primary thread.
            if (!_alreadyScheduled)
            {
                _alreadyScheduled = true;

                APEnvironment.Engine.InvokeInPrimaryThread(
                    new Action(delegate
                    {
                        PutLicensingLanguageModel();
                    }), new object[0], true);
            }
        }


        /// <summary>
        /// Puts the licensing language model.
        /// </summary>
        static private void PutLicensingLanguageModel()
        {
            // The flag is reset before the work runs, so requests arriving during this pass queue
            // a new pass rather than being lost.
            _alreadyScheduled = false;

            // Checked again here, because clearing may have started after the call was queued.
            if (_duringClearAll)
                return;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gd);
                    // Only the lightweight stub is inspected first; the full object is read only
                    // for alarm configuration types.
                    if (typeof(AlarmConfigurationObject).IsAssignableFrom((Type)stub.ObjectType))
                    {
                        AlarmConfigurationObject alarmConfigurationObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gd).Object as AlarmConfigurationObject;
                        if (alarmConfigurationObject != null)
                            alarmConfigurationObject.PutLicensingLanguageModel();
                    }
                }
            }
        }
    }

    static class AlarmConfigDeferredLanguageModelProcessor
    {
        private static int ProjectHandle
        {
            get
            {
                // This throws if there is no primary project, so UpdateLanguageModels must only
                // run while a project is open.
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        private static List<Guid> alarmConfigsToUpdate;

        public static void RegisterForDelayedLanguageModel(IMetaObject alarmConfiguration)
        {
            if (alarmConfigsToUpdate == null)
                alarmConfigsToUpdate = new List<Guid>();
            // Each configuration is queued at most once, no matter how often it is registered.
            if (!alarmConfigsToUpdate.Contains(alarmConfiguration.ObjectGuid))
                alarmConfigsToUpdate.Add(alarmConfiguration.ObjectGuid);
        }

        public static void UpdateLanguageModels()
        {
            if (alarmConfigsToUpdate == null)
                return;

            foreach (Guid gd in alarmConfigsToUpdate)
            {
                IAlarmConfigurationObject alarmConfiguration = AlarmCommon.GetObject<IAlarmConfigurationObject>(ProjectHandle, gd);

                if (alarmConfiguration != null)
                    UpdateAlarmConfigurationLanguageModel(alarmConfiguration);
            }
            // The list is emptied only after every entry has been processed; entries whose object
            // can no longer be found are simply dropped.
            alarmConfigsToUpdate.Clear();
        }

        private static void UpdateAlarmConfigurationLanguageModel(IAlarmConfigurationObject alarmConfiguration)
        {
            //After loading a project and either using the EventWizard or dynamically adding an Alarm via 
            //AlarmConfiguration.Alarms.AddAlarms the language model isn't updated because the Application contains
            //no compile context.
            //Here the language-model is updated over the existing compile context. So that the EventWizard 
            //and AlarmConfiguration.Alarms.AddAlarms work after loading the project without any additional steps.

            IMetaObject moAppl = GetParentApplicationObject(alarmConfiguration.MetaObject);

            // Without a parent application, the lookup uses Guid.Empty; if there is no precompile
            // context, nothing is updated.
            IPreCompileContext14 preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(moAppl == null ? Guid.Empty : moAppl.ObjectGuid) as IPreCompileContext14;

            if (preCompileContext != null)
            {
                var signatures = preCompileContext.GetAllSignaturesFlat().Where(s => s.LibraryPath == string.Empty) //! NOT FROM LIBRARY
                                                                    .Where(s => s.OrgName == GlobalReferences.OBJECTNAME_ALARM_CONFIGURATION);

                // The model is rebuilt when no local signature for the configuration exists yet,
                // or when an existing one is excluded from active-object updates.
                if (!signatures.Any() || signatures.Any(s => s.GetFlag(SignatureFlag.NO_ACTIVEOBJECT_UPDATES)))
                {
                    // The old model is removed before the new one is put, so it is not registered
                    // twice.
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(alarmConfiguration.MetaObject.ProjectHandle, alarmConfiguration.MetaObject.ObjectGuid);
                    APEnvironment.LanguageModelMgr.PutLanguageModel(alarmConfiguration, false);
                }
            }
        }

        private static IMetaObject GetParentApplicationObject(IMetaObject metaObject)
        {
            // Only the direct parent is checked; a configuration nested deeper than directly under
            // an application gets null.
            if ((metaObject == null) || (metaObject.ParentObjectGuid == Guid.Empty))
                return null;

            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);

            if ((stub != null) && (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(stub.ObjectType)))
                return APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, metaObject.ParentObjectGuid);

            return null;
        }

        public static bool DeferLanguageModelProvision(PELTELOR.ElreVia.Core.Objects.IMetaObject moAlarmConfig)
        {
            PELTELOR.ElreVia.Core.Objects.IObjectManager2 objMgr = APEnvironment.ObjectMgr;

            if (objMgr != null)
            {
                foreach (Guid gd in moAlarmConfig.SubObjectGuids)
                {
                    // Provision is deferred as soon as any single sub-object is not yet loaded.
                    // With no object manager, or no sub-objects, nothing is deferred.
                    if (!objMgr.IsObjectLoaded(moAlarmConfig.ProjectHandle, gd))
                        return true;
                }
            }
            return false;
        }


    }

}
