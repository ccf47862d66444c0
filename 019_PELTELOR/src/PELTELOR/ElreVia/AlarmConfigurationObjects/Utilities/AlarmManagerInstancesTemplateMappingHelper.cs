/*
 * Once Initialize has run, answers which alarm group template objects share the type of a given
 * template. Initialize stores the project and application and fills two dictionaries from an
 * AlarmGroupTemplateCollector: template object to type definition, and qualified type name to
 * template objects. GetOptionalAlarmGroupTemplates joins the two. Both dictionaries can also be
 * replaced through their public properties, and the lookup needs both to be set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities
{
    [TypeGuid("{E562BD94-A92E-42FC-855D-16A345A8B33E}")]
    public class AlarmManagerInstancesTemplateMappingHelper : IAlarmManagerInstancesTemplateMappingHelper
    {
        /// <summary>
        /// ProjectHandle and ApplicationObjectGuid are set only by Initialize and passed to the
        /// collector.
        /// </summary>
        int                                 ProjectHandle { get; set; }
        Guid                                ApplicationObjectGuid {get;set;}

        Dictionary<IAlarmGroupTemplateObject, IAlarmGroupTemplateObjectTypeDefinition> _dictTypeDefinition;
        public Dictionary<IAlarmGroupTemplateObject, IAlarmGroupTemplateObjectTypeDefinition> DictTypeDefinition
        {
            get { return _dictTypeDefinition; }
            set { _dictTypeDefinition = value; }
        }

        Dictionary<string, List<IMetaObjectStub>> _agtTemplates;
        public Dictionary<string, List<IMetaObjectStub>> AgtTemplates
        {
            get { return _agtTemplates; }
            set { _agtTemplates = value; }
        }


        public AlarmManagerInstancesTemplateMappingHelper()
        {
        }

        /// <summary>
        /// Each call replaces both dictionaries with new ones built for the given application.
        /// </summary>
        public void Initialize(int projectHandle, Guid applicationObjectGuid)
        {
            ProjectHandle = projectHandle;
            ApplicationObjectGuid = applicationObjectGuid;

            IAlarmGroupTemplateCollector2 alarmGroupTemplateCollector = new AlarmGroupTemplateCollector();
            _dictTypeDefinition = new Dictionary<IAlarmGroupTemplateObject, IAlarmGroupTemplateObjectTypeDefinition>();
            _agtTemplates = alarmGroupTemplateCollector.GetAlarmGroupTemplateAllTypeDictionary(ProjectHandle, ApplicationObjectGuid, _dictTypeDefinition);
        }

        //Given an AlarmGroupTemplate object it returns all available alamr group template of this object's type
        public IEnumerable<IMetaObjectStub> GetOptionalAlarmGroupTemplates(IAlarmGroupTemplateObject agtObjReference)
        {
            if (agtObjReference == null)
            {   // empty list instead of null
                return new List<IMetaObjectStub>();
            }

            List<IMetaObjectStub> availableObjectStub = null;
            if (_dictTypeDefinition.ContainsKey(agtObjReference))
            {
                string keyQualifiedTypeName;
                IAlarmGroupTemplateObjectTypeDefinition agtTypeDefinitionString = _dictTypeDefinition[agtObjReference];
                if (string.IsNullOrEmpty(agtTypeDefinitionString.LybrarieId))
                {
                    keyQualifiedTypeName = agtTypeDefinitionString.TypeName;
                }
                else
                {
                    keyQualifiedTypeName = agtTypeDefinitionString.LybrarieId + "." + agtTypeDefinitionString.TypeName;
                }
                if (!string.IsNullOrEmpty(keyQualifiedTypeName) && _agtTemplates.ContainsKey(keyQualifiedTypeName))
                {
                    availableObjectStub = _agtTemplates[keyQualifiedTypeName];
                }
            }

            // Callers must tell this null result apart from the empty list returned for a null
            // argument.
            return availableObjectStub;
        }

    }


}
