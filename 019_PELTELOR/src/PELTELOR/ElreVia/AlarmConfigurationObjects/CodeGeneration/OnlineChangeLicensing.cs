using System;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration {
    /// <summary>A simple OCLicensing representation, that assumes non-appbased licensing.</summary>
    internal class OnlineChangeLicensing {
        protected readonly bool _ocSupported;

        /// <summary>Init <see cref="_ocSupported"/> according to whether online change is supported.
        /// This depends on the device and license.</summary>
        protected OnlineChangeLicensing(IObject obj) {
            Debug.Assert(obj != null, "obj != null");
            Debug.Assert(obj.MetaObject != null, "obj.MetaObject  != null");

            // Evaluated once at construction, so later device or license changes are not seen by
            // this instance.
            _ocSupported = IsOCSupported(obj);
        }

        /// <summary>
        /// Only alarm groups and alarm classes can create an instance. Both forward to the
        /// protected IObject constructor.
        /// </summary>
        internal OnlineChangeLicensing(IAlarmGroupObject ago) : this((IObject)ago) { } // ctor chaining

        internal OnlineChangeLicensing(IAlarmClassObject aco) : this((IObject)aco) { } // ctor chaining
        internal OnlineChangeLicensing(IAlarmConfigurationObject aco) : this((IObject)aco) { } // ctor chaining


        private static bool IsOCSupported(IObject obj) {
            System.Guid appGuid, devGuid;
            AlarmCommon.GetDeviceAndAppGuid(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid, out appGuid, out devGuid);
            // With no device found, online change counts as supported. Otherwise the target
            // settings' license decides.
            return devGuid != Guid.Empty ? LocalTargetSettings.OnlineConfigurationChangeLicensedHelp(AlarmCommon.GetTargetSettings(obj)) : true;
        }

        /// <summary>
        /// Empty when online change is supported; otherwise the full inhibit attribute.
        /// </summary>
        internal string DefaultAttributes { get { return _ocSupported ? string.Empty : FullInhibitAttribute; } }

        internal string AttributesWithGenerated {
            get { return  _ocSupported ? Utils.AttributeGenerated : Utils.AttributeGeneratedAddFlags(InhibitOnlineChangeCompletelySignFlag); }
        }

        internal bool OnlineChangeSupported { get { return _ocSupported; } }

        internal string AttributesForcedOnlineChangeSuppression { get { return FullInhibitAttribute; } }

        /// <summary>
        /// Yields the form {attribute 'name' := 'value'}, with the flag written as a decimal long.
        /// The doubled braces in the format string produce literal braces.
        /// </summary>
        private string FullInhibitAttribute { get {
            return string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, (long)InhibitOnlineChangeCompletelySignFlag);
        } }

        private SignatureFlag InhibitOnlineChangeCompletelySignFlag { get { return (SignatureFlag)0x401000000L; } }
    }


    /// <summary>To be used if appbased licensing is enabled.</summary>
    internal class OnlineChangeLicensingAppBased : OnlineChangeLicensing {
        private readonly Guid _appGuid;

        /// <summary>
        /// The base constructor evaluates licensing first, then the application GUID is looked up.
        /// </summary>
        internal OnlineChangeLicensingAppBased(IAlarmConfigurationObject aco) : base((IObject)aco) {
            _appGuid = AlarmCommon.GetApplicationGuid(aco.MetaObject.ProjectHandle, aco.MetaObject.ObjectGuid);
        }

        /// <summary>Create an enumeration containing all the objects in the referenced libraries' and project,
        /// that might contain <see cref="IAlarmGroupTemplateObject"/>s or <see cref="IAlarmClassObject"/>s.
        /// There might be none or some.
        /// If the current alarm configuration object has no parent object, then these will be the "top-level objects" of each library.
        /// Otherwise hierarchical folders may exist in-between.</summary>
        /// <returns>May return empty.</returns>
        internal IEnumerable<IMetaObject> FindAllLicensingPOUsRelevantObjects() {

            // get actual pre-compile context of current application - might be NOT up-to-date when KeepupToDate order is already dead
            ILibraryTable4 libTable = (ILibraryTable4)((IPreCompileContext9)((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(_appGuid))?.LibraryTable;
            // The method is lazy, so this rescheduling only happens once the result is enumerated.
            // In that case it yields nothing.
            if(libTable == null) { // e.g. when the lm is deleted
                AlarmConfigPutLanguageModelScheduler.ScheduleAlarmConfigPutLicensingLanguageModel();
                yield break;
            }

            // Library names are compared case-insensitively.
            HashSet<string> referencedLibs =
                new HashSet<string>(StringComparer.OrdinalIgnoreCase); // set of library names referenced by this project

            foreach(string referencedLib in libTable.AllReferencedLibraries()) {
                referencedLibs.Add(referencedLib);
            }

            foreach(IProject project in APEnvironment.Engine.Projects.Projects) {
                // take all libraries except other libs than referenced ones and primary project
                if(project.Primary || (project.Library && referencedLibs.Contains(project.Id))) {
                    foreach(Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle)) {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objectGuid);
                        // Yields only parentless objects that are alarm group templates or alarm
                        // classes. Objects nested below another object are never returned.
                        if (mos.ParentObjectGuid == Guid.Empty && SupportedOnlineChangeType(mos)) { // important: check mos.ParentObjectGuid == Guid.Empty
                            yield return APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                        }
                    }
                }
            }
        }

        private bool SupportedOnlineChangeType(IMetaObjectStub mos) {
            return typeof(IAlarmGroupTemplateObject).IsAssignableFrom(mos.ObjectType) ||
                   typeof(IAlarmClassObject).IsAssignableFrom(mos.ObjectType);
        }
    }
}
