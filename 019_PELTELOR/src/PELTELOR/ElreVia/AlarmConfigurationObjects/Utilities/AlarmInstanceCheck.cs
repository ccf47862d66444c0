using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities
{
    /// <summary>
    /// Klasse um die die AlarmInstanzen - AlarmGroupTemplate - Beziehungen und AlarmBasenstylegefüge
    /// zu prüfen
    /// </summary>
    [TypeGuid("{88B47BED-7F4D-4CF9-BB54-8B2ECD713CC0}")]
    public class AlarmInstanceCheck : IAlarmInstanceCheck
    {
        // Fehlertext merken in Klasse, weil Exception keinen Rückgabewert haben kann

        /// <summary>
        /// Textmeldung der Instanz
        /// </summary>
        protected string _warningMessage;

        /// <summary>
        /// Weiterverknüpfung im Editor für die Anzeige der Warnung
        /// </summary>
        protected long _editorPositionMessage;

        /// <summary>
        /// Öffentlicher Konstruktor
        /// </summary>
        public AlarmInstanceCheck()
        { }

        #region IAlarmInstanceCheck Members

        /// <summary>
        /// Aufruf des Prüfroutine für AlarmGroupTemplates auf
        /// - Vollständigkeit der notwendigen Angaben
        /// - Korrektheit der Verknüpfung dieser Templates
        /// </summary>
        public AlarmInstanceCheckError CheckAlarmGroupTemplateValidity(int projectHandle, Guid objectGuid)
        {
            // A single CheckWarning is kept even if later templates pass, so the result reports
            // whether any template failed.
            AlarmInstanceCheckError returnCode = AlarmInstanceCheckError.NoError;

            AlarmGroupTemplateCollector col = new AlarmGroupTemplateCollector();
            // Find Application Guid to resolve Signatures
            Guid? appGuid = AlarmCommon.GetApplicationGuid(projectHandle, objectGuid);
            IEnumerable<IMetaObjectStub> agtObjects = col.GetAllAlarmGroupTemplateObject(projectHandle, objectGuid);
            foreach (IMetaObjectStub mo in agtObjects)
            {
                IMetaObject o = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid);
                IAlarmGroupTemplateObject a = o.Object as IAlarmGroupTemplateObject;
                // TypeForAlarmDefinition gefüllt?  
                if (string.IsNullOrEmpty(a.TypeForAlarmDefinition))
                {
                    // Kein Type -> fehlerhaft
                    returnCode = AlarmInstanceCheckError.Warning;
                    WriteWarningMessage(string.Format(Strings.AlarmInstanceCheck_Warning_TypeIsEmpty, o.Name), o.ProjectHandle, o.ObjectGuid);
                }
                else
                {
                    // Verfuegbarkeit der Signature pruefen
                    if (col.FindSignatureForAlarmDefinitonType(a, (Guid)appGuid) == null)
                    {
                        returnCode = AlarmInstanceCheckError.Warning;
                        WriteWarningMessage(string.Format(Strings.AlarmInstanceCheck_Warning_TypeIsNotFound, a.TypeForAlarmDefinition, o.Name), o.ProjectHandle, o.ObjectGuid);
                    }
                }
            }
            return returnCode;
        }

        private void WriteWarningMessage(string msg, int projectHandle, Guid objectGuid)
        {
            AlarmManagementMessageCategory.AddMessage(msg, projectHandle, objectGuid, EditorPosition.Undefined, Severity.Warning);

        }

        /// <summary>
        /// CLear Message for AlarmManagement
        /// </summary>
        /// <returns></returns>
        public bool ClearMessage()
        {
            APEnvironment.MessageStorage.ClearMessages(PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmManagementMessageCategory.Singleton);
            return true;
        }

        /// <summary>
        /// Prüfung auf die Korrektheit der aktuell bereitstehenden AlarmInstanzen
        /// also inwieweit die alarmInstanceTable noch dem Stand entspricht
        /// </summary>
        public AlarmInstanceCheckError CheckAlarmInstanceTableValidity(int projectHandle, Guid objectGuid, bool onBuild = false)
        {
            // Flag, ob Veraenderung
            bool bChanged = false;
            int newFoundedAlarmInstance = 0;
            int changedAlarmInstance = 0;

            _warningMessage = string.Empty;
            _editorPositionMessage = 0;

            // Store StuctView readonly, we don't need anything else
            IAlarmConfigurationObject3 aco = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as IAlarmConfigurationObject3;
            if (aco != null)
            {
                //- Alarmtabelle holen
                var aim = aco.AlarmInstanceManager;
                if (aim != null)
                {
                    // if our onBuild entry point start, then first look for old Instances
                    Dictionary<string, IAlarmInstance> oldAlarmInstances = new Dictionary<string, IAlarmInstance>();
                    Dictionary<string, IAlarmInstanceData> newAlarmInstances = new  Dictionary<string, IAlarmInstanceData>();

                    // Collect all old Instances, to compare with new
                    CollectOldAlarmInstance(aim, oldAlarmInstances);

                    // Collect all new instances, before we can compare
                    bool bHasNewAlarmInstances = ((IAlarmInstanceCollector)new AlarmInstanceCollector()).CollectInstanceAlarmsByCompileContext(projectHandle, objectGuid, newAlarmInstances, onBuild, false);

                    // if new Instances succesfull collectedt, then compare with old instances, to detect any changes
                    if (bHasNewAlarmInstances)
                    {
                        // The out arguments are swapped against the parameter order, so
                        // newFoundedAlarmInstance receives the changed count and
                        // changedAlarmInstance the new count.
                        bChanged = CheckAlarmInstanceCollection(projectHandle, objectGuid, newAlarmInstances, oldAlarmInstances, out newFoundedAlarmInstance, out changedAlarmInstance);
                    }

                    // Call from build step bool OnBuild true, response comming false
                    if (onBuild && bChanged)
                    {
                        // save to temporary storage
                        AlarmInstanceTemporaryStorage.GetTemporaryStorageInstance().CurrentAlarmInstances = newAlarmInstances;
                        // log build messages
                        _warningMessage = string.Format(Strings.AlarmInstanceCheck_Error_NotUpToDate_Compile, changedAlarmInstance, newFoundedAlarmInstance, oldAlarmInstances.Count);
                        _editorPositionMessage = 152;
                        return AlarmInstanceCheckError.Error;
                    }
                    else
                    {
                        // Call from Editor, for the editor we don't use bool return value, we have a detailed warning, because the user must
                        // work at the alarm management table
                        if (bChanged)
                        {
                            _warningMessage = string.Format(Strings.AlarmInstanceCheck_Error_NotUpToDate_Create, changedAlarmInstance, newFoundedAlarmInstance, oldAlarmInstances.Count);
                            AlarmManagementMessage m = new AlarmManagementMessage(_warningMessage, projectHandle, objectGuid, 152, Severity.Information);
                            APEnvironment.MessageStorage.AddMessage(AlarmManagementMessageCategory.Singleton, m);
                            // Für den Editor: Warnung zurück geben
                            return AlarmInstanceCheckError.Error;
                        }
                    }

                    // Nothing change
                    return AlarmInstanceCheckError.NoError;
                }
            }
            // A missing configuration object or instance manager is reported as a change.
            return AlarmInstanceCheckError.Error;
        }

        #endregion IAlarmInstanceCheck Members



        /// <summary>
        /// Collect all old Instance into dictionary
        /// </summary>
        /// <param name="aim"></param>
        /// <param name="oldAlarmInstance"></param>
        private void CollectOldAlarmInstance(IAlarmInstanceManager aim, Dictionary<string, IAlarmInstance> oldAlarmInstance)
        {
            foreach (var aiOld in aim.AlarmInstances)
            {
                // Add throws on two instances with the same variable instance, so variable
                // instances must be unique in the table.
                oldAlarmInstance.Add(aiOld.VariableInstance, aiOld);
            }
        }

        /// <summary>
        /// Compare new alarm instances with old, and identiy the changes
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="alarmInstances"></param>
        /// <param name="oldAlarmInstance"></param>
        /// <param name="changedAlarmInstance"></param>
        /// <param name="newFoundedAlarmInstance"></param>
        /// <returns></returns>
        private bool CheckAlarmInstanceCollection(int projectHandle, Guid objectGuid, Dictionary<string, IAlarmInstanceData> alarmInstances, Dictionary<string, IAlarmInstance> oldAlarmInstance, out int changedAlarmInstance, out int newFoundedAlarmInstance)
        {
            changedAlarmInstance = 0;
            newFoundedAlarmInstance = 0;
            bool bChanged = false;
            Guid? appGuid = AlarmCommon.GetApplicationGuid(projectHandle, objectGuid);

            AlarmGroupTemplateCollector col = new AlarmGroupTemplateCollector();
            Dictionary<IAlarmGroupTemplateObject, IAlarmGroupTemplateObjectTypeDefinition> _typeExpressions = new Dictionary<IAlarmGroupTemplateObject, IAlarmGroupTemplateObjectTypeDefinition>();
            Dictionary<string, List<IMetaObjectStub>> agtTemplates = col.GetAlarmGroupTemplateAllTypeDictionary(projectHandle, (Guid)appGuid, _typeExpressions);

            foreach (KeyValuePair<string, IAlarmInstanceData> p in alarmInstances)
            {
                // Schauen, ob es die Instanz schon gibt
                if (oldAlarmInstance.ContainsKey(p.Key))
                {
                    // Instanz besteht schon, prüfen auf Veränderung in Detail im AlarmGroupTemplate und in der BasenStyleDefinition
                    IAlarmInstance oldAi = oldAlarmInstance[p.Key];
                    bool bAlarmGroupTemplateEqual = CheckAlarmGroupTemplates(oldAi, p.Value.AlarmGroupTemplate, _typeExpressions, agtTemplates);

                    bool bBaseStyleIsDifferent = !oldAi.EqualityCheckAlarmGroupTemplateBase(p.Value.AlarmGroupTemplateBaseDefinition);
                    if (!bAlarmGroupTemplateEqual || bBaseStyleIsDifferent)
                    {
                        changedAlarmInstance++;
                        bChanged = true;
                    }
                    // the Instance existent already
                    // In jeden Fall entfernen
                    oldAlarmInstance.Remove(p.Key);
                }
                else
                {
                    // Neu Alarminstanz einfügen
                    newFoundedAlarmInstance++;
                    bChanged = true;
                }

            }
            // Kommt hier etwas rein, dann waren einige Alarminstanzieren nicht mehr vorhanden
            if (oldAlarmInstance.Count > 0)
            {
                bChanged = true;
            }
            return bChanged;
        }

        /// <summary>
        /// Vergleich ob die wir davon ausgehen können, ob die zu vergleichendenen Templates gleichwertig sind, indem wir prüfen, ob Referenz-MOD zum AlarmInstanceTemplate == Alarm Group Template oder ein aktuelles in der Liste
        /// Es wird geprüft ob es eins in der Liste einen Identischen mit gleicher GUID und gleicher Projekthandle gibt, also identisch ist
        /// </summary>
        /// <param name="aiOld">AlarmInstance bisher</param>
        /// <param name="agtRef">MO des nun der AlarmInstance zugeordneten AlarmGroupTemplates</param>
        /// <param name="agtTemplates">Alle gefundenen AlarmGroupTemplates mit Verzeichnis auf den Typexpression (BibName.Typname == Key.Value))</param>
        /// <returns></returns>
        private bool CheckAlarmGroupTemplates(IAlarmInstance aiOld, IMetaObjectStub agtRef, Dictionary<IAlarmGroupTemplateObject, IAlarmGroupTemplateObjectTypeDefinition> dictTypeExpression, Dictionary<string, List<IMetaObjectStub>> agtTemplates)
        {
            // Vergleichbarer IMO Typ, auf alle Fälle unverändert
           
             if (aiOld.EqualityCheckAlarmGroupTemplate(agtRef))
                return true;

            string key = "";
            IAlarmGroupTemplateObject t = APEnvironment.ObjectMgr.GetObjectToRead(agtRef.ProjectHandle, agtRef.ObjectGuid).Object as IAlarmGroupTemplateObject;
            if (t != null)
            {
                IAlarmGroupTemplateObjectTypeDefinition agtTypes;
                if (dictTypeExpression.TryGetValue(t, out agtTypes))
                {
                    key = AlarmCommon.GetAlarmGroupTemplateObjectTypeDefinitionKey(agtTypes);
                }
            }

            List<IMetaObjectStub> tempTemplate;
            if (!string.IsNullOrEmpty(key))
            {
                if (agtTemplates.TryGetValue(key, out tempTemplate))
                {
                    foreach (IMetaObjectStub m in tempTemplate)
                    {
                        if (aiOld.EqualityCheckAlarmGroupTemplate(m))
                        {
                            // Identisch
                            // Wenn Inhalt von Referenz gleich wird kein neuer Eintrag erzeugt!!
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #region IAlarmInstanceCheck Members

        /// <summary>
        /// Warning message
        /// </summary>
        public string WarningMessage
        {
            get { return _warningMessage; }
        }

        /// <summary>
        /// Warning editor position
        /// </summary>
        public long WarningEditorPosition
        {
            get { return _editorPositionMessage; }
        }

        #endregion
    }
}
