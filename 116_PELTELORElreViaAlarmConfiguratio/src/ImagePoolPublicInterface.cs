using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Containers;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects.Functions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Resources;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Compiler;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    #region Public interface IConfigurable ---------------------------------------
    /// <summary>
    /// This interface is implemented by every configurable alarm system entity.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IConfigurable
    {
        /// <summary>
        /// Default name of implementing entity.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Can coontain displayable details about a concrete configuration.
        /// </summary>
        string Details { get; }
    }
    #endregion

    #region Public interface ISettingsCheck --------------------------------------
    /// <summary>
    /// implemented by objects that can check their runtime settings.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmSettingsCheck
    {
        /// <summary>
        /// Checks the given task priority.
        /// </summary>
        AlarmSettingsCheckError CheckTaskPriority(int iTaskPriority);

        /// <summary>
        /// Checks the given task interval.
        /// </summary>
        AlarmSettingsCheckError CheckTaskInterval(int iTaskIntervalMs);
    }
    #endregion

    #region Public interface IAlarmConfigurationObject ---------------------------
    /// <summary>
    /// implemented by an AlarmConfiguration.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmGroupObject3 : IAlarmGroupObject2
    {
        /// <summary>
        /// For a given alarm returns the current value of the associated enumeration (Enum value).
        /// </summary>
        /// <param name="alarm">an alarm</param>
        /// <returns>current internal alarm identifier</returns>
        long GetEnumValue(IAlarm alarm);
    }

    /// <summary>
    /// Cached variant of IAlarmGroupObject2
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmGroupObject4 : IAlarmGroupObject3
    {
        /// <summary>
        /// Cached variant of IAlarmGroupObject.Alarms
        /// </summary>
        IEnumerable<IAlarm> AlarmsFast { get; }
    }

    /// <summary>
    /// implemented by an AlarmConfiguration.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmGroupObject5 : IAlarmGroupObject4
    {
        /// <summary>
        /// For a given alarm returns the effective internal identifier.
        /// </summary>
        /// <param name="alarm"></param>
        /// <returns>the effective internal alarm id</returns>
        uint GetEffectiveInternalAlarmId(IAlarm alarm);

        /// <summary>
        /// Enumerable sequence of instances of the alarm group.
        /// </summary>
        IEnumerable<IAlarmInstance> AlarmInstances { get; }
    }

    /// <summary>
    /// implemented by an AlarmConfiguration.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmGroupObject6 : IAlarmGroupObject5
    {
        /// <summary>
        /// Latch variable count as last assigned by a caller; this interface never derives it, so
        /// it stays whatever was set until set again.
        /// </summary>
        int PrevLatchVarCount { get; set; }
    }
    #endregion

    #region Public interface IAlarmIdGeneratorService ----------------------------
    /// <summary>
    /// implemented by an object providing services for generation of internal alarm identifiers.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmIdGeneratorService
    {
        /// <summary>
        /// Finds duplicate internal ids and updates the problematic ids. 
        /// The Listidset and the business logic of the existing configuration
        /// data structure (AlarmClass, Alarm) is updated from the problematic ids
        /// and the new one is written in the datastructure.
        /// </summary>
        /// <param name="alarmConfigurationObject"></param>
        /// <returns>list of duplicate ids</returns>
        IEnumerable<string> FindAndUpdateAllDuplicateInternalIDs(IAlarmConfigurationObject alarmConfigurationObject);
    }

    #endregion

    #region Public interface AlarmManagerToolkit ---------------------------------
    /// <summary>
    /// This interface is implemented by an tool kit class that provides some 
    /// useful methods to determine alarm configuration relevant objects on the 
    /// basis of the name of the object as it is defined in a task configuration 
    /// and a reference meta object that represents its context.
    /// Supported alarm configuration relevant objects are AlarmGroup, AlarmClass.
    /// AlarmGroup support includes the "all" keyword's and the square brackets
    /// inside index expression that specify a list of AlarmClass objects or index
    /// ranges.
    /// Furthermore some methods are provided to determine strings for 
    /// code generation. This string will determine the VAR_GLOBAL variable currently 
    /// generated for each alarmconfigurationobject.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmManagerToolkit
    {
        /// <summary>
        /// Determines the AlarmGroup objects for the given definition on the given context.
        /// </summary>
        /// <param name="stConfigurationValue">AlarmGroup specification as entered in the task configuration</param>
        /// <param name="mosAppl">meta object representing the context</param>
        /// <param name="alarmGroups">alarm class array receiving the determined alarm classes</param>
        /// <param name="bAllSelected">flag indicating if "all" keyword detected</param>
        /// <returns>possibly created error message</returns>
        string DetermineAlarmGroups(string stConfigurationValue, IMetaObjectStub mosAppl, out IAlarmGroupObject[] alarmGroups, out bool bAllSelected);

        /// <summary>
        /// Determines the AlarmClass objects for the given definition on the given context.
        /// </summary>
        /// <param name="stConfigurationValue">alarm class specification as entered in the task configuration</param>
        /// <param name="mosAppl">meta object representing the context</param>
        /// <param name="alarmClasses">alarmgroup array receiving the determined AlarmGroupObject</param>
        /// <param name="bAllSelected">flag indicating if "all" keyword detected</param>
        /// <returns>possibly created error message</returns>
        string DetermineAlarmClasses(string stConfigurationValue, IMetaObjectStub mosAppl, out IAlarmClassObject[] alarmClasses, out bool bAllSelected);

        /// <summary>
        /// Determines variable according to the given alarm group object id.
        /// </summary>
        /// <param name="alarmGroup">meta object representing the context</param>
        /// <returns>name of variable</returns>
        string GetGeneratedArrayName(IAlarmGroupObject alarmGroup);
    }
    #endregion

    #region Public interface AlarmManagerToolkit2 --------------------------------
    /// <summary>
    /// enhancement of <see cref="IAlarmManagerToolkit"/> 
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmManagerToolkit2 : IAlarmManagerToolkit
    {
        /// <summary>
        /// Determines variable according to the given alarm group object.
        /// </summary>
        /// <param name="alarmGroup">meta object representing the alarm group</param>
        /// <param name="stGeneratedAlarmGVL">Name of the alarm global variable</param>
        /// <returns>name of variable</returns>
        string GetGeneratedArrayName(IAlarmGroupObject alarmGroup,string stGeneratedAlarmGVL);

        /// <summary>
        /// Determines generated array substrings.
        /// </summary>
        /// <param name="stArrayPrefix">common array prefix</param>
        /// <param name="stArraySuffixAlarms">suffix for standard alarms</param>
        /// <param name="stArraySuffixEvents">suffix for events</param>
        void GetGeneratedArraySubstrings(out string stArrayPrefix, out string stArraySuffixAlarms, out string stArraySuffixEvents);
    }
    #endregion

    #region Public interface AlarmManagerToolkit3 --------------------------------
    /// <summary>
    /// enhancement of <see cref="IAlarmManagerToolkit2"/> 
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmManagerToolkit3 : IAlarmManagerToolkit2
    {
        /// <summary>
        /// Default value for the AlarmClass configuration.
        /// </summary>
        /// <returns>Default number of logical alarms (used for LatchVar[])</returns>
        int GetDefaultNumberLatchVars();
    }
    #endregion

    #region Public interface AlarmManagerToolkit4 --------------------------------
    /// <summary>
    /// enhancement of <see cref="IAlarmManagerToolkit3"/> 
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmManagerToolkit4 : IAlarmManagerToolkit3
    {
        /// <summary>
        /// Determines generated alarm group instance name.
        /// </summary>
        /// <param name="alarmGroup">meta object representing the alarm group</param>
        /// <param name="stGeneratedAlarmGVL">Name of the alarm global variable</param>
        /// <returns>name of variable</returns>
        string GetGeneratedAlarmGroupInstanceName(IAlarmGroupObject alarmGroup, string stGeneratedAlarmGVL = "");

        /// <summary>
        /// Determines Max count of latch variables and max count of messages defined by the alarm configuration
        /// </summary>
        /// <param name="alarmConfiguration">Alarm configuration object</param>
        /// <param name="iMaxCountLatchVariables">(out) Max count of latch variables</param>
        /// <param name="iMaxCountMessages">(out) Max count of defined messages</param>
        void GetMaxCountLatchVariablesAndMessages(IAlarmConfigurationObject alarmConfiguration, out int iMaxCountLatchVariables, out int iMaxCountMessages);
    }
    #endregion

    #region Public interface ICallNotifiable -------------------------------------
    /// <summary>
    /// This interface is implemented by an entity representing information about a
    /// function block call that can be do in reaction to some event happening 
    /// within the domain of alarm notification.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface ICallNotifiable : IAlarmNotifiable
    {
        /// <summary>
        /// Gets or sets the call expression.
        /// </summary>
        string FunctionblockInstance { get; set; }

        /// <summary>
        /// Gets or sets the type name of a structure that will be
        /// passed as a last argument of a function block call to notify
        /// the called function block with information about an actual condition. 
        /// </summary>
        string AdditionalParameterStructure { get; set; }

        /// <summary>
        /// Gets or sets the structure component assignment that 
        /// describes the assignment of value to a single structure component.
        /// </summary>
        IStructureComponentAssignment[] StructureComponents { get; set; }

        /// <summary>
        /// Tells wether a call parameter (of given type class) can be notified in the context 
        /// of alarm notification.
        /// </summary>
        bool IsSupportedType(TypeClass type);
        /// <summary>
        /// Builds assignment entries from a call signature; the result has the same array type that
        /// the StructureComponents setter accepts.
        /// </summary>
        IStructureComponentAssignment[] CreateStructureComponentAssignments(ISignature signature);

    }
    #endregion

    #region Public interface IStructureComponentAssignment -----------------------
    /// <summary>
    /// Represents the assignment of a value to a single structure component.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IStructureComponentAssignment : ICloneable
    {
        /// <summary>
        /// Gets or sets the assigned structure component.
        /// </summary>
        string LValue { get; set; }

        /// <summary>
        /// Gets or sets the assigned value.
        /// </summary>
        string RValue { get; set; }

        /// <summary>
        /// Gets or sets the type class of the structure component.
        /// </summary>
        TypeClass Type { get; set; }

        /// <summary>
        /// Gets or sets whether the assignment is mandatory.
        /// </summary>
        bool Mandatory { get; set; }
    }
    #endregion

    #region Public interface IMessageNotifiable ----------------------------------
    /// <summary>
    /// This interface is implemented by an entity representing information about a
    /// message that must be written to behind a given logger.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IMessageNotifiable : IAlarmNotifiable
    {
        /// <summary>
        /// Gets or sets a message identifier that is associated with the message.
        /// </summary>
        string Message { get; set; }
    }
    #endregion

    #region Public interface IVariableNotifiable ---------------------------------
    /// <summary>
    /// This interface is implemented by an entity representing information about an
    /// variable.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IVariableNotifiable : IAlarmNotifiable
    {
        /// <summary>
        /// LValue of the assignment to the variable.
        /// </summary>
        string LValue { get; set; }

        /// <summary>
        /// RValue of the assignment to the variable.
        /// </summary>
        string RValue { get; set; }
    }
    #endregion

    #region Public interface IExecuteNotifiable ----------------------------------
    /// <summary>
    /// This interface is implemented by an entity representing information about a
    /// function block call that can be do in reaction to some event happening 
    /// within the domain of alarm notification.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IExecuteNotifiable : IAlarmNotifiable
    {
        /// <summary>
        /// Gets or sets the call expression.
        /// </summary>
        string Executable { get; set; }

        /// <summary>
        /// Parameter list of the executable.
        /// </summary>
        string[] Parameters { get; set; }
    }
    #endregion

    #region Public interface IAlarmNotifiable ------------------------------------
    /// <summary>
    /// This class represents an entity representing information about a
    /// action that must be do by a runtime.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmNotifiable : IConfigurable
    {
        /// <summary>
        /// Gets a newly created instance of the implementing class.
        /// </summary>
        IAlarmNotifiable NewInstance { get; }

        /// <summary>
        /// Get all searchable text blocks for given table position.
        /// </summary>
        SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition, int iIndex);

        /// <summary>
        /// Return a snippet with marker that can be used for global variable generation.
        /// </summary>
        string GetContentString(EditorPosition position);

        /// <summary>
        /// Replaces the string within the given editor position by the given replacement.
        /// </summary>
        /// <param name="position">editor position containing the string to be replaced</param>
        /// <param name="nPositionOffset">new position within the string to be replaced</param>
        /// <param name="nLength">length for replacement</param>
        /// <param name="stReplacement">new substring of the string to be replaced</param>
        IMessage Replace(EditorPosition position, short nPositionOffset, int nLength, string stReplacement);
    }
    #endregion

    #region Public interface IAlarmNotifiable2 -----------------------------------
    /// <summary>
    /// This class represents an entity representing information about a
    /// action that must be do by a runtime.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmNotifiable2 : IAlarmNotifiable
    {
        /// <summary>
        /// Determines whether the given expression refers to a supported notifyable.
        /// </summary>
        bool IsSupportedExpression(IExpression expression);

        /// <summary>
        /// Derives this instance from the given detail string.
        /// </summary>
        /// <param name="stDetail"></param>
        bool DeriveConfiguration(string stDetail);
    }
    #endregion

    #region Public interface IAlarmNotifiableFactory -----------------------------
    /// <summary>
    /// An implementing class may provide one or more entities representing information about
    /// an action that must be do by a runtime. These entries are the supported instances.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmNotifiableFactory
    {
        /// <summary>
        /// Gets the set of supported instances.
        /// </summary>
        IAlarmNotifiable[] SupportedInstances { get; }
    }
    #endregion

    #region Public interface IAlarmNotificationAction ----------------------------
    /// <summary>
    /// Represents a notification action executed on relevant alarm state transitions.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmNotificationAction
    {
        /// <summary>
        /// Gets or sets the executed notifiable.
        /// </summary>
        IAlarmNotifiable Executable { get; set; }

        /// <summary>
        /// Gets the underlying alarm state graph.
        /// </summary>
        IAlarmStateGraph StateGraph { get; }

        /// <summary>
        /// Adds a relevant transition.
        /// </summary>
        void AddRelevantTransition(AlarmStateTransition alarmStateTransition);

        /// <summary>
        /// Removes a relevant transition.
        /// </summary>
        void RemoveRelevantTransition(AlarmStateTransition alarmStateTransition);

        /// <summary>
        /// Determines whether the given transition is relevant.
        /// </summary>
        bool IsRelevantTransition(AlarmStateTransition alarmStateTransition);

        /// <summary>
        /// Gets or sets the deactivation.
        /// </summary>
        string Deactivation { get; set; }

        /// <summary>
        /// Replaces the string of the given property within the given editor position by the given replacement.
        /// </summary>
        IMessage Replace(AlarmNotificationActionProperty prop, EditorPosition position, short nPositionOffset, int nLength, string stReplacement);
    }

    /// <summary>
    /// Represents a column lookup for the notification action grid.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmNotificationActionColumnLookup
    {
        /// <summary>
        /// Initializes the lookup for the given count of alarm state transitions.
        /// </summary>
        void Initialize(int iCountAlarmStateTransitions);

        /// <summary>
        /// Returns the column index for the given property.
        /// </summary>
        int GetColumnIndex(AlarmNotificationActionProperty prop);

        /// <summary>
        /// Reverse funktion.
        /// </summary>
        AlarmNotificationActionProperty GetProperty(int iColumnIndex);
    }

    /// <summary>
    /// Creates notification actions.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmNotificationActionFactory
    {
        /// <summary>
        /// Creates a notification action for the given acknowledge method.
        /// </summary>
        IAlarmNotificationAction CreateInstance(AcknowledgeMethod acknowledgeMethod);

        /// <summary>
        /// Creates a notification action for the given acknowledge method based on the given template.
        /// </summary>
        IAlarmNotificationAction CreateInstance(AcknowledgeMethod acknowledgeMethod, IAlarmNotificationAction template);
    }
    #endregion

    #region Public interface IAlarmStateGraph ------------------------------------
    /// <summary>
    /// Represents the states and transitions of an alarm.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmStateGraph
    {
        /// <summary>
        /// Gets the alarm states.
        /// </summary>
        AlarmState[] States { get; }

        /// <summary>
        /// Gets the alarm state transitions.
        /// </summary>
        AlarmStateTransition[] Transitions { get; }
    }

    /// <summary>
    /// Creates alarm state graphs.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmStateGraphFactory
    {
        /// <summary>
        /// Creates the alarm state graph for the given acknowledge method.
        /// </summary>
        IAlarmStateGraph CreateInstance(AcknowledgeMethod acknowledgeMethod);
    }
    #endregion

    #region Public enum ObservationType ------------------------------------------
    /// <summary>
    /// Kinds of alarm observation.
    /// </summary>
    [TypeGuidAttribute("{0B3D20BB-FB9F-4227-A983-449FA42FECF0}")]
    [StorageVersionAttribute("3.4.3.0")]
    public enum ObservationType
    {
        /// <summary>
        /// Every member carries an explicit number, so reordering the list keeps each value's
        /// meaning. The enum is marked with a type guid and a storage version, so changing a number
        /// would change how stored values are read.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        Digital = 0,
        [ReleasedEnumMemberAttribute]
        UpperLimit = 1,
        [ReleasedEnumMemberAttribute]
        LowerLimit = 2,
        [ReleasedEnumMemberAttribute]
        OutOfArea = 3,
        [ReleasedEnumMemberAttribute]
        ForbiddenArea = 4,
        [ReleasedEnumMemberAttribute]
        Change = 5,
        [ReleasedEnumMemberAttribute]
        Event = 6,
        /// <summary>
        /// The trailing comma is allowed in C#, so a new member can follow with a new explicit
        /// number.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        AlarmAPI = 7,
        // The names 019's generators of other versions give the kinds: the data-source version's (an alarm on a
        // data source's value, the value kinds of its expressions), and the observation-type interfaces' names
        // (aliases where the kind is the same).
        DataSourceType = 8,
        Analog = 9,
        Integer = 10,
        DWordBits = 11,
        Expression = 12,
        Properties = 13,
        IOccurPeriodicallyObservationType = 14,
        IPortObservationType = 15,
        IVariableObservationType = 16,
        IExpressionObservationType = Digital,
        IOccurOnExpressionObservationType = Event,
        IChangeObservationType = Change,
        IAlarmAPIObservationType = AlarmAPI,
        INamedAlarmAPIObservationType = AlarmAPI,
        // The alarm group editor's names of other versions: the kinds by their upper-case and observation names
        // (aliases), and kinds this version does not have (an event alarm that does not latch, a combined and an
        // other observation, a data point of a source).
        DIGITAL = Digital,
        UPPER_LIMIT = UpperLimit,
        LOWER_LIMIT = LowerLimit,
        OUT_OF_AREA = OutOfArea,
        FORBIDDEN_AREA = ForbiddenArea,
        CHANGE = Change,
        EventObservation = Event,
        EventNonLatching = 17,
        Combi = 18,
        Other = 19,
        SourceDataPointObservation = 20,
        // The observation type actions' names of two other versions: by the event that raises the alarm (aliases
        // of the kinds that watch for it), and an observation that is online or never raises (kinds of their own).
        OnTrue = Digital,
        OnRisingEdge = UpperLimit,
        OnFallingEdge = LowerLimit,
        OnAreaEnter = ForbiddenArea,
        OnAreaLeave = OutOfArea,
        RisingEdge = UpperLimit,
        FallingEdge = LowerLimit,
        Range = OutOfArea,
        Delta = Change,
        Online = 21,
        Never = 22,
        // The alarm compare's (018) names of the two area kinds (aliases).
        AreaOutside = OutOfArea,
        AreaInside = ForbiddenArea,
    }
    #endregion

    #region Public interface IObservationType ------------------------------------
    /// <summary>
    /// Represents the kind of observation of an alarm.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IObservationType : IConfigurable
    {
        /// <summary>
        /// Gets the observation type.
        /// </summary>
        ObservationType Type { get; }

        /// <summary>
        /// Gets a newly created instance of the implementing class.
        /// </summary>
        IObservationType NewInstance { get; }

        /// <summary>
        /// Get all searchable text blocks for given table position.
        /// </summary>
        SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition);

        /// <summary>
        /// Return a snippet for the given position.
        /// </summary>
        string GetContentString(EditorPosition position);

        /// <summary>
        /// Replaces the string within the given editor position by the given replacement.
        /// </summary>
        IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup);
    }

    /// <summary>
    /// Provides the supported observation types.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IObservationTypeFactory
    {
        /// <summary>
        /// Gets the set of supported instances.
        /// </summary>
        IObservationType[] SupportedInstances { get; }
    }

    /// <summary>
    /// Represents an observation based on an expression.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IExpressionObservation : IObservationType
    {
        /// <summary>
        /// Gets or sets the observed expression.
        /// </summary>
        string Expression { get; set; }

        /// <summary>
        /// Gets the supported operators.
        /// </summary>
        Operator[] SupportedOperators { get; }

        /// <summary>
        /// Returns the language model contribution of this observation.
        /// </summary>
        string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition);
    }

    /// <summary>
    /// Enhancement of <see cref="IExpressionObservation"/>
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IExpressionObservation2 : IExpressionObservation
    {
        /// <summary>
        /// Derives this instance from the given expression.
        /// </summary>
        bool DeriveExpression(string stExpression);

        /// <summary>
        /// Checks whether the given operator is supported.
        /// </summary>
        void CheckSupportedOperator(Operator op);
    }

    /// <summary>
    /// Enhancement of <see cref="IExpressionObservation2"/> supporting lazy variables.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IExpressionObservation3 : IExpressionObservation2
    {
        /// <summary>
        /// Returns the language model contribution of this observation using the given lazy variables.
        /// </summary>
        string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables);

        /// <summary>
        /// Returns the count of required lazy variables.
        /// </summary>
        int RequiredLazyVariables();

        /// <summary>
        /// Returns the language model assigning the lazy variables.
        /// </summary>
        string GetLanguageModelAssignLazyVariables(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables);
    }

    /// <summary>
    /// Represents an expression observation supporting a hysteresis.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IHysteresisSupportingObservation : IExpressionObservation
    {
        /// <summary>
        /// Gets or sets the hysteresis.
        /// </summary>
        string Hysteresis { get; set; }

        /// <summary>
        /// Returns the expression considering the hysteresis.
        /// </summary>
        string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition);
    }

    /// <summary>
    /// Enhancement of <see cref="IHysteresisSupportingObservation"/> supporting lazy variables.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IHysteresisSupportingObservation2 : IHysteresisSupportingObservation
    {
        /// <summary>
        /// Returns the expression considering the hysteresis using the given lazy variables.
        /// </summary>
        string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables);

        /// <summary>
        /// Returns the count of required lazy variables.
        /// </summary>
        int RequiredLazyVariables();

        /// <summary>
        /// Returns the language model assigning the lazy variables.
        /// </summary>
        string GetLanguageModelAssignLazyVariables(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables);
    }

    /// <summary>
    /// Represents an observation comparing the expression with a single value.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface ISingleComparisonObservation : IExpressionObservation
    {
        /// <summary>
        /// Gets or sets the comparison operator.
        /// </summary>
        Operator Comparison { get; set; }

        /// <summary>
        /// Gets or sets the expression to compare with.
        /// </summary>
        string ExpressionToCompare { get; set; }
    }

    /// <summary>
    /// Represents an observation of an area between a lower and an upper bound.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAreaObservation : IHysteresisSupportingObservation
    {
        /// <summary>
        /// Gets or sets the comparison operator of the lower bound.
        /// </summary>
        Operator ComparisonLowerBound { get; set; }

        /// <summary>
        /// Gets or sets the lower bound.
        /// </summary>
        string LowerBound { get; set; }

        /// <summary>
        /// Gets or sets the comparison operator of the upper bound.
        /// </summary>
        Operator ComparisonUpperBound { get; set; }

        /// <summary>
        /// Gets or sets the upper bound.
        /// </summary>
        string UpperBound { get; set; }
    }
    #endregion

    #region Public interface ISupportSimpleCsvExport -----------------------------
    /// <summary>
    /// This interface has to be implemented by every entity of this project that supports simple csv export.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface ISupportSimpleCsvExport
    {
        /// <summary>
        /// Returns a part of csv string. This part contains overall CountColumns records. Records are
        /// separeted by the given delimiter.
        /// </summary>
        string GetCsvSnippet(string stDelimiter, int iCountColumns);
    }
    #endregion

    #region Public interface ISupportSimpleCsvImport -----------------------------
    /// <summary>
    /// This interface has to be implemented by every entity of this project that supports simple csv import.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface ISupportSimpleCsvImport
    {
        /// <summary>
        /// Fills by parsing CsvDat starting from the given row.
        /// </summary>
        ICollection<IMessage> FillFromCsv(string[] stCsvData, int iRow, int iColumn);
    }
    #endregion

    #region Public interface IDisplayOptions -------------------------------------
    /// <summary>
    /// Represents the alarm class display settings.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDisplayOptions
    {
        /// <summary>
        /// Gets or sets appropriate font name.
        /// </summary>
        string FontName { get; set; }

        /// <summary>
        /// Gets or sets appropriate font size.
        /// </summary>
        float FontSize { get; set; }

        /// <summary>
        /// Gets or sets appropriate font style.
        /// </summary>
        FontStyleFlags Style { get; set; }

        /// <summary>
        /// Gets or sets appropriate font color.
        /// </summary>
        System.Drawing.Color FontColor { get; set; }

        /// <summary>
        /// Gets or sets appropriate background color.
        /// </summary>
        INullableColor BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets appropriate bitmap Id.
        /// </summary>
        string BitmapID { get; set; }

        /// <summary>
        /// Gets or sets whether icon background is transparent.
        /// </summary>
        bool Transparent { get; set; }
        
        /// <summary>
        /// Gets or sets the color for transparency.
        /// </summary>
        INullableColor TransparentColor { get; set; }
    }
    #endregion

    #region Public interface INullableColor --------------------------------------
    /// <summary>
    /// Represents a color that may be unset.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface INullableColor
    {
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        System.Drawing.Color Color { get; set; }
    }
    #endregion

    #region Public interface IDisplayOptionsColumnLookup -------------------------
    /// <summary>
    /// Represens a column lookup for display options grid. 
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDisplayOptionsColumnLookup
    {
        /// <summary>
        /// Returns the column index for the given property.
        /// </summary>
        int GetColumnIndex(DisplayOptionsProperty prop);

        /// <summary>
        /// Reverse funktion.
        /// </summary>
        DisplayOptionsProperty GetProperty(int iColumnIndex);
    }
    #endregion

    #region Public Interface IEditorPositionCalculator ---------------------------
    /// <summary>
    /// Represents a calculator for editor positions within the table editor.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IEditorPositionCalculator
    {
        /// <summary>
        /// Calculates the EditorPosition.
        /// </summary>
        EditorPosition CalculateEditorPosition(EmbeddedSubelement offset, int iRowIdentifier, byte byCol);

        /// <summary>
        /// Determines EditorPosition parameters.
        /// </summary>
        bool DetermineEditorPosition(EditorPosition position, out EmbeddedSubelement offset, out int iRowIdentifier, out byte byCol);
    }

    /// <summary>
    /// Extended version of IEditorPositionCalculator able to represent
    /// two hierarchy levels in table editor rows.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IEditorPositionCalculator2 : IEditorPositionCalculator
    {
        /// <summary>
        /// Determines EditorPosition parameters. <see cref="IEditorPositionCalculator"/>
        /// </summary>
        bool DetermineEditorPosition(EditorPosition position, out EmbeddedSubelement offset, out int iRowIdentifierMajor, out int iRowIdentifierMinor, out byte byCol);

        /// <summary>
        /// Combines both row identifiers.
        /// </summary>
        /// <param name="iIndexMajor">The major index value.</param>
        /// <param name="iIndexMinor">The minor index value.</param>
        /// <returns>The combined row identifier.</returns>
        int CombineRows(int iIndexMajor, int iIndexMinor);
    }
    #endregion

    #region Public interface IAlarmManagementMessageCategory ---------------------
    /// <summary>
    /// Represents a validation message category of the alarm management project.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmManagementMessageCategory
    {
        /// <summary>
        /// Add a new message to the message category of the alarm management project.
        /// </summary>
        /// <param name="stErrMsg">error message text</param>
        /// <param name="iProjectHandle">project handle</param>
        /// <param name="gdObject">obj guid</param>
        /// <param name="position">Position inside Alarmtable</param>
        /// <param name="severity">error severity</param>
        ///<returns>true if new error has been added, false if error already existed</returns>
        bool AddMessage(string stErrMsg, int iProjectHandle, Guid gdObject, EditorPosition position, Severity severity);
    }
    #endregion

    #region Public interface IImagePoolItemDescription ---------------------------
    /// <summary>
    /// Represents an alarm image pool item as handled by referenced image pools.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IImagePoolItemDescription
    {
        /// <summary>
        /// Gets the item's id.
        /// </summary>
        string ImageID { get; }

        /// <summary>
        /// Gets the item's file name.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Gets the item's imagepool component item.
        /// </summary>
        IImagePoolItem Item { get; }

        /// <summary>
        /// Gets the alarm class referencing this item (can be null)
        /// </summary>
        IAlarmClassObject ReferencingAlarmClass { get; }
    }
    #endregion

    #region Public interface IReferencedImagePool --------------------------------
    /// <summary>
    /// Represents an alarm related data holder for image pool references.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IReferencedImagePool
    {
        /// <summary>
        /// Determines whether the image pool contains an image pool item with a specific image id.
        /// </summary>
        bool ContainsImage(string stImageId);

        /// <summary>
        /// Add the given image pool item.
        /// </summary>
        void Add(IImagePoolItem item, IAlarmClassObject referencingAlarmClass);

        /// <summary>
        /// Adds missing items from the given other not referenced image pool.
        /// </summary>
        void AddItemsIfNotExisting(IReferencedImagePool other);

        /// <summary>
        /// Gets the name of the image pool.
        /// </summary>
        string ImagePoolName { get; }

        /// <summary>
        /// Gets the image pool object of the referenced image pool. The image pool object needs
        /// not to be part of the project.
        /// </summary>
        IImagePoolObject ImagePool { get; }

        /// <summary>
        /// Gets all image pool item descriptions of this referenced image pool.
        /// </summary>
        ICollection<IImagePoolItemDescription> ImagePoolItems { get; }
    }
    #endregion

    #region Public interface IAlarmInstance --------------------------------------
    /// <summary>
    /// Represents a single instance of an alarm group.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstance
    {
        /// <summary>
        /// Returns the defined variable instance.
        /// </summary>
        string VariableInstance { get; }

        /// <summary>
        /// Creates alarm for this alarm group instance.
        /// </summary>
        bool CreateAlarm { get; set; }

        /// <summary>
        /// Returns an id unique referred by this alarm group instance.
        /// </summary>
        int UniqueId { get; }

        /// <summary>
        /// Returns the alarm group template object.
        /// </summary>
        IAlarmGroupTemplateObject GetAlarmGroupTemplate(int projectHandle, Guid objectGuid);

        /// <summary>
        /// Returns the alarm group template name.
        /// </summary>
        string AlarmGroupTemplateName { get; }

        /// <summary>
        /// Returns the alarm group template definition guid.
        /// </summary>
        Guid AlarmGroupTemplateDefinitionGuid { get; }

        /// <summary>
        /// Returns the alarm group template definition library company.
        /// </summary>
        string AlarmGroupTemplateDefinitionLibCompany { get; }

        /// <summary>
        /// Returns the alarm group template definition.
        /// </summary>
        string AlarmGroupTemplateDefinitionLibTitle { get; }

        /// <summary>
        /// Sets the alarm group templates definitions.
        /// </summary>
        void SetAlarmGroupTemplateDefinitionValues(string stName, Guid gdGuid, string stLibCompany, string stLibTitle);

        /// <summary>
        /// Returns the alarm group instance object.
        /// </summary>
        IAlarmGroupObject GetAlarmGroupInstance(int projectHandle, Guid objectGuid);

        /// <summary>
        /// Sets the alarm group instance object.
        /// </summary>
        void SetAlarmGroupInstance(IAlarmGroupObject alarmGroupInstance);

        /// <summary>
        /// Returns the alarm group instance name.
        /// </summary>
        string AlarmGroupName { get; }

        /// <summary>
        /// Returns the alarm group instances guids.
        /// </summary>
        Guid AlarmGroupGuid { get; }

        /// <summary>
        /// Creates a new alarm group internal object.
        /// </summary>
        void CreateNewAlarmGroupInternalObject(string stName, Guid gdGuid);

        /// <summary>
        /// Returns the alarm group template base definition.
        /// </summary>
        List<IAlarmGroupTemplateObject> GetAlarmGroupTemplateBaseDefinition(int projectHandle, Guid objectGuid);

        /// <summary>
        /// Compares the given alarm group template meta object with the meta object of the current alarm group template object.
        /// </summary>
        /// <returns>true if the meta objects are equal</returns>
        bool EqualityCheckAlarmGroupTemplate(IMetaObjectStub alarmGroupTemplate);

        /// <summary>
        /// Compares the given alarm group template base definition with the base definition of the current alarm group template object.
        /// </summary>
        /// <returns>true if the base definition are equal</returns>
        bool EqualityCheckAlarmGroupTemplateBase(List<IMetaObjectStub> agtBaseDefinition);
    }

    /// <summary>
    /// Unlike IAlarmGroupObject5.GetEffectiveInternalAlarmId, which takes only the alarm, this
    /// variant also needs the project handle and the configuration guid.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmInstance2 : IAlarmInstance
    {
        /// <summary>
        /// Sets the alarm group template object.
        /// </summary>
        void SetAlarmGroupTemplate(IAlarmGroupTemplateObject alarmGroupTemplateObject, IAlarmConfigurationObject alarmConfigurationObject);

        /// <summary>
        /// For a given alarm identifies the current internal alarm ID.
        /// </summary>
        /// <param name="alarm">an alarm</param>
        /// <param name="nProjectHandle">alarm config project handle</param>
        /// <param name="objectGuid">alarm configuration object guid</param>
        /// <returns>Effective alarm id.</returns>
        uint GetEffectiveInternalAlarmId(IAlarm alarm, int nProjectHandle, Guid objectGuid);
    }
    #endregion
    
    #region Public interface IAlarmGroupTemplateObject ---------------------------
    /// <summary>
    /// Represents an alarm group template object.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IAlarmGroupTemplateObject : IAlarmGroupObject
    {
        /// <summary>
        /// Gets or sets the structure type for alarm definition.
        /// </summary>
        string TypeForAlarmDefinition { get; set; }

        /// <summary>
        /// Gets or sets the global structure instance for alarm definition.
        /// </summary>
        string InstanceForAlarmDefinition { get; set; }

        /// <summary>
        /// Returns the library namespace.
        /// </summary>
        string GetLibraryNameSpace(int projectHandle, Guid applicationGuid);
    }
    #endregion

    #region Public interface IDatabaseFileAlarmStorageTemplateObject -------------
    /// <summary>
    /// Represents the template object of a database file runtime storage used for alarm storage configuration.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDatabaseFileAlarmStorageTemplateObject : IDatabaseFileAlarmStorageObject
    {
        /// <summary>
        /// Creates the alarm storage as derivation of this template.
        /// </summary>
        IDatabaseFileAlarmStorageObject CreateAlarmStorage();
    }
    #endregion

    #region Public interface IProjectStructureEventListenerManager ---------------
    /// <summary>
    /// Controls the handling of project structure events.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IProjectStructureEventListenerManager
    {
        /// <summary>
        /// Gets or sets whether project structure events are enabled.
        /// </summary>
        bool EnableProjectStructureEvents { get; set; }
    }
    #endregion

    #region Public interface IUpdateableGuids ------------------------------------
    /// <summary>
    /// Implemented by objects whose guids can be updated.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IUpdateableGuids
    {
        /// <summary>
        /// Updates the guids.
        /// </summary>
        void UpdateGuids();
    }
    #endregion

    #region Public interface IRemoteAlarmConfiguration ---------------------------

    namespace RemoteAlarms
    {
        /// <summary>
        /// Represents an alarm target class that can be defined as part any remote alarm configuration.
        /// </summary>
        [ReleasedInterfaceAttribute]
        public interface IRemoteAlarmClass
        {
            /// <summary>
            /// Gets/sets the name of the alarm class.
            /// </summary>
            string Name { get; set; }

            /// <summary>
            /// Gets/sets the informational attribute containing the name of the local
            /// target alarm class this alarm class is mapped to. The Configuration
            /// semantics does not take into account this attribute (only informational).
            /// </summary>
            string MappedLocalAlarmClass { get; set; }
        }

        /// <summary>
        /// Represents an alarm target group that can be defined as part of any remote alarm configuration.
        /// </summary>
        [ReleasedInterfaceAttribute]
        public interface IRemoteAlarmGroup
        {
            /// <summary>
            /// Gets/sets the name of the alarm group.
            /// </summary>
            string Name { get; set; }

            /// <summary>
            /// Gets/sets the count of alarms for this group.
            /// </summary>
            int CountAlarms { get; set; }
        }

        /// <summary>
        /// Represents the basic configuration info of a remote alarm group.
        /// This interface is released for service purposes only.
        /// </summary>
        [ReleasedInterfaceAttribute]
        public interface IRemoteAlarmConfigInfo
        {
            /// <summary>
            /// Gets the alarm configuration's application.
            /// </summary>
            string Application { get; }

            /// <summary>
            /// Gets the alarm configuration's latch variables count.
            /// </summary>
            int CountLatchVariables { get; }

            /// <summary>
            /// Gets the alarm configuration's alarm messages count.
            /// </summary>
            int CountAlarmMessages { get; }

            /// <summary>
            /// Gets the name of the transmitting count variable.
            /// </summary>
            string AlarmsTransCountVar { get; }

            /// <summary>
            /// Gets the name of the storage count variable.
            /// </summary>
            string AlarmsStorageCountVar { get; }
        }

        /// <summary>
        /// Represents a remote alarm configuration object.
        /// </summary>
        [ReleasedInterfaceAttribute]
        public interface IRemoteAlarmConfiguration
        {
            /// <summary>
            /// Gets or sets the alarm configuration's application.
            /// </summary>
            string Application { get; set; }

            /// <summary>
            /// Gets or sets the alarm configuration's latch variables count.
            /// </summary>
            int CountLatchVariables { get; set; }

            /// <summary>
            /// Gets or sets the alarm configuration's alarm messages count.
            /// </summary>
            int CountAlarmMessages { get; set; }

            /// <summary>
            /// Gets/sets the name of the transmitting count variable.
            /// </summary>
            string AlarmsTransCountVar { get; set; }

            /// <summary>
            /// Gets/sets the name of the storage count variable.
            /// </summary>
            string AlarmsStorageCountVar { get; set; }

            /// <summary>
            /// Gets the alarm group target alarm class objects, if any.
            /// </summary>
            IEnumerable<IRemoteAlarmClass> AlarmClasses { get; }

            /// <summary>
            /// Gets the alarm groups, if any.
            /// </summary>
            IEnumerable<IRemoteAlarmGroup> AlarmGroups { get; }

            /// <summary>
            /// Add an alarm class object.
            /// </summary>
            IRemoteAlarmClass AddAlarmClass(string stName);

            /// <summary>
            /// Add an alarm class object on class mapping.
            /// </summary>
            IRemoteAlarmClass AddAlarmClass(string stName, string stMappedLocalAlarmClass);

            /// <summary>
            /// Insert an alarm class object.
            /// </summary>
            IRemoteAlarmClass InsertAlarmClass(int nIndex, string stName);

            /// <summary>
            /// Overload that also sets the mapped local class name. Per IRemoteAlarmClass, that
            /// name is informational only and does not affect the configuration semantics.
            /// </summary>
            IRemoteAlarmClass InsertAlarmClass(int nIndex, string stName, string stMappedLocalAlarmClass);

            /// <summary>
            /// Removes an remote alarm class.
            /// </summary>
            void RemoveAlarmClass(int nIndex);

            /// <summary>
            /// Removes all alarm classes.
            /// </summary>
            void RemoveAlarmClasses();

            /// <summary>
            /// Add an alarm group.
            /// </summary>
            IRemoteAlarmGroup AddAlarmGroup(string stName, int nCountAlarms);

            /// <summary>
            /// Insert an alarm group.
            /// </summary>
            IRemoteAlarmGroup InsertAlarmGroup(int nIndex, string stName, int nCountAlarms);

            /// <summary>
            /// Removes an remote alarm group.
            /// </summary>
            void RemoveAlarmGroup(int nIndex);

            /// <summary>
            /// Removes all alarm groups.
            /// </summary>
            void RemoveAlarmGroups();
        }
    }
    #endregion
}
