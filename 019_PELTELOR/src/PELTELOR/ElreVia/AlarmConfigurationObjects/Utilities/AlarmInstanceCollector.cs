/*
 * Collects the alarm instances of an application. For each alarm group template it resolves the
 * template's type to a signature in the compiled application's global scope, then records every
 * instance path of that type as AlarmInstanceData keyed by the path.
 * CollectInstanceAlarmsByCompileContext is the entry point. It sets the fields that the private
 * methods read: project handle, guid, owning application, compile context, scope and two template
 * dictionaries. An instance is kept only if its variable's type is the template type itself, or is
 * a non-template type whose nearest template base has the template's type name, and its creation
 * attributes allow it. Template bases found along the inheritance chain are attached to each
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities
{
    [TypeGuid("{4590006B-E38B-4E38-9612-838C7A3C9B3B}")]
    public class AlarmInstanceCollector : IAlarmInstanceCollector
    {
        /// <summary>
        /// These fields are overwritten on every call to the entry method, so a collector instance
        /// holds only the state of its latest call.
        /// </summary>
        protected int _nProjectHandle = 0;
        protected Guid _objectGuid = Guid.Empty;
        protected IMetaObjectStub _appMos;
        protected bool _duringCheck = false;
        protected IScope _scope;

        /// <summary>
        /// Maps a qualified template type name to the template objects of that type. In
        /// CheckAlarmDefinitionInBaseSignature the key is the library path, a dot and the name, or
        /// the name alone. More than one entry means several templates share the type.
        /// </summary>
        private Dictionary<string, List<IMetaObjectStub>> _dictTypeAlarmGroupTemplates;
        /// <summary>
        /// Maps each template object to its type definition. It is filled by the same collector
        /// call that fills the dictionary above, so both are replaced together on every run.
        /// </summary>
        private Dictionary<IAlarmGroupTemplateObject, IAlarmGroupTemplateObjectTypeDefinition> _dictAGTTypeSignature;

        /// <summary>
        /// Compile context of the owning application; it is set only when collection gets past the
        /// compile check.
        /// </summary>
        private ICompileContext _compCtx;

        public AlarmInstanceCollector() { }

        /// <summary>
        /// Collect all alarm instances of all defined AlarmGroupTemplates of given ProjectHandle and ApllicationObject
        /// </summary>
        /// <param name="projectHandle">TargetAgent Prp</param>
        /// <param name="objectGuid">ApllicationObjectGuid</param>
        /// <param name="alarmInstance">Return-Parameter with all found alarminstances: string-key containing the alarm instancepath, IAlarmInstanceData the data structure containing the infos of the instance</param>
        /// <param name="suppressCompile">Shall we Compile before? true=suppress Compile</param>
        /// <param name="duringCheck">Shall we compile, if true only if check</param>
        public bool CollectInstanceAlarmsByCompileContext(int projectHandle, Guid objectGuid, Dictionary<string, IAlarmInstanceData> alarmInstance, bool suppressCompile = false, bool duringCheck = false)
        {
            _duringCheck = duringCheck;
            _nProjectHandle = projectHandle;
            _objectGuid = objectGuid;

            // The compile checks, the compile context and the template type lookup all use this
            // application's guid.
            _appMos = APEnvironment.ObjectMgrUtilities.FindOwningObject(_nProjectHandle, _objectGuid, typeof(IApplicationObject));

            bool bRetVal = false;
            // A compile failure is reported and swallowed; the up-to-date test below then decides
            // whether collection goes on.
            if (!suppressCompile)
            {
                try
                {
                    AssureApplicationCompiled();
                }
                catch (Exception e)
                {   //compile error, stop here (fix in IEC-Code needed)
                    APEnvironment.MessageService.Error(string.Format(Strings.AlarmInstance_CompileError, e.Message));
                }
            }
            // With suppressCompile true, the compile state is never checked and the current
            // compile context is used as it is. With false, collection runs only if the
            // application is up to date after the compile attempt.
            if (suppressCompile || IsCompiledAndUpToDate())
            {   //IsCompiledAndUpToDate => don't compile the app!
                _compCtx = (APEnvironment.LanguageModelMgr as ILanguageModelManager21).GetCompileContext(_appMos.ObjectGuid);
                if (_compCtx == null)
                {
                    // bRetVal is still false at this point, so the caller sees that no collection
                    // took place.
                    return bRetVal;     //early exit if no compile context could be determined
                }

                _scope = _compCtx.CreateGlobalIScope();
                if (_scope == null)
                {
                    return bRetVal;        //early exit if no scope could be determined
                }

                AlarmGroupTemplateCollector agtColl = new AlarmGroupTemplateCollector();
                // Created empty and filled by GetAlarmGroupTemplateAllTypeDictionary in the same
                // call that returns the type-to-templates dictionary.
                _dictAGTTypeSignature = new Dictionary<IAlarmGroupTemplateObject, IAlarmGroupTemplateObjectTypeDefinition>();
                _dictTypeAlarmGroupTemplates = agtColl.GetAlarmGroupTemplateAllTypeDictionary(_appMos.ProjectHandle, _appMos.ObjectGuid, _dictAGTTypeSignature);

                // The templates to scan come from the caller's project handle and guid, while the
                // type dictionaries above come from the owning application.
                foreach (IMetaObjectStub mosAlarmGroupTemplate in agtColl.GetAllAlarmGroupTemplateObject(_nProjectHandle, _objectGuid))
                {
                    CollectInstanceAlarms(mosAlarmGroupTemplate, alarmInstance);
                }

                bRetVal = true;
                // After a run that could compile, a full rebuild of the application is forced.
                // When compiling was suppressed, nothing is rebuilt.
                if (!suppressCompile)
                {
                    (APEnvironment.LanguageModelMgr as ILanguageModelManager21).ForceRebuildAll(_appMos.ObjectGuid);
                }
            }
            else if (_duringCheck)
            {
                // The error is reported only during a check; otherwise the method returns false
                // without a message.
                APEnvironment.MessageService.Error(Strings.AlarmInstance_NotCompiledAndUpToDate);
            }

            return bRetVal;
        }

        /// <summary>
        /// Looks the application up again if _appMos is unset and stores the result in the field
        /// for later calls.
        /// </summary>
        private bool IsCompiledAndUpToDate()
        {
            if (_appMos == null)
            {
                _appMos = APEnvironment.ObjectMgrUtilities.FindOwningObject(_nProjectHandle, _objectGuid, typeof(IApplicationObject));
            }
            Guid guidApp = _appMos.ObjectGuid;
            return APEnvironment.LMServiceProvider.CompileService.IsUpToDate(guidApp);
        }

        private void CollectInstanceAlarms(IMetaObjectStub mos, Dictionary<string, IAlarmInstanceData> alarmInstance)
        {
            // Templates without a type are skipped.
            if (string.IsNullOrEmpty(AlarmCommon.GetTypeOfAlarmGroupTemplate(mos)))
            {
                return;
            }

            // The cast throws if the stored object is not an IAlarmGroupTemplateObject.
            IAlarmGroupTemplateObject agtObj = (IAlarmGroupTemplateObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;

            // Templates that the collector did not put in the type-signature dictionary produce no
            // instances.
            if (_dictAGTTypeSignature.ContainsKey(agtObj))
            {
                IAlarmGroupTemplateObjectTypeDefinition agtType = _dictAGTTypeSignature[agtObj];

                string agtQualifiedName;

                if (string.IsNullOrEmpty(agtType.LybrarieId))
                {
                    agtQualifiedName = agtType.TypeName;
                }
                else
                {
                    // The prefix is the library namespace taken from the compile context, not the
                    // library id itself. For example, namespace Lib and type T give Lib.T.
                    string libNamespace = ((ICompileContext8)_compCtx).GetLibraryNamespace(agtType.LybrarieId);
                    agtQualifiedName = string.Format("{0}.{1}", libNamespace, agtType.TypeName);
                }

                if (string.IsNullOrEmpty(agtQualifiedName))
                {
                    return;
                }

                // The qualified name is scanned and parsed into an expression because
                // FindSignature takes an expression, not a string.
                IScanner scannerForAgt = APEnvironment.LanguageModelMgr.CreateScanner(agtQualifiedName, false, false, false, false);
                IExpression agtexpr = (APEnvironment.LanguageModelMgr.CreateParser(scannerForAgt) as IParser2).ParseExpression();
                ISignature[] signagtQualName = ((IScope2)_scope).FindSignature(agtexpr);

                if ((signagtQualName == null) || (signagtQualName.Length == 0))
                {
                    return;     //Signature not found!
                }

                // Only the first signature found is used. The base list computed here is passed to
                // AddInstancePaths, which reuses the same list object for the instances it
                // creates.
                List<IMetaObjectStub> mosBaseAlarmGroupTemplates = CheckAlarmDefinitionInBaseSignature(signagtQualName[0]);
                AddInstancePaths(mos, signagtQualName[0], alarmInstance, mosBaseAlarmGroupTemplates);
            }
        }
        //Check if AlarmGroupTemplate is instatiated multiple times (= if it is not unique)
        private bool CheckForMultipleAlarmGroupTemplate(IMetaObjectStub mos)
        {
            // Returns true only when the template's type key maps to two or more template objects.
            // A missing object, type definition or key, or a null list, all give false.
            IAlarmGroupTemplateObject agtObj = (IAlarmGroupTemplateObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;

            IAlarmGroupTemplateObjectTypeDefinition agtType;
            if (agtObj != null && _dictAGTTypeSignature.TryGetValue(agtObj, out agtType))
            {
                string key = AlarmCommon.GetAlarmGroupTemplateObjectTypeDefinitionKey(agtType);
                List<IMetaObjectStub> listMos;
                if (_dictTypeAlarmGroupTemplates.TryGetValue(key, out listMos))
                {
                    if (listMos == null || listMos.Count <= 1)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks up the base-signature chain from signCheck, not including signCheck itself, until
        /// BaseSignatureId is -1. For each base whose qualified name is a template type, the first
        /// template of that type is added, nearest base first. For example, C extends B extends A,
        /// with B and A as template types, gives [first of B, first of A]. Types with several
        /// templates also store a warning naming the first one.
        /// </summary>
        internal List<IMetaObjectStub> CheckAlarmDefinitionInBaseSignature(ISignature signCheck)
        {
            List<IMetaObjectStub> mosBaseAlarmGroupTemplates = new List<IMetaObjectStub>();

            while ((signCheck != null) && (signCheck.BaseSignatureId != -1))
            {
                signCheck = _scope[signCheck.BaseSignatureId];

                string key;
                if (string.IsNullOrEmpty(signCheck.LibraryPath))
                {
                    key = signCheck.Name;
                }
                else
                {
                    key = signCheck.LibraryPath + "." + signCheck.Name;
                }

                List<IMetaObjectStub> listMosAgts;
                if (!string.IsNullOrEmpty(key) && _dictTypeAlarmGroupTemplates.TryGetValue(key, out listMosAgts) && listMosAgts.Count > 0)
                {
                    mosBaseAlarmGroupTemplates.Add(listMosAgts[0]);

                    if (listMosAgts.Count > 1)
                    {   //emit warning
                        AlarmManagementMessage agtiNotUnique = new AlarmManagementMessage(
                                string.Format(Strings.AlarmInstanceCheck_Warning_InheritedTypeIsNotUnique, signCheck.Name, listMosAgts[0].Name),
                                listMosAgts[0].ProjectHandle, listMosAgts[0].ObjectGuid, 0L, PELTELOR.ElreVia.Core.Messages.Severity.Warning);

                        APEnvironment.MessageStorage.AddMessage(AlarmManagementMessageCategory.Singleton, agtiNotUnique);
                    }
                }
            }

            return mosBaseAlarmGroupTemplates;
        }

        /// <summary>
        /// paths and varsOut are parallel arrays. idx keeps them aligned and is incremented for
        /// every path, whether skipped or kept. A path already in the dictionary, for example from
        /// an earlier template, is not replaced.
        /// </summary>
        private void AddInstancePaths(IMetaObjectStub mos, ISignature signFound, Dictionary<string, IAlarmInstanceData> alarmInstance, List<IMetaObjectStub> baseAlarmGroupTemplate)
        {
            if (signFound != null)
            {

                IVariable[] varsOut;
                ISignature[] signTypes;
                string[] paths = APEnvironment.LMServiceProvider.CompileService.QueryCompiledApplicationSet(_appMos.ObjectGuid).InstancePaths(signFound, out varsOut, out signTypes, true, false, true);
                int idx = 0;
                foreach (string instance in paths)
                {
                    bool inheritanceValid = CheckInheritanceValidity(signFound, varsOut[idx]);      //Check inheritance of data pool: only if, direct derived from AGT #8010
                    if (!inheritanceValid || !AlarmCommon.CheckAllowToCreateInstance(instance, signFound, varsOut[idx]))     //or explicitly disabled
                    {
                        ++idx;
                        continue;
                    }

                    if (!alarmInstance.ContainsKey(instance))
                    {
                        List<IMetaObjectStub> instanceBaseAlarmGroupTemplate = baseAlarmGroupTemplate;
                        if (AlarmCommon.CheckAlarmCreationAttribute(varsOut[idx], signFound, AlarmInstanceAttribute.AlarmCreationInheritanceDisable))  //alarm creation inheritance disable
                        {   //abort remaining base-checks, dev disables from that point on
                            // Only this instance loses its base templates; the shared base list
                            // stays whole for the other instances of this template.
                            instanceBaseAlarmGroupTemplate = new List<IMetaObjectStub>();
                        }
                        // Set per template rather than per instance, so every instance of this
                        // template gets the same flag.
                        bool containsMultAGTs = CheckForMultipleAlarmGroupTemplate(mos);
                        // The create flag comes from CheckCreateDefaultValue on the instance's
                        // variable, read against the template signature.
                        AlarmInstanceData data = new AlarmInstanceData(instance, mos, instanceBaseAlarmGroupTemplate, AlarmCommon.CheckCreateDefaultValue(varsOut[idx], signFound), containsMultAGTs);

                        alarmInstance.Add(instance, data);
                    }

                    ++idx;
                }
            }
        }

        /// <summary>
        /// Returns the variable's user-defined type or, for arrays of any depth, the element type
        /// after every array level is unwrapped; ARRAY OF ARRAY OF T gives T. Primitive types, and
        /// array elements that are not user-defined, give null.
        /// </summary>
        private IUserdefType GetBaseType(IVariable var)
        {
            IUserdefType ud = var.CompiledType as IUserdefType;
            if (ud != null)
            {   //UD-Type
                return ud;
            }

            //Array or primitive, descend to base-type until base-type is reached
            if (var.CompiledType is IArrayType)
            {
                ICompiledType baseType = var.CompiledType.BaseType;
                while (baseType is IArrayType)
                {
                    baseType = baseType.BaseType;
                }
                if (baseType != null)
                {
                    return baseType as IUserdefType;
                }
            }

            return null;    //nothing derived from alarm definition, so exit here
        }

        /// <summary>
        /// Returns true when the variable's type signature has the template's name and library
        /// path, compared without case. It returns false when the variable's type is itself a
        /// template type or a disable attribute is set. Otherwise it returns true only if the
        /// nearest template base's type name matches the template's name; the library path is not
        /// compared in that last case.
        /// </summary>
        private bool CheckInheritanceValidity(ISignature signFound, IVariable varsOut)
        {
            IUserdefType ud = GetBaseType(varsOut);

            if (ud == null)
            {
                return false;
            }

            int signID = ud.SignatureId;
            ISignature signVar = _scope[signID];
            if (string.Compare(signVar.Name, signFound.Name, StringComparison.OrdinalIgnoreCase) == 0 &&
                string.Compare(signVar.LibraryPath, signFound.LibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
            {   //Var-signature points to AGT itself
                return true;
            }

            string qualName;
            if (string.IsNullOrEmpty(signVar.LibraryPath))
            {
                qualName = signVar.Name;
            }
            else
            {
                qualName = signVar.LibraryPath + "." + signVar.Name;
            }

            if (_dictTypeAlarmGroupTemplates != null && _dictTypeAlarmGroupTemplates.ContainsKey(qualName))
            {
                return false;
            }

            //Search if AGT is derived from AGT-Type, if not, search in AGT base signature for terminating AGT-type
            //#8010 for AGT is only valid the first AGT base extends, an AGT-type (is not a AGT)
            if (AlarmCommon.CheckAlarmCreationAttribute(varsOut, signVar, AlarmInstanceAttribute.AlarmCreationInheritanceDisable) ||
                AlarmCommon.CheckAlarmCreationAttribute(varsOut, signVar, AlarmInstanceAttribute.AlarmCreationDisable))
            {
                // Inheritance is disabled or creation for this instance disabled, so don't check!
                return false;
            }

            List<IMetaObjectStub> listBaseAGTs = CheckAlarmDefinitionInBaseSignature(signVar);   
            if (listBaseAGTs != null && listBaseAGTs.Count > 0 &&
                string.Compare( AlarmCommon.GetTypeOfAlarmGroupTemplate(listBaseAGTs[0]), signFound.Name, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Compiles only when the application is not up to date. Exceptions reach
        /// CollectInstanceAlarmsByCompileContext, which reports them.
        /// </summary>
        private void AssureApplicationCompiled()
        {
            if (!IsCompiledAndUpToDate())
            {
                (APEnvironment.LanguageModelMgr as ILanguageModelManager21).Compile(_appMos.ObjectGuid);
            }
        }

    }

    /// <summary>
    /// Immutable result record; the base list is shared by reference with the collector.
    /// </summary>
    internal class AlarmInstanceData : IAlarmInstanceData2
    {
        private readonly string _instancePath;
        private readonly IMetaObjectStub _alarmGroupTemplate;
        private readonly List<IMetaObjectStub> _alarmGroupTemplateBaseDefinition;
        private readonly bool _createDefault;
        private readonly bool _multipleAGTs;

        public AlarmInstanceData(string instancePath, IMetaObjectStub alarmGroupTemplate, List<IMetaObjectStub> alarmGroupTemplateBaseDefinition, bool create, bool multipleAGTs)
        {
            _instancePath = instancePath;
            _alarmGroupTemplate = alarmGroupTemplate;
            _alarmGroupTemplateBaseDefinition = alarmGroupTemplateBaseDefinition;
            // Filled from CheckCreateDefaultValue by the collector and exposed as Create.
            _createDefault = create;
            // Holds the result of CheckForMultipleAlarmGroupTemplate for the instance's template.
            _multipleAGTs = multipleAGTs;
        }

        public string InstancePath
        {
            get { return _instancePath; }
        }

        public IMetaObjectStub AlarmGroupTemplate
        {
            get { return _alarmGroupTemplate; }
        }

        public List<IMetaObjectStub> AlarmGroupTemplateBaseDefinition
        {
            get { return _alarmGroupTemplateBaseDefinition; }
        }

        public bool Create
        {
            get { return _createDefault; }
        }

        public bool MultipleAlarmGroupTemplates
        {
            get { return _multipleAGTs; }
        }
    }


    /// <summary>
    /// Attribute names kept as plain strings; each property always returns the same literal.
    /// </summary>
    internal static class AlarmCreationAttribute
    {
        public static string AlarmCreationDisable
        {
            get {
                return "alarm_creation_disable";
            }
        }

        public static string AlarmCreationDefault
        {
            get { return "alarm_creation_default"; }
        }

        public static string AlarmCreationInheritanceDisable
        {
            get { return "alarm_creation_inheritance_disable"; }
        }
        public static string AlarmCreationAcceptImplictName
        {
            get { return "alarm_creation_accept_implicit_name"; }
        }
    }


}
