using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities
{
    /// <summary>
    /// Klasse zum Zugriff auf das Datenmodell für AlarmGroupTemplates
    /// </summary>
    [TypeGuid("{621AB453-79C3-4639-97B9-0F5409A55693}")]
    public class AlarmGroupTemplateCollector : IAlarmGroupTemplateCollector2, IAlarmGroupTemplateCollector
    {
        
        #region Member

        /// <summary>
        /// Maps each library alarm object to the namespace of its library; rebuilt on every
        /// GetAllAlarmObject call, so GetPlaceholder only reflects the most recent collection.
        /// </summary>
        private Dictionary<IMetaObjectStub, string> _placeHolder;

        #endregion

        /// <summary>
        /// Konstruktor
        /// </summary>
        public AlarmGroupTemplateCollector()
        { }
        #region private Collect methods
        /// <summary>
        /// Sucht nach allen AlarmGroupTemplateObjects und listet bereinigt die gefundenen auf.
        /// </summary>
        /// <param name="alarmTemplateObjects">abschließendes Listen-Objekt</param>
        /// <param name="projectHandle">Projekthandle</param>
        private static void CollectLocalApplicationAlarmTemplate<T>(List<IMetaObjectStub> alarmTemplateObjects, int projectHandle, Guid alarmConfigurationsGuid)
        {
            // AlarmGuid bestimmen
            Guid? appGuid = AlarmCommon.GetApplicationGuid(projectHandle, alarmConfigurationsGuid);
            // Alle Objekt des Hnades durchlaufen
            foreach (Guid guidObj in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidObj);
                var bIsClassInGlobal = false;
                var bIsInApp = false;
                // Alarm classes may also sit directly under the alarm configuration object, so for
                // class collection that parent counts as local as well.
                if (typeof(T).IsAssignableFrom(typeof(IAlarmClassObject)))
                {
                    if (mos.ParentObjectGuid == alarmConfigurationsGuid)
                    {
                        bIsClassInGlobal = true;
                    }
                }
                if (mos.ParentObjectGuid == appGuid)
                {
                    bIsInApp = true;
                }
                // Template, wenn
                // 1. vom gewünschten Typ
                // 2. Parent ist AlarmGuid
                // 3. Oder ist gar kein Parent (Fall: ParentGuid = Guid.Empty)
                if ((bIsClassInGlobal || bIsInApp) || (Guid.Empty == mos.ParentObjectGuid))
                {
                    // - gewünschter Typ ?
                    if (typeof(T).IsAssignableFrom(mos.ObjectType))
                    {
                       
                            alarmTemplateObjects.Add(mos);
                    }
                }
             }
        }
        /// <summary>
        /// Sucht nach allen AlarmInstanceTables in der aktuellen
        /// Applikation + allen AlarmInstanceTables in allen referenzierten Bibliotheken
        /// </summary>
        /// <param name="alarmTemplateObjects">abschließendes Listen-Objekt</param>
        /// <param name="projectHandle">Projekthandle</param>
        /// <param name="objectGuid">Guid einer Instanz von IAlarmConfigurationObject</param>
        /// <param name="placeholder">Abbildung Objekt(-Guid) auf Platzhalter</param>
        private static void CollectLibraryAlarmTemplate<T>(List<IMetaObjectStub> alarmTemplateObjects, int projectHandle, Guid objectGuid, Dictionary<IMetaObjectStub, string> placeholder)
        {
            Dictionary<string, string> hsAllReferencedLibrariesOfApplicationLibManOrPoolLibMan = new Dictionary<string, string>();
            Guid? applGuid = AlarmCommon.GetApplicationGuid(projectHandle, objectGuid);
            // Methode erlaubt in Applikation nun ein echtes LibMan- oder ein PoolLibMan-Typ entgegen zu nehmen
            CollectAllReferencedLibraries(APExtensionMethods.ObjectMgrExtensions.GetAllObjectsOfApplication(APEnvironment.ObjectMgr, projectHandle, typeof(ILibManObject), applGuid.GetValueOrDefault(), true), hsAllReferencedLibrariesOfApplicationLibManOrPoolLibMan, applGuid.GetValueOrDefault());
            AddAlarmTemplateObjects<T>(alarmTemplateObjects, placeholder, hsAllReferencedLibrariesOfApplicationLibManOrPoolLibMan);
        }

        /// <summary>
        /// Alarm Templates in alarmTemplateObjects aufnehmen und mit (Bibliotheksnamen as) Value im Dictionary placeholder
        /// </summary>
        /// <param name="alarmTemplateObjects">Liste zum Sammeln der Alarm Templates</param>
        /// <param name="placeholder">Dictionary zum Sammeln der Zuordnung Alarm Template zu String als Value, z.B Bibliotheksname</param>
        /// <param name="hsAllReferencedLibrariesOfApplicationLibManOrPoolLibMan">Liste der bisherigen Bibliotheken</param>
        private static void AddAlarmTemplateObjects<T>(List<IMetaObjectStub> alarmTemplateObjects, Dictionary<IMetaObjectStub, string> placeholder, Dictionary<string, string> hsAllReferencedLibrariesOfApplicationLibManOrPoolLibMan)
        {
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                // Library ids are compared in lower case, because the referenced-library keys are
                // stored in lower case as well.
                if (project.Library && hsAllReferencedLibrariesOfApplicationLibManOrPoolLibMan.ContainsKey(project.Id.ToLower()) && APEnvironment.ObjectMgr.ExistsProject(project.Handle))
                {
                    string sLibraryName;
                    if (!hsAllReferencedLibrariesOfApplicationLibManOrPoolLibMan.TryGetValue(project.Id.ToLower(), out sLibraryName))
                    {
                        sLibraryName = "";
                    }
                    foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objGuid);
                        if (typeof(T).IsAssignableFrom(mos.ObjectType))
                        {
                            alarmTemplateObjects.Add(mos);
                            // Throws if the same stub is added twice, for example when one library
                            // project is listed twice among the open projects.
                            placeholder.Add(mos, sLibraryName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Alle Namespaces referenzierten Bibliotheken in einem Dictionary mit der bisherigen Bibliothek übergeben
        /// </summary>
        /// <param name="libMan">bisherige Bibliothek</param>
        /// <param name="libmannode">aktueller Bib.-Knoten</param>
        /// <param name="htAllReferencedLibraries">alle bisher durchlaufene Namespaces</param>
        private static void CollectAllReferencedLibraries(ILibManObject6 libMan, ILibManNode libmannode, Dictionary<string, string> htAllReferencedLibraries)
        {
            // A recursion node marks a cycle in the library tree; stopping here keeps the walk
            // from looping forever.
            if (libmannode.RecursionNode != null)
            {
                return;
            }
            if (libmannode.ManagedLibrary != null)
            {
                string sId = libmannode.ManagedLibrary.DisplayName.ToLower();
                // The first namespace found for a library wins; later references to the same
                // display name are ignored, but their children are still walked.
                if (!htAllReferencedLibraries.ContainsKey(sId))
                {
                    string sNamespace = GetNamespaceFromNode(libMan, libmannode);
                    htAllReferencedLibraries.Add(sId, sNamespace);
                }
                foreach (ILibManNode child in libmannode.ChildNodes)
                {
                    CollectAllReferencedLibraries(libMan, child, htAllReferencedLibraries);
                }
            }
        }

        private static void CollectAllReferencedLibraries(List<IObject> allLibManObjsCandidates, Dictionary<string, string> htAllReferencedLibraries, Guid gdAppl)
        {
            foreach (IObject io in allLibManObjsCandidates)
            {
                // Only library managers that are direct children of the application, or that have
                // no parent at all, contribute references.
                if (gdAppl == io.MetaObject.ParentObjectGuid || Guid.Empty == io.MetaObject.ParentObjectGuid) // LibManObjekt also direktes Kind der Applikation ODER nimmt freischwebend im Global Teil, der über GUID.Empty mit der Application assoziiert wird, ein
                {
                    if (typeof(ILibManObject6).IsAssignableFrom(io.GetType()))
                    {
                        
                            // build up the hscollectlibrary
                            ILibManObject6 libMan = io as ILibManObject6;
                            foreach (ILibManNode libmannode in GetLibraryHierarchy(libMan))
                            {
                                CollectAllReferencedLibraries(libMan, libmannode, htAllReferencedLibraries);
                            }
                        
                    }
                }
            }
        }
        #endregion

        #region IAlarmGroupTemplateCollector2 Members

        /// <summary>
        /// Analoge Funktion zu  GetAllAlarmObject auf rein IAlarmGroupTemplateCollector Basis
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public IEnumerable<IMetaObjectStub> GetAllAlarmGroupTemplateObject(int projectHandle, Guid objectGuid)
        {
            return GetAllAlarmObject<IAlarmGroupTemplateObject>(projectHandle, objectGuid);
        }

        /// <summary>
        /// Analoge Funktion zu  GetAllAlarmObject auf rein IAlarmClassCollector Basis
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public IEnumerable<IMetaObjectStub> GetAllAlarmClassObject(int projectHandle, Guid objectGuid)
        {
            return GetAllAlarmObject<IAlarmClassObject>(projectHandle, objectGuid);
        }

        internal static AlarmGroupTemplateObject[] GetAllAlarmGroupTemplateObjectsFromAlarmInstances(IAlarmInstanceManager aim, int iProjectHandle, Guid guidAlarmConfig)
        {
            System.Diagnostics.Debug.Assert(aim != null, "aim != null");
            // Die gesammelten Templates
            List<AlarmGroupTemplateObject> result = new List<AlarmGroupTemplateObject>();
            // Instanzen holen, die Alarme erzeugen
            IEnumerable<IAlarmInstance> alarmInstances = aim.AlarmInstances.Where(inst => inst.CreateAlarm);
            foreach (IAlarmInstance alarmInstance in alarmInstances)
            {
                // The cast assumes every returned template is the concrete
                // AlarmGroupTemplateObject; any other implementation throws InvalidCastException
                // here.
                AlarmGroupTemplateObject o = (AlarmGroupTemplateObject)alarmInstance.GetAlarmGroupTemplate(iProjectHandle, guidAlarmConfig);
                if (o != null)
                    result.Add(o);
            }
            return result.ToArray();
        }



        /// <summary>
        /// Ermittelt alle AlarmGroupTemplate-Objekte der Applikation
        /// und der Bibliotheken
        /// </summary>
        /// <param name="projectHandle">Projekthandle</param>
        /// <param name="objectGuid">guid des Aufrufers</param>
        /// <returns>abschlussliste</returns>
        internal IEnumerable<IMetaObjectStub> GetAllAlarmObject<T>(int projectHandle, Guid objectGuid)
        {
            List<IMetaObjectStub> alarmInstanceObject = new List<IMetaObjectStub>();
            // Urmeldungen Objekte mit diesem Mapping versehen
            _placeHolder = new Dictionary<IMetaObjectStub, string>(); // Liste reinitialsieren
            Guid? appGuid = AlarmCommon.GetApplicationGuid(projectHandle, objectGuid);
            Guid alarmConfigurationGuid;
            // A null appGuid also differs from Guid.Empty, so it takes this branch and the cast
            // throws; only an empty application guid falls back to the caller's guid.
            if (Guid.Empty != appGuid)
            {
                alarmConfigurationGuid = DeriveAlarmConfigGuid(projectHandle, (Guid)appGuid);
            }
            else
            {
                alarmConfigurationGuid = DeriveAlarmConfigGuid(projectHandle, objectGuid);
            }
            CollectLocalApplicationAlarmTemplate<T>(alarmInstanceObject, projectHandle, alarmConfigurationGuid);
            // Alarm Templates in referenzierten Bibliotheken
            CollectLibraryAlarmTemplate<T>(alarmInstanceObject, projectHandle, objectGuid, _placeHolder);
            return alarmInstanceObject;
        }

        /// <summary>
        /// Gibt die nächste Alarm-Id zurück. 
        /// Wirft eine Exception bei Überlauf der nächsten ID (Gibt es die ID schon in den _Bibliotheken_?).
        /// Wirft eine ArgumentNullException, wenn alarmConfig == null ist.
        /// </summary>
        /// <param name="alarmConfig"></param>
        /// <returns></returns>
        public uint GetNextIdWithOverflowCheck(IAlarmConfigurationObject alarmConfig)
        {
            return AlarmCommon.GetNextIdWithOverflowCheck(alarmConfig);
        }

        /// <summary>
        /// Bestimme die Guid der AlarmconfigurationsObjekte, d.H. Application vgl. auch AlarmCommon.GetApplicationGuid
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        private Guid DeriveAlarmConfigGuid(int projectHandle, Guid objectGuid)
        {
            Guid appGuid = Guid.Empty;
            // Returns Guid.Empty when nothing is found; this includes an object guid that is
            // itself empty.
            if (objectGuid != Guid.Empty)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                if (typeof(IAlarmConfigurationObject).IsAssignableFrom(mos.ObjectType))
                {
                    // Ist ein AlarmConfigurationsObjekt -> GUID zuwiesen
                    appGuid = mos.ObjectGuid;
                }
                else
                {
                    // Ggf handelt es sich um ein Kind einer art Device oder Task
                    foreach (Guid guid in mos.SubObjectGuids)
                    {
                        IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);

                        if (typeof(IAlarmConfigurationObject).IsAssignableFrom(mosSub.ObjectType))
                        {
                            appGuid = mosSub.ObjectGuid;
                            break;
                        }
                    }
                }
            }
            return appGuid;
        }

        /// <summary>
        /// Erstellt ein Verzeichnis der gefundenen AlarmTypen ausgehend vom TypeForAlarmDefinition
        /// </summary>
        /// <param name="projectHandle">Projekthandle</param>
        /// <param name="objectGuid">guid des Aufrufers</param>
        /// <returns>abschlussliste</returns>
        public Dictionary<string, List<IMetaObjectStub>> GetAlarmGroupTemplateAllTypeDictionary(int projectHandle, Guid applicationGuid, Dictionary<IAlarmGroupTemplateObject, IAlarmGroupTemplateObjectTypeDefinition> dictTypeExpression)
        {
            Dictionary<string, List<IMetaObjectStub>> result = new Dictionary<string, List<IMetaObjectStub>>();

            Guid? appGuid = AlarmCommon.GetApplicationGuid(projectHandle, applicationGuid);
            foreach (IMetaObjectStub mo in GetAllAlarmGroupTemplateObject(projectHandle, applicationGuid))
            {
                IAlarmGroupTemplateObject a = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid).Object as IAlarmGroupTemplateObject;
                if (a != null)
                {
                    // The cast throws when GetApplicationGuid yields null.
                    ISignature sign = FindSignatureForAlarmDefinitonType(a, (Guid)appGuid);
                    if (sign != null)
                    {
                        IAlarmGroupTemplateObjectTypeDefinition key = new AlarmGroupTemplateObjectTypeDefinition(sign.Name, sign.LibraryPath);
                        // Add throws if the same template object is already in a dictionary the
                        // caller passed in, so callers should hand over a fresh dictionary each
                        // time.
                        dictTypeExpression?.Add(a, key);
                        // Templates that resolve to the same signature key are grouped together,
                        // e.g. library path "Lib" and name "T" give key "Lib.T".
                        var d = KeyBuilder(sign);
                        if (result.ContainsKey(d))
                        {
                            result[d].Add(mo);
                        }
                        else
                        {
                            result.Add(d, new List<IMetaObjectStub>());
                            result[d].Add(mo);
                        }
                    }
                }
            }
            return result;
        }

        public ISignature FindSignatureForAlarmDefinitonType(IAlarmGroupTemplateObject agto, Guid appGuid)
        {
            if (agto != null)
            {
                var metaObject = agto.MetaObject;
                string sDefType = agto.TypeForAlarmDefinition;
                if (string.IsNullOrEmpty(sDefType))
                {
                    return null;
                }
                ISignature[] signs = APEnvironment.LanguageModelMgr.FindSignaturesByName(metaObject.ProjectHandle, appGuid, metaObject.ObjectGuid, sDefType);
                if (signs != null && signs.Length > 0)
                {
                    // Work on first Signature
                     return signs[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Use a class just to compare equal names
        /// </summary>
        /// <param name="sign"></param>
        /// <returns></returns>
        private string KeyBuilder(ISignature sign)
        {
            if (sign == null)
            {
                // A null signature yields an empty key, which all unresolved entries would share.
                return "";
            }
            if (string.IsNullOrEmpty(sign.LibraryPath))
            {
                return sign.Name;
            }
            return $"{sign.LibraryPath}.{sign.Name}";
        }

        /// <summary>
        /// Erstellt eine Übersicht über die bereitgestellten Alarm Group Templates mit
        /// Bibliotheksnamespace + Typname = Alarm Groupe TemplateType
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public Dictionary<string, IMetaObjectStub> GetAlarmGroupTemplateTypeDictionary(int projectHandle, Guid objectGuid)
        {
                // Keys are compared case-insensitively, and on a clash the first template found is
                // kept, local templates before library ones.
                Dictionary<string, IMetaObjectStub> result = new Dictionary<string, IMetaObjectStub>(StringComparer.OrdinalIgnoreCase);
                foreach (IMetaObjectStub mo in GetAllAlarmGroupTemplateObject(projectHandle, objectGuid))
                {
                    IAlarmGroupTemplateObject a = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid).Object as IAlarmGroupTemplateObject;
                    if (a != null)
                    {
                        // 1. Name ohne Namensraum (Namensraum ist der der Bibliothek)
                        string key = a.TypeForAlarmDefinition;
                        if (!string.IsNullOrEmpty(key))
                        {

                            // 2. Namensraum der Bibliothek holen
                            string libNamespace = a.GetLibraryNameSpace(projectHandle, objectGuid);
                            if (!string.IsNullOrEmpty(libNamespace))
                            {
                                key = libNamespace + "." + key;
                            }
                            // 3. Aufaddieren des Namesraum des Objektes selber (fertig aufbereitete Namensraum)
                            if (!result.ContainsKey(key))
                            {
                                result.Add(key, mo);
                            }
                        }
                    }
                }
                return result;
        }
        #endregion
      
        #region private functions
        /// <summary>
        /// Rückgabe des Platzhalters des entsprechenden MO. Existiert keins wird String.Empty zurück gegeben.
        /// </summary>
        /// <param name="alarmTemplateObject"></param>
        /// <returns></returns>
        public string GetPlaceholder(IMetaObjectStub alarmTemplateObject)
        {
            string s = string.Empty;
            // Throws NullReferenceException when GetAllAlarmObject has not been called yet, since
            // the map is only created there.
            if (_placeHolder.ContainsKey(alarmTemplateObject))
            {
                if (!_placeHolder.TryGetValue(alarmTemplateObject, out s))
                {
                    s = string.Empty;
                }
            }
            return s;
        }

        private static string GetNamespaceFromNode(ILibManObject6 lmo, ILibManNode lib)
        {
            System.Diagnostics.Debug.Assert(lmo != null, "lmo != null");
            System.Diagnostics.Debug.Assert(lib != null, "");
            List<string> namespaceList = new List<string>();
            // Über den Baum wandern, holt den Namespace des Dateinamen in die Liste (void in der Mitte ignorieren)
            while (lib != null)
            {
                // Walks from the node up to the root, collecting each level's namespace, then
                // reverses the list; e.g. parent "A" and child "B" give "A.B".
                ILibManItem lmi = lmo.Find(lib.Id);
                System.Diagnostics.Debug.Assert(lmi != null, "lmi != null");
                namespaceList.Add(lmi.Namespace);
                lib = lib.ParentNode;
            }
            // Reinfolge drehen (top-down)
            namespaceList.Reverse();
            // Aus den Bestandteilen den gesamt Namespace bauen
            return string.Join(".", namespaceList.ToArray());
        }
        #endregion

        internal static IEnumerable<ILibManNode> GetLibraryHierarchy(ILibManObject6 lmo)
        {
            System.Diagnostics.Debug.Assert(lmo != null, "lmo != null");
            // Use the compact hierarchy where the library manager offers it.
            if (lmo is ILibManObject9 lmo9)
                return lmo9.GetLibraryHierarchyCompact();
            return lmo.GetLibraryHierarchy();
        }
    }
}
