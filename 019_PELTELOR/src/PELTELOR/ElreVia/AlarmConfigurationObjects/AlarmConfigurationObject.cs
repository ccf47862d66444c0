using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities;
using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// This is the alarm configuration object that represents the root of all alarm objects and the root for alarm 
    /// configuration storage.
    /// </summary>
    [TypeGuid("{C0A56CE5-14A3-4757-AC56-3EAB44C974B3}")]
    [StorageVersion("3.4.3.0")]
    public class AlarmConfigurationObject : AlarmConfigurationChildObject, IAlarmConfigurationObject5, IAlarmConfigurationObject4, IAlarmConfigurationObject3, IAlarmConfigurationObject2, IAlarmConfigurationObject
    {

        /// <summary>
        /// Stores the language model data of this alarm configuration
        /// 
        /// Since 3.4.3.0 the language model data is a child object itself
        /// </summary>
        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private AlarmConfigurationLanguageModelData _alarmConfigurationLanguageModelData = new AlarmConfigurationLanguageModelData();

        /// <summary>
        /// Internal implementation of UniqueIdGenerator.
        /// </summary>
        private ChildElementUniqueIdGenerator _idGen = new ChildElementUniqueIdGenerator();

        /// <summary>
        /// Manager for alarm instances
        /// </summary>
        [DefaultSerialization("AlarmInstance")]
        [StorageVersion("4.5.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Utilities.AlarmInstanceManager _aim;

        /// <summary>
        /// Indicates whether alarm sets have global id or local ID.
        /// </summary>
        [DefaultSerialization("GlobalUniqueAlarmIds")]
        [StorageVersion("4.5.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _bGlobalUniqueAlarmIds = false;

        /// <summary>
        /// Indicates whether global alarm set ids overflow.
        /// UInt16.MaxValue or UInt32.MaxValue depending on <see cref="GlobalUniqueAlarmIds"/>.
        /// </summary>
        [DefaultSerialization("IdGenOverflow")]
        [StorageVersion("4.5.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _bIdGenOverflow = false;

        /// <summary>
        /// This flag is set in before compile event.
        /// </summary>
        private bool _bInBeforeCompile;
        
        /// <summary>
        /// This flag is set in <see cref="PutLicensingLanguageModel"/>
        /// </summary>
        private bool _bInPuttingLicensingLanguageModel;

        /// <summary>
        /// Default value for the cycle time of the storage task in ms.
        /// Has to be multiple of 1ms.
        /// </summary>
        internal const int STORAGE_TASK_DEFAULT_INTERVAL = 500;

        /// <summary>
        /// Default value for the priority of the storage task.
        /// </summary>
        internal const int STORAGE_TASK_DEFAULT_PRIORITY = 31; // medium priority in visu is 30


        /// <summary>
        /// flag that indicates whether the storage task for alarm storage memory is active
        /// </summary>
        [DefaultSerialization("StorageTaskActive")]
        [StorageVersion("4.6.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _storageTaskActive = false;

        /// <summary>
        /// cycle time of the task for alarm storage in ms
        /// </summary>
        [DefaultSerialization("StorageTaskInterval")]
        [StorageVersion("4.6.0.0")]
        [StorageDefaultValue(STORAGE_TASK_DEFAULT_INTERVAL)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private int _storageTaskInterval = STORAGE_TASK_DEFAULT_INTERVAL;

        /// <summary>
        /// priority of the storage task
        /// </summary>
        [DefaultSerialization("StorageTaskPriority")]
        [StorageVersion("4.6.0.0")]
        [StorageDefaultValue(STORAGE_TASK_DEFAULT_PRIORITY)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private int _storageTaskPriority = STORAGE_TASK_DEFAULT_PRIORITY;

        /// <summary>
        /// should the proxy variable of an alarm instance only containing inactive states be changed to normal 
        /// at next scan
        /// </summary>
        [DefaultSerialization("ChangeStateToNormal")]
        [StorageVersion("4.6.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _changeStateToNormal = false;

        /// <summary>
        /// should inactive transition of alarm without acknowledgment alarm state 4 be given a timestamp
        /// </summary>
        [DefaultSerialization("AssignInactiveTimestamps")]
        [StorageVersion("4.6.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _assignInactiveTimestamps = false;


        /// <summary>
        /// should only finally completed alarms where both active and inactive timestamps are filled be stored
        /// </summary>
        [DefaultSerialization("StoreOnlyCompletedAlarms")]
        [StorageVersion("4.9.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _storeOnlyCompletedAlarms = false;

        /// <summary>
        /// constructor
        /// </summary>
        public AlarmConfigurationObject()
        {
        }

        /// <summary>
        /// See <see cref="IAlarmConfigurationObject5.GlobalUniqueAlarmIds"/>.
        /// </summary>
        public bool GlobalUniqueAlarmIds
        {
            get { 
                return _bGlobalUniqueAlarmIds;
            }
            set {
                _bGlobalUniqueAlarmIds = value;
            }
        }

        /// <summary>
        /// See <see cref="IAlarmConfigurationObject5.IdGenOverflow"/>.
        /// </summary>
        public bool IdGenOverflow
        {
            get
            {
                return _bIdGenOverflow;
            }
            set
            {
                _bIdGenOverflow = value;
            }
        }
        #region alarm configuration description


        /// <summary>
        /// add alarm class to xml description
        /// </summary>
        /// <param name="xmlwriter">xml writer</param>
        /// <param name="alarmClass">alarm class</param>
        private void AddAlarmClass( XmlTextWriter xmlwriter, IAlarmClassObject alarmClass )
        {
            if (alarmClass != null)
            {
                xmlwriter.WriteStartElement("alarmclass");
                xmlwriter.WriteAttributeString("name", alarmClass.MetaObject.Name);
                // The priority is written as an unsigned number.
                xmlwriter.WriteAttributeString("priority", XmlConvert.ToString((uint) alarmClass.Priority ));
                xmlwriter.WriteEndElement();
            }
        }


        /// <summary>
        /// add alarm group to xml description
        /// </summary>
        /// <param name="xmlwriter">xml writer</param>
        /// <param name="alarmGroup">alarm group</param>
        private void AddAlarmGroup( XmlTextWriter xmlwriter, IAlarmGroupObject alarmGroup )
        {
            if (alarmGroup != null)
            {
                xmlwriter.WriteStartElement("alarmgroup");
                xmlwriter.WriteAttributeString("name", alarmGroup.MetaObject.Name);
                int nAlarmCount = 0;
                IAlarm[] alarms = alarmGroup.Alarms;
                if (alarms != null)
                {
                    nAlarmCount = alarms.Length;
                }
                xmlwriter.WriteAttributeString("countalarms", XmlConvert.ToString(nAlarmCount));
                // use empty string as default for text list name, since this enables the generation of empty attribute in the alarm description
                string stTextListName = String.Empty;
                // A group whose text list cannot be resolved keeps the empty name instead of
                // failing the whole description.
                try
                {
                    stTextListName = alarmGroup.TextList.MetaObject.Name;
                }
                catch ( TextListNotFoundException )
                {
                    // TextList ptr of alarm group is not set -> no text for alarm group
                }
                xmlwriter.WriteAttributeString("textlist", stTextListName);
                xmlwriter.WriteEndElement();
            }
        }


        /// <summary>
        /// get alarm configuration description, stored in xml format in a string
        /// </summary>
        /// <returns>xml string of the alarm configuration</returns>
        public string GetAlarmConfigurationDescription()
        {
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter xmlwriter = new XmlTextWriter(stringWriter);

            xmlwriter.WriteStartElement("alarmconfiguration");
            string name = String.Empty;
            Guid projectHandle = Guid.Empty;
            // Without an owning application, the application attribute is written as an empty
            // string.
            IMetaObjectStub apl = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, typeof(IApplicationObject));
            if ( null != apl )
            {
                name = apl.Name;
                projectHandle = apl.ObjectGuid;
            }
            xmlwriter.WriteAttributeString("application", name);
            xmlwriter.WriteAttributeString("version", XmlConvert.ToString(1));

            // get list of all alarm groups
            List<IObject> alarmGroups = APEnvironment.ObjectMgrUtilities.GetAllObjects(MetaObject.ProjectHandle, typeof(IAlarmGroupObject), MetaObject.ObjectGuid);
            // get list of all alarm classes
            List<IObject> alarmClasses = APEnvironment.ObjectMgrUtilities.GetAllObjects(MetaObject.ProjectHandle, typeof(IAlarmClassObject), MetaObject.ObjectGuid);

            // add alarm classes to xml
            if (alarmClasses != null && 0 < alarmClasses.Count)
            {
                xmlwriter.WriteStartElement("alarmclasses");
                foreach(IObject iObj in alarmClasses)
                {
                    AddAlarmClass( xmlwriter, iObj as IAlarmClassObject );
                }
                xmlwriter.WriteEndElement();
            }

            // add alarm groups to xml
            if (alarmGroups != null && 0 < alarmGroups.Count)
            {
                // Both counts are computed, and written, only when at least one alarm group
                // exists.
                int iCountLatchVariables = 0;
                int iCountMessages = 0;
                // count latch variables used
                GetNumberOfLatchVariablesAndMessages(out iCountLatchVariables, out iCountMessages);
                xmlwriter.WriteStartElement("alarmgroups");
                xmlwriter.WriteAttributeString("countlatchvars", XmlConvert.ToString(iCountLatchVariables));
                xmlwriter.WriteAttributeString("countmessages", XmlConvert.ToString(iCountMessages));
                foreach(IObject iObj in alarmGroups)
                {
                    AddAlarmGroup( xmlwriter, iObj as IAlarmGroupObject );
                }
                xmlwriter.WriteEndElement();
            }

            // A null result writes no referencedimages element. An empty collection still writes
            // the element, with no content.
            ICollection<IReferencedImagePool> referencedImagePools = GetImagePoolsReferencedByDisplayOptions();
            if (null != referencedImagePools)
            {
                xmlwriter.WriteStartElement("referencedimages");
                // Each entry is cast to ReferencedImagePool, so an item of any other
                // IReferencedImagePool type throws here.
                foreach (ReferencedImagePool refPool in referencedImagePools)
                {
                    xmlwriter.WriteStartElement("imagepool");
                    xmlwriter.WriteAttributeString("name", refPool.ImagePoolName);
                    foreach (ImagePoolItemDescription refItem in refPool.ImagePoolItems)
                    {
                        xmlwriter.WriteStartElement("image");
                        xmlwriter.WriteAttributeString("id", refItem.ImageID);
                        xmlwriter.WriteAttributeString("filename", refItem.FileName);
                        xmlwriter.WriteEndElement();
                    }
                    xmlwriter.WriteEndElement();
                }
                xmlwriter.WriteEndElement();
            }

            ICollection<IAlarmFontDescription> fonts = GetFontsOfDisplayOptions();
            // The same rule applies here: null omits the fonts element, while an empty collection
            // writes an empty one.
            if (null != fonts)
            {
                xmlwriter.WriteStartElement("fonts");
                foreach (IAlarmFontDescription font in fonts)
                {
                    xmlwriter.WriteStartElement("font");
                    xmlwriter.WriteAttributeString("name", font.Name);
                    xmlwriter.WriteAttributeString("height", XmlConvert.ToString(font.Size));
                    xmlwriter.WriteAttributeString("flags", XmlConvert.ToString(font.Style));
                    xmlwriter.WriteEndElement();
                }
                xmlwriter.WriteEndElement();
            }


            // end of xml
            xmlwriter.WriteEndElement();
            // Closing flushes the writer, so the string read below contains the complete document.
            xmlwriter.Close();

            // get static xml of alarm configuration as string
            string stXmlAlarmConfigurationStatic = stringWriter.ToString();
            return stXmlAlarmConfigurationStatic;
        }
        #endregion


        /// <summary>
        /// Returns image pools that are referenced by any of the used image strings of
        /// the display options that the contain alarm classes of alarm configuration object reference.
        /// 
        /// Since 3.5.14.0
        /// </summary>
        /// <returns>Image pools that are references or null.</returns>
        public ICollection<IReferencedImagePool>  GetImagePoolsReferencedByDisplayOptions()
        {
            // This returns null when there is no owning application or no alarm class.
            ICollection<IReferencedImagePool> referencedImagePools = null;
            
            Guid applicationGuid = Guid.Empty;
            IMetaObjectStub apl = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, typeof(IApplicationObject));
            if (null != apl)
            {
                applicationGuid = apl.ObjectGuid;
                List<IObject> alarmClasses = APEnvironment.ObjectMgrUtilities.GetAllObjects(MetaObject.ProjectHandle, typeof(IAlarmClassObject), MetaObject.ObjectGuid);
                if (alarmClasses != null && 0 < alarmClasses.Count)
                {
                    referencedImagePools = AlarmClassObject.GetImagePoolsReferencedByDisplayOptions(alarmClasses, MetaObject.ProjectHandle, applicationGuid);
                }
            }

            return referencedImagePools;
        }


        /// <summary>
        /// See <see cref="IAlarmConfigurationObject4.ApplicationGuid"/>.
        /// </summary>
        public Guid ApplicationGuid
        {
            // This requires an owning application, because the result of FindOwningObject is
            // dereferenced without a null check.
            get 
            {
                return APEnvironment.ObjectMgrUtilities.FindOwningObject(
                    base.MetaObject.ProjectHandle, 
                    base.MetaObject.ObjectGuid, 
                    typeof(IApplicationObject)).ObjectGuid;
            }
        }


        /// <summary>
        /// Collects a list of all fonts that are referenced by the alarm classes that are located in the alarm configuration.
        /// </summary>
        /// <returns></returns>
        private ICollection<IAlarmFontDescription> GetFontsOfDisplayOptions()
        {
            // This returns null when there is no owning application or no alarm class. The caller
            // then writes no fonts element.
            ICollection<IAlarmFontDescription> fonts = null;

            Guid applicationGuid = Guid.Empty;
            IMetaObjectStub apl = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, typeof(IApplicationObject));
            if (null != apl)
            {
                applicationGuid = apl.ObjectGuid;
                List<IObject> alarmClasses = APEnvironment.ObjectMgrUtilities.GetAllObjects(MetaObject.ProjectHandle, typeof(IAlarmClassObject), MetaObject.ObjectGuid);
                if (alarmClasses != null && 0 < alarmClasses.Count)
                {
                    fonts = AlarmClassObject.GetFontsOfDisplayOptions(alarmClasses, MetaObject.ProjectHandle, applicationGuid);
                }
            }

            return fonts;
        }


        /// <summary>
        /// get the maximum number of latch variables and messages in the alarm group objects that need to be
        /// generated. The number of latch variables is the maximum number of latch variables that is used in
        /// any alarm group, where the latch variables are used. The variables are required by the
        /// function blocks that are used to generate the io stream. Since network variables must be declared
        /// in the program where they are used, alarm message objects and alarm group objects should be 
        /// in same scope, otherwise every alarm message usage would created its own set of io variables.
        /// </summary>
        /// <param name="iCountLatchVariables">maximum number of latch variables, that are used in alarm group objects</param>
        /// <param name="iCountMessages">number of messages per alarm</param>
        private void GetNumberOfLatchVariablesAndMessages(out int iCountLatchVariables, out int iCountMessages)
        {
            // This computes the maximum over all alarms of all groups. For example, alarms with
            // latch variables filled up to index 2 and index 3 give 3. Message counts of 1 and 4
            // give 4.
            iCountMessages = 0;
            int nCountLatchVariables = 0;

            Guid applicationGuid = Guid.Empty;
            IMetaObjectStub apl = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, typeof(IApplicationObject));
            if (null != apl)
            {
                applicationGuid = apl.ObjectGuid;
                List<IObject> alarmGroups = APEnvironment.ObjectMgrUtilities.GetAllObjects(MetaObject.ProjectHandle, typeof(IAlarmGroupObject), MetaObject.ObjectGuid);
                if (alarmGroups != null && 0 < alarmGroups.Count)
                {
                    foreach (IObject iObj in alarmGroups)
                    {
                        // This is a direct cast, so every object found for the group type must
                        // implement IAlarmGroupObject.
                        IAlarmGroupObject iAlarmGroup = (IAlarmGroupObject)iObj;
                        IAlarm[] alarms = iAlarmGroup.Alarms;
                        if (null != alarms)
                        {
                            for (int nAlarm = 0; nAlarm < alarms.Length; ++nAlarm)
                            {
                                // Alarms without IAlarm3 only have two latch variables and count
                                // as one message. LatchVariable2 is checked before LatchVariable1,
                                // so a filled second variable counts as 2 even if the first is
                                // empty.
                                IAlarm3 alarm3 = alarms[nAlarm] as IAlarm3;
                                if (null == alarm3)
                                {
                                    // in this case we are counting on alarm latch variable properties
                                    // for alarm message 1
                                    if (!String.IsNullOrEmpty(alarms[nAlarm].LatchVariable2) )
                                    {
                                        nCountLatchVariables = Math.Max(nCountLatchVariables, 2); 
                                    }
                                    else if (!String.IsNullOrEmpty(alarms[nAlarm].LatchVariable1))
                                    {
                                        nCountLatchVariables = Math.Max(nCountLatchVariables, 1); 
                                    }
                                    iCountMessages = Math.Max(iCountMessages, 1);
                                }
                                else
                                {   
                                    iCountMessages = Math.Max(iCountMessages, alarm3.CountMessages); 
                                    
                                    // get highest filled latch variable 
                                    int i = alarm3.CountLatchVariables;
                                    bool bFound = false;
                                    while (!bFound && 1 <= i )
                                    {
                                        if (String.IsNullOrEmpty(alarm3.GetLatchVariable(i)))
                                        {
                                            --i;
                                        }
                                        else
                                        {
                                            bFound = true;
                                        }
                                    }
                                    // When no latch variable is filled, the alarm does not change
                                    // the maximum.
                                    if (bFound)
                                    {
                                        nCountLatchVariables = Math.Max(nCountLatchVariables, i);
                                    }
                                }
                            }

                        }// alarms
                    }
                }
            }// alarm groups

            iCountLatchVariables = nCountLatchVariables;
        }


        /// <summary>
        /// Runs the alarm instance check after compiling. If no manager exists, a temporary one is
        /// created just for this check. Otherwise the check runs only when checking during
        /// compilation is enabled and no instance update is in progress.
        /// </summary>
        internal void AfterCompilationCheck(CompileEventArgs e)
        {
            if (null == AlarmInstanceManager)
            {
                try
                {
                    CreateAlarmInstanceManager();
                    CheckAlarmInstancesDuringGenerateCode(e);
                }
                finally
                {
                    // The temporary manager is dropped even if the check throws, so the object
                    // keeps having no stored manager.
                    _aim = null;
                }
            }
            else
            {
                // Skipped during an instance update, so the table is not checked while it is being
                // rewritten.
                if (AlarmInstanceManager.AlarmInstanceCheckDuringCompilation
                    && !AlarmInstanceManager.UpdatingAlarmInstances)
                {
                    CheckAlarmInstancesDuringGenerateCode(e);
                }
            }
        }


        /// <summary>
        /// Checking alarm instances during on the fly check of alarm instances with alarm database
        /// while generating code to be compiled.
        /// </summary>
        /// <param name="e">compile events</param>
        private void CheckAlarmInstancesDuringGenerateCode(CompileEventArgs e)
        {
            // check alarm instance table
            AlarmInstanceCheck alarmInstanceCheck = new AlarmInstanceCheck();
            AlarmInstanceCheckError checkError = alarmInstanceCheck.CheckAlarmInstanceTableValidity(
                MetaObject.ProjectHandle, MetaObject.ObjectGuid, true);
            if (AlarmInstanceCheckError.NoError != checkError)
            {
                // Error and Warning map to the same severity. Any other non-None result is
                // reported as Information.
                Severity severity = GetInstanceCheckErrorSeverity(checkError);
                AddAfterCompileWarningMessage(e, alarmInstanceCheck.WarningMessage, severity, alarmInstanceCheck.WarningEditorPosition);
            }
        }

        /// <summary>
        /// Returns severity depending on given alarm check error
        /// </summary>
        /// <param name="checkError">check error</param>
        /// <returns>corresponding severity</returns>
        private Severity GetInstanceCheckErrorSeverity(AlarmInstanceCheckError checkError)
        {
            if ( AlarmInstanceCheckError.Error == checkError )
            {
                return Severity.Error;
            }
            if (AlarmInstanceCheckError.Warning == checkError)
            {
                return Severity.Warning;
            }
            return Severity.Information;
        }

        /// <summary>
        /// Adds a after compile warning/message
        /// (taken from device object code)
        /// </summary>
        /// <param name="e">compile event arguments</param>
        /// <param name="msg">message string</param>
        /// <param name="severity">severtiy</param>
        /// <param name="editorPosition">editor position</param>
        private void AddAfterCompileWarningMessage(CompileEventArgs e, string msg, Severity severity, long editorPosition)
        {
            // Only AfterCompileEventArgs2 carries a late compile context. For any other argument
            // type, lctx is null and no message is added.
            ILateCompileContext lctx = (e as AfterCompileEventArgs2)?.LateCompileContext;

            // This is a direct cast, so a builder that does not implement ILanguageModelBuilder6
            // throws here. The null check below covers only a null builder.
            ILanguageModelBuilder6 builder
                = (ILanguageModelBuilder6)APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
            if (null != builder && null != lctx)
            {
                ILMPOU pou = builder.CreatePou("_alarmInstanceCheck", Guid.NewGuid());
                pou.Interface = builder.CreateSequenceStatement();

                // IMPORTANT: Also create a dummy pou header to make raw handling in languagemodel complete
                pou.Interface.AddStatement(builder.CreatePragmaAttributeStatement(
                    null,
                    CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                    CompileAttributes.ATTRIBUTE_SIGNATURE_NOCALL.ToString()));
                pou.Interface.AddStatement(builder.CreatePOUDeclarationStatement(
                    null, Operator.FunctionBlock, "_alarmInstanceCheck"));

                // Create message with specific editor position
                IStatement stW = builder.CreateEmptyStatement(null);
                IExprementPosition editorPos = builder.CreateExprementPosition(editorPosition);
                builder.CreateCompilerMessage(editorPos, stW, msg, severity, ShowAttribute.ShowInSourceView);

                // Create pou body
                pou.Body = builder.CreateSequenceStatement();
                pou.Body.AddStatement(stW);

                // Ties the generated message to this alarm configuration object rather than to the
                // dummy pou.
                pou.MessageGuid = MetaObject.ObjectGuid;

                // Register after-compile dummy-pou at late compile context
                lctx.AddLateLanguageModelForPOU(pou);
            }
        }

        /// <summary>
        /// Get guid of parent device, only possible if after or below
        /// </summary>
        /// <returns>guid of parent device or empty guid if not found</returns>
        protected Guid GetDeviceGuid()
        {
            Guid deviceGuid = Guid.Empty;

            IMetaObjectStub deviceObjectMetaObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle,
                _metaObject.ObjectGuid, typeof(IDeviceObject));
            if (null != deviceObjectMetaObject)
            {
                deviceGuid = deviceObjectMetaObject.ObjectGuid;
            }

            return deviceGuid;
        }

        #region provide language model
        /// <summary>
        /// Put language model of the alarm configuration object. 
        /// 
        /// Caution: Clients should never call this method direcly, since the 
        /// object has to be found in its current state inside project hierarchy.
        /// </summary>
        internal void PutLanguageModel()
        {
            if (null != _metaObject )
            {
                try
                {
                    // GetLanguageModel2 reads this flag and produces the full model instead of
                    // enums only. ObjectsToUpdate also returns nothing while it is set. The
                    // finally block resets it even if PutLanguageModel throws.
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
        /// Calculates a Non-compile language model to be put
        /// with <see cref="ILanguageModelManager21.PutLanguageModel"/>. 
        /// This is required, since the alarm configuration init dialog is in search mod 
        /// if the displayoptions are edited from within search mod.
        /// Therefore, only the license data language model if put.
        /// 
        /// Since 3.5.3.0
        /// </summary>
        internal void PutLicensingLanguageModel()
        {
            try
            {
                // While this flag is set, DoGetLanguageModel produces the licensing model and
                // skips deferral.
                _bInPuttingLicensingLanguageModel = true;
                APEnvironment.LanguageModelMgr.PutLanguageModel(this, false);
            }
            finally
            {
                _bInPuttingLicensingLanguageModel = false;
            }
        }
        #endregion

        #region IObject/IMetaObject

        public Guid Namespace
        {
            get { return AlarmConfigurationObjectFactory.NAMESPACE; }
        }


        /// <summary>
        /// Every name is accepted, but the object cannot be renamed.
        /// </summary>
        public override bool CheckName(string stName)
        {
            return true;
        }


        public override bool CanRename
        {
            get
            {
                return false;
            }
        }


        public override string GetPositionText(long nPosition)
        {
            return _metaObject.Name;
        }


        public override IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return null;
            }
        }


        public override IUniqueIdGenerator UniqueIdGenerator
        {
            get 
            { 
                // The public generator is null. Child elements get their ids from
                // GetChildElementUniqueIdGenerator instead.
                return null;
            }
        } 
        #endregion

        #region Acceptance methods


        /// <summary>
        /// Answers whether an object may be used as parent for alarm configuration object.
        /// </summary>
        /// <param name="parentObject">parentObject of alarm configuration</param>
        /// <returns>true if parent may be used, false if not</returns>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            return AlarmConfigurationCommon.AcceptsParentObject(parentObject);
        }


        /// <summary>
        /// Answers whether an object/class may be used as child of current alarm class or not.
        /// </summary>
        /// <param name="childObjectType">type of child object</param>
        /// <returns>true, if child object is allowed, false if not</returns>
        public override bool AcceptsChildObject(Type childObjectType)
        {
            bool bAcceptsObject = true;

            // check whether the given object type is implementing the interface for alarm storage object
            if ( typeof(IDatabaseFileAlarmStorageObject).IsAssignableFrom(childObjectType) )
            {
                // check if any other alarm storage object is already added
                bAcceptsObject = APEnvironment.ObjectMgrUtilities.GetChildObjectCount( this, typeof(IDatabaseFileAlarmStorageObject) ) == 0;
                // name is only required for storage types based on a reference and not for target storage
                // therefore only need to check the name setting if target storage is set
                if (bAcceptsObject)
                {
                    bAcceptsObject = AlarmCommon.IsTargetSettingKeySet(this, LocalTargetSettings.Storage);
                }
            }

            return bAcceptsObject;
        }
        #endregion


        #region alarm configuration provide language model


        /// <summary>
        /// Since 3.4.3.0 tree indecies become part of tree serialization.
        /// Hence, use <see cref="DoGetLanguageModel(List{List{string}}, bool)"/> from 3.4.3.0 and above.
        /// </summary>
        /// <param name="codeTables"></param>
        /// <returns></returns>
        public string GetLanguageModel2(out List<List<string>> codeTables)
        {
            codeTables = new List<List<string>>();
            // The false flag gives the full code for compiling. The true flag used outside
            // compilation generates only enums.
            if (_bInBeforeCompile)
            {
                // before compile
                return DoGetLanguageModel(codeTables, false);
            }

            // no compilation needed, e.g. here in IVariableProvider context
            return DoGetLanguageModel(codeTables, true);
        }


        public bool NeedsContextForLanguageModelProvision
        {
            get 
            { 
                return false;
            }
        }

        /// <summary>
        /// Caution: Clients should never call this method direcly, since the 
        /// object has to be found in its current state inside project hierarchy.
        /// 
        /// Since 3.4.3.0 tree indecies become part of tree serialization.
        /// Hence, use <see cref="DoGetLanguageModel(List{List{string}}, bool)"/> from 3.4.3.0 and above.
        /// </summary>
        /// <returns> St language model of alarm configuration casted into a string</returns>
        public string GetLanguageModel()
        {
            // This always requests the full model and passes no code tables.
            return DoGetLanguageModel(null, false);
        }
       /// <summary>
       /// recreate language model guids
       /// </summary>
        public void UpdateGuids()
        {
            // This replaces the language model data with a new instance, which gives it new guids.
            _alarmConfigurationLanguageModelData = new AlarmConfigurationLanguageModelData();
        }
        #endregion

        /// <summary>
        /// Returns the St language model of the alarm configuration object.
        /// </summary>
        /// <param name="codeTables">may be null or an empty list</param>
        /// <param name="bGenerateOnlyEnumsInPrecompileContext">flag that indicates whether creation of the language model
        /// is done in virtua compile for documentation or for the treeview display</param>
        /// <returns>language model as St text</returns>
        private string DoGetLanguageModel(List<List<string>> codeTables, bool bGenerateOnlyEnumsInPrecompileContext)
        {
            // The licensing case is checked first, so a deferred provision never blocks the
            // licensing model.
            if (_bInPuttingLicensingLanguageModel)
            {
                return new AlarmConfigurationSTCodeGenerator(this, bGenerateOnlyEnumsInPrecompileContext, true).GetLanguageModel(codeTables);
            }

            // When provision is deferred, the object is registered for later and an empty model is
            // returned now.
            if ( AlarmConfigDeferredLanguageModelProcessor.DeferLanguageModelProvision( this.MetaObject ) )
            {
                AlarmConfigDeferredLanguageModelProcessor.RegisterForDelayedLanguageModel( this.MetaObject );
                return String.Empty;
            }

            return new AlarmConfigurationSTCodeGenerator(this, bGenerateOnlyEnumsInPrecompileContext, false).GetLanguageModel(codeTables);
        }


        /// <summary>
        /// object data including all indicies
        /// </summary>
        internal AlarmConfigurationLanguageModelData LanguageModelData
        {
            get
            {
                return _alarmConfigurationLanguageModelData;
            }
        }

        #region UniqueIdGenerator


        /// <summary>
        /// Internal property for unique id generator serialization.
        /// <see cref="StringSerializationAttribute"/>
        /// In changed in 3.4.4.0.
        /// </summary>
        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.4.4.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string UniqueIdGeneratorString
        {
            get 
            { 
                // The generator is stored as a string through this property. Setting the property
                // restores its used ids.
                return this._idGen.StoreToString(); 
            }
            set 
            { 
                this._idGen.RestoreFromString(value); 
            }
        }
        #endregion


        #region internal methods

        /// <summary>
        /// Get internal child element unique id generator.
        /// </summary>
        /// <returns>id generator</returns>
        internal IUniqueIdGenerator GetChildElementUniqueIdGenerator()
        {
            return this._idGen;
        } 
        #endregion


        #region public methods

        /// <summary>
        /// The objects that need updating to reflect changes to the AlarmInstanceManager.AlarmGroupId property.
        /// Inside project this list contains all alarm group objects, whereas it is empty if AlarmConfigurationManger not available.
        /// 
        /// Since 3.5.0.0
        /// </summary>
        public Guid[] ObjectsToUpdate
        {
            get
            {
                // Group guids are returned only while instances are being updated outside the
                // before-compile phase. In every other case the array is empty.
                if (!this._bInBeforeCompile && null != AlarmInstanceManager && AlarmInstanceManager.UpdatingAlarmInstances )
                {
                    return GetAlarmGroupObjectGuids();
                }

                return new Guid[]{};
            }
        }

        /// <summary>
        /// Get alarm guports in data area for reconnection to alarm groups
        /// </summary>
        /// <returns>alarm group guide pointer instances of the configuration</returns>
        private Guid[] GetAlarmGroupObjectGuids()
        {
            // Several instances can point to the same group, and the set keeps each group guid
            // once. Instances whose group is not found are skipped.
            HashSet<Guid> alarmGroupObjectGuids = new HashSet<Guid>();
            foreach (IAlarmInstance instance in AlarmInstanceManager.AlarmInstances)
            {
                IAlarmGroupObject group = instance.GetAlarmGroupInstance(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
                if (null != group)
                {
                    alarmGroupObjectGuids.Add(group.MetaObject.ObjectGuid);
                }
            }
            return alarmGroupObjectGuids.ToArray();
        }

        /// <summary>
        /// get the alarm instance manager of the alarm configuration
        /// </summary>
        /// <returns></returns>
        public IAlarmInstanceManager AlarmInstanceManager
        {
            get
            {
                // A manager that has no configuration set yet gets this object attached on first
                // read. A null manager is returned as null.
                if (null != _aim && null == _aim.AlarmConfiguration)
                {
                    _aim.AlarmConfiguration = this;
                }
                return _aim;
            }
        }


        /// <summary>
        /// See <see cref="IAlarmConfigurationObject5.AlarmInstanceProjectCompareManager"/>.
        /// Use alias on <see cref="IAlarmConfigurationObject2.AlarmInstanceManager"/>, 
        /// because it is implemnted by one and the same object: Its just a different scope.
        /// </summary>
        public IAlarmInstanceProjectCompareManager AlarmInstanceProjectCompareManager
        {
            get
            {
                // This is a direct cast, so a manager that does not implement the compare
                // interface throws. A null manager gives null.
                return (IAlarmInstanceProjectCompareManager)AlarmInstanceManager;
            }
        }


        /// <summary>
        /// flag that indicates whether the storage task for alarm storage memory is active
        /// </summary>
        public bool StorageTaskActive
        {
            get
            {
                return _storageTaskActive;
            }
            set
            {
                _storageTaskActive = value;
            }
        }


        /// <summary>
        /// cycle time of the task for alarm storage in ms
        /// </summary>
        public int StorageTaskInterval
        {
            get
            {
                return _storageTaskInterval;
            }
            set
            {
                _storageTaskInterval = value;
            }
        }


        /// <summary>
        /// priority of the storage task
        /// </summary>
        public int StorageTaskPriority
        {
            get
            {
                return _storageTaskPriority;
            }
            set
            {
                _storageTaskPriority = value;
            }
        }


        /// <summary>
        /// should the proxy variable of an alarm instance only containing inactive states be changed to normal 
        /// at next scan
        /// </summary>
        public bool ChangeStateToNormal
        {
            get
            {
                return _changeStateToNormal;
            }
            set
            {
                _changeStateToNormal = value;
            }
        }


        /// <summary>
        /// should inactive transition of alarm without acknowledgment alarm state 4 be given a timestamp
        /// </summary>
        public bool AssignInactiveTimestamps
        {
            get
            {
                return _assignInactiveTimestamps;
            }
            set
            {
                _assignInactiveTimestamps = value;
            }
        }


        /// <summary>
        /// should only final completed alarms where both active and inactive timestamps are filled be stored
        /// </summary>
        public bool StoreOnlyCompletedAlarms 
        {
            get
            {
                return _storeOnlyCompletedAlarms;
            }
            set
            {
                _storeOnlyCompletedAlarms = value;
            }
        }


        /// <summary>
        /// Creates a alarm instance manager if not existing and returns it.
        /// </summary>
        /// <returns>alarm instance manager</returns>
        public IAlarmInstanceManager CreateAlarmInstanceManager()
        {
            if (null == _aim)
            {
                _aim = new Utilities.AlarmInstanceManager();
            }
            // The back reference is set again even for an existing manager.
            _aim.AlarmConfiguration = this;
            return _aim;
        }


        /// <summary>
        /// AlarmConfigurationObjectUtil uses this method to insert the default alarm group without asking for name after creation.
        /// </summary>
        /// <param name="stDefaultName">default name</param>
        /// <returns>guid of new object or empty guid</returns>
        public Guid AddPredefinedAlarmGroup(string stDefaultName)
        {
            IAlarmGroupObject defaultAlarmGroup = new AlarmGroupObject();
            // This returns the guid assigned to the new group. The new group is created as a
            // direct child of this configuration.
            return APEnvironment.ObjectMgr.AddObject(MetaObject.ProjectHandle, // project handle
                MetaObject.ObjectGuid, Guid.NewGuid(),  // parent and new guid
                defaultAlarmGroup, stDefaultName);
        }

        #endregion



        #region ChildElementUniqueIdGenerator for alarm message and alarm class ids

        /// <summary>
        /// Class implementing child element unique id's in alarm configuration object.
        /// This class is used by alarm message and alarm class objects to get unique ids.
        /// </summary>
        class ChildElementUniqueIdGenerator : ElreVia.Utilities.DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            /// <summary>
            /// constructor
            /// </summary>
            public ChildElementUniqueIdGenerator()
            {               
            }

            #region IUniqueIdGenerator implementation

            /// <summary>
            /// Each member forwards to DefaultUniqueIdGenerator, so ids are exposed through the
            /// interface without changing its behavior.
            /// </summary>
            void IUniqueIdGenerator.Reset()
            {
                base.Reset(); 
            }
            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return base.GetNext(bMarkAsUsed); 
            }
            void IUniqueIdGenerator.Use(long nId)
            {
                base.Use(nId); 
            }
            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return base.IsUsed(nId); 
            }
            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                base.RestoreFromString(st); 
            }
            string IUniqueIdGenerator.StoreToString()
            {
                return base.StoreToString(); 
            }
            #endregion
        }
        #endregion
    }
}
