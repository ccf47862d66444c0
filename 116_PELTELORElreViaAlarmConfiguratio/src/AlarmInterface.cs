using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Objects.Functions;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// This interface is implemented by an service object that provides 
    /// functionality to collect alarm configuration data according to used
    /// alarm instances of given project.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstanceManager
    {
        /// <summary>
        /// Enumerable object containing all alarm instances.
        /// </summary>
        System.Collections.Generic.IEnumerable<IAlarmInstance> AlarmInstances { get; }

        /// <summary>
        /// Add an already existing alarm instance to the alarm instance list.
        /// </summary>
        /// <param name="variableInstance">The variable instance.</param>
        /// <param name="alarmgroupTemplate">The alarmgroup template.</param>
        /// <param name="alarmGroupInstance">The alarmgroup.</param>
        /// <param name="createAlarm">The flag which depicts if an alarmconfiguration for this alarmgroup has to be created.</param>
        /// <param name="agtBaseDefinition">The alarmgroup template base definition.</param>
        /// <param name="alarmConfig">Alarmgroup's belonging to an alarmconfiguration.</param>
        /// <returns>Returns the id of the added alarm instance.</returns>
        int AddAlarmInstance(string variableInstance, IMetaObjectStub alarmgroupTemplate, 
            IAlarmGroupObject alarmGroupInstance, bool createAlarm, System.Collections.Generic.List<IMetaObjectStub> agtBaseDefinition, 
            IAlarmConfigurationObject alarmConfig);

        /// <summary>
        /// Removes alarm group instance.
        /// </summary>
        /// <param name="variableInstance">The variable instance of the alarm group instance to be removed.</param>
        void RemoveAlarmInstance(string variableInstance);

        /// <summary>
        /// Update an existing alarm instance in the alarm instance list by a new alarm group template.
        /// </summary>
        /// <param name="variableInstance">The variable instance.</param>
        /// <param name="alarmgroupTemplate">The new alarmgroup template.</param>
        /// <param name="agtBaseDefinition">The alarmgroup template base definition.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The alarm group guid.</param>
        /// <param name="alarmConfig">The alarm group's alarm configuration.</param>
        /// <param name="uniqueId">Returns the ID of the alarm group.</param>
        /// <returns>Returns true, if success otherwise false.</returns>
        bool UpdateAlarmInstance(string variableInstance, IMetaObjectStub alarmgroupTemplate, System.Collections.Generic.List<IMetaObjectStub> agtBaseDefinition, 
            int projectHandle, System.Guid objectGuid, IAlarmConfigurationObject alarmConfig, out int uniqueId);

        /// <summary>
        /// Finds the IAlarmInstance object to the given uniqueId
        /// </summary>
        /// <param name="id">uniqueId</param>
        /// <returns>null if failed, IAlarmInstance if succeed</returns>
        IAlarmInstance FindById(int id);

        /// <summary>
        /// Gets or sets if the instance manager is updating.
        /// </summary>
        bool UpdatingAlarmInstances { set; get; }

        /// <summary>
        /// Gets or sets if the instance manager is just checking during compilation
        /// </summary>
        bool AlarmInstanceCheckDuringCompilation { set; get; }

        /// <summary>
        /// Gets or sets the proposed size of the latch variable array
        /// </summary>
        int MaximumNumberOfLatchVariables { set; get; }

        /// <summary>
        /// Maps for every class used in this configuration the ID of the class
        /// </summary>
        System.Collections.Generic.Dictionary<string, int> AlarmClassIdMapping { set; get; }

        /// <summary>
        /// Gets the alarm configuration that belongs to this instance Manager
        /// </summary>
        IAlarmConfigurationObject AlarmConfiguration { get; }

        /// <summary>
        /// Returns the number of instances with create alarms
        /// </summary>
        int AllAlarmsCount { get; }
    }

    /// <summary>
    /// This interface is implemented by an service object that provides 
    /// functionality to collect alarm configuration data according to used
    /// alarm instances of given project.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstanceManager2 :  IAlarmInstanceManager
    {
        /// <summary>
        /// Method for prepering the interface of an tracedependency polling
        /// </summary>
        void BeginUpdate();

        /// <summary>
        /// Method for signalise the closing of an tracedependency polling
        /// </summary>
        void EndUpdate();
    }

    /// <summary>
    /// This helper interface is implemented by an service object that provides 
    /// functionality to collect alarm configuration data according to used
    /// alarm instances of given project
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstanceProjectCompareManager
    {
        /// <summary>
        /// Method to add the given alarm instance to the instance manager helper and return instance id
        /// </summary>
        /// <returns>The id of the added instance.</returns>
        int AddAlarmInstanceViaProjectCompare(IAlarmInstance alarmInstance, IAlarmConfigurationObject alarmConfig);
    }

    /// <summary>
    /// This interface is implemented by an service object that provides 
    /// functionality to collect alarm configuration data.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstanceCollector
    {
        /// <summary>
        /// Collects the alarm instances of the given compile context.
        /// </summary>
        bool CollectInstanceAlarmsByCompileContext(int projectHandle, Guid objectGuid,
                                                   System.Collections.Generic.Dictionary<string, IAlarmInstanceData> alarmInstance,
                                                   bool suppressCompile = false, bool duringCheck = false);
    }

    /// <summary>
    /// Extends IAlarmInstanceData, which is declared further down; declaration order does not
    /// matter in C#.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstanceData2 : IAlarmInstanceData
    {
        /// <summary>
        /// Read-only flag exposed on the collected instance data, in addition to the single
        /// AlarmGroupTemplate of the base interface.
        /// </summary>
        bool MultipleAlarmGroupTemplates { get; }
    }

    /// <summary>
    /// This interface is implemented by an entity representing information about a
    /// alarm instance object collected by the alarm instance collector.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstanceData
	{
        /// <summary>
        /// Gets the instance path.
        /// </summary>
		string InstancePath					{ get; }

        /// <summary>
        /// Gets the alarm group template.
        /// </summary>
		IMetaObjectStub AlarmGroupTemplate	{ get; }

        /// <summary>
        /// Defines from what other alarm group template the alarm group template is derived.
        /// </summary>
		System.Collections.Generic.List<IMetaObjectStub> AlarmGroupTemplateBaseDefinition { get; }

        /// <summary>
        /// Gets the boolean value to decide if the instance alarm group should create an alarm configuration.
        /// </summary>
		bool Create							    { get; }
	}

    /// <summary>
    /// This helper interface is implemented by an service object that provides 
    /// functionality to handle temporary alarm configuration storage.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstanceTemporaryStorage
    {
        /// <summary>
        /// Gets/sets the current alarm instances.
        /// </summary>
        System.Collections.Generic.Dictionary<string, IAlarmInstanceData> CurrentAlarmInstances { get; set; }

        /// <summary>
        /// Gets the temporary storage.
        /// </summary>
        IAlarmInstanceTemporaryStorage GetAlarmInstanceTemporaryStorage();
    }

    /// <summary>
    /// Represents a service for updating alarm class id mapping and alarm group instance configuration.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstanceService
    {
        /// <summary>
        /// Creates or updates alarm group instances configuration according to added instances.
        /// </summary>
        /// <param name="projectHandle">project handle</param>
        /// <param name="objectGuid">object guid</param>
        /// <param name="instanceAlarmOptions">mainly instance</param>
        void CreateOrUpdateAlarmInstance(int projectHandle, Guid objectGuid, EInstanceAlarmOptions instanceAlarmOptions);

        /// <summary>
        /// Updates alarm class id mapping of an alarm instance manager.
        /// </summary>
        /// <param name="aimToModify">The instance which will be modified.</param>
        /// <param name="alarmConfigurationGuid">The objectGuid of the alarm configuration belonging to the instance.</param>
        void UpdateAlarmClassIdMapping(IAlarmInstanceManager aimToModify, Guid alarmConfigurationGuid);
    }

    /// <summary>
    /// Represents a service for updating alarm class id mapping and alarm group instance configuration.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstanceService2 : IAlarmInstanceService
    {
        /// <summary>
        /// Updates an alarm group instances configuration.
        /// </summary>
        /// <param name="projectHandle">project handle</param>
        /// <param name="objectGuid">object guid</param>
        /// <param name="alarmInstances">alarmInstances</param>
        /// <param name="instanceAlarmOptions">mainly instance</param>
        void UpdateAlarmInstance(int projectHandle, Guid objectGuid, System.Collections.Generic.Dictionary<string, IAlarmInstanceData> alarmInstances,
                                 EInstanceAlarmOptions instanceAlarmOptions);
    }

    /// <summary>
    /// Represents a service for checking a alarm instance and alarm group template.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstanceCheck
    {
        /// <summary>
        /// Checks the alarm group templates. This an be used to check user changes.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        /// <returns>An error type which represents the function call state</returns>
        AlarmInstanceCheckError CheckAlarmGroupTemplateValidity(int projectHandle, Guid objectGuid);

        /// <summary>
        /// Clears an error message for a alarm configuration object.
        /// </summary>
        /// <returns>
        /// <c>true</c> If no error occurred during this method call. 
        /// Otherwise <c>false</c>.
        /// </returns>
        bool ClearMessage();

        /// <summary>
        /// Checks the alarm group's alarm instance table.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The alarm configuration guid.</param>
        /// <param name="onBuild">Check for rebuild</param>
        /// <returns>An error type which represents the function call state</returns>
        AlarmInstanceCheckError CheckAlarmInstanceTableValidity(int projectHandle, Guid objectGuid, bool onBuild = false);
    }

    /// <summary>
    /// This interface is implemented by an entity representing information about a
    /// alarm group template that might be used as base definition for an alarm group template.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmGroupTemplateObjectTypeDefinition
	{
		/// <summary>
		/// Gets the type name.
		/// </summary>
		string TypeName { get; }

		/// <summary>
		/// Gets the library id.
		/// </summary>
		string LybrarieId { get; }
	}

    /// <summary>
    /// Represents a service for alarm group template instance management.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmManagerInstancesTemplateMappingHelper
    {
        /// <summary>
        /// Initializates the instance helper.
        /// </summary>
        /// <param name="projectHandle">project handle</param>
        /// <param name="applicationObjectGuid">application object guid</param>
        void Initialize(int projectHandle, Guid applicationObjectGuid);

        /// <summary>
        /// Returns a list of optional alarm group templates for a given alarm group template.
        /// </summary>
        /// <param name="agtObjReference">The base template object reference.</param>
        IEnumerable<IMetaObjectStub> GetOptionalAlarmGroupTemplates(IAlarmGroupTemplateObject agtObjReference);
    }

    /// <summary>
    /// Represents a service for alarm group template instance management.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmGroupTemplateCollector
    {
        /// <summary>
        /// Both lookups take the same project handle and object guid pair as the other services in
        /// this file.
        /// </summary>
        IEnumerable<IMetaObjectStub> GetAllAlarmGroupTemplateObject(int projectHandle, Guid objectGuid);
        IEnumerable<IMetaObjectStub> GetAllAlarmClassObject(int projectHandle, Guid objectGuid);
        /// <summary>
        /// Returns a string for a single template stub; no project context is passed.
        /// </summary>
        string GetPlaceholder(IMetaObjectStub alarmTemplateObject);
        /// <summary>
        /// Determines the type mapping between declaration type and alarm group template object.
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        [Obsolete("Don't use it anymore, use IAlarmGroupTemplateCollector2.GetAlarmGroupTemplateAllTypeDictionary instead")]
        Dictionary<string, IMetaObjectStub> GetAlarmGroupTemplateTypeDictionary(int projectHandle, Guid objectGuid);

        /// <summary>
        /// Returns incremented Id, sets to 1 if overflow occures
        /// </summary>
        uint GetNextIdWithOverflowCheck(IAlarmConfigurationObject alarmConfig);
    }

    /// <summary>
    /// Represents a service for alarm group template instance management.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmGroupTemplateCollector2 : IAlarmGroupTemplateCollector
    {
        /// <summary>
        /// Determines the type mapping between declaration type and alarm group template object.
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="applicationGuid"></param>
        /// <param name="dictTypeExpression">Dictionary containing all alarm group templates and their associated type definitions</param>
        /// <returns>Dictionary&lt;stTypeName, List&lt;IMetaObjectStub&gt;&gt;</returns>
        Dictionary<string, System.Collections.Generic.List<IMetaObjectStub>> GetAlarmGroupTemplateAllTypeDictionary(int projectHandle, Guid applicationGuid, 
            Dictionary<IAlarmGroupTemplateObject, IAlarmGroupTemplateObjectTypeDefinition> dictTypeExpression);
    }
}
