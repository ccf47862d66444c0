using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskConfigObject
{

    /// <summary>
    /// <p>Base class for representation of target-dependent capabilities regarding tasks.</p>
    /// <p>Contains properties which are specific to target configuration. For other properties, see <see cref="TargetTaskInfo">TargetTaskInfo</see></p>
    /// <p>Parameters of external events are also contained in the target configuration.
    /// For easier and more consistent access, the methods <see cref="GetExternalEvent">GetExternalEvent</see> 
    /// and <see cref="GetExternalEventParameters">GetExternalEventParameters</see> 
    /// are pared with the properties and methods available in the <see cref="TargetTaskInfo">TargetTaskInfo</see> class.</p>
    /// <p>For further details, see the description of the properties and methods.</p>
    /// </summary>
    public class NewTargetTaskInfo : MyXMLStored, ITargetTaskInfo11, ITargetTaskInfo10, ITargetTaskInfo9, ITargetTaskInfo8, ITargetTaskInfo7, ITargetTaskInfo6, ITargetTaskInfo5, ITargetTaskInfo4, ITargetTaskInfo3, ITargetTaskInfo2, ITargetTaskInfo
    {
        private const string _PATH = @"taskconfiguration\";

        /// <summary>
        /// <p>Constructor for creating an instance for the 'NewTargetTaskInfo' class. </p>
        /// <p>When using this constructor, the device is queried using the passed object.</p>
        /// <param name="ts">Target settings.</param>
        /// </summary>
        public NewTargetTaskInfo( ITargetSettings ts )
        {
            _ts = ts;
        }


        public NewTargetTaskInfo()
        {
            _ts = null;
        }

        private readonly ITargetSettings _ts;

        public ITargetSettings TargetSettings { get { return ( _ts ); } }

        public bool GetBoolValue( string stKey, bool bDefault )
        {
            if ( _ts == null )
            {
                return bDefault;
            }
            return _ts.GetBoolValue( _PATH + stKey, bDefault );
        }

        public int GetIntValue( string stKey, int nDefault )
        {
            if ( _ts == null )
            {
                return nDefault;
            }
            return _ts.GetIntValue( _PATH + stKey, nDefault );
        }

        public string GetStringValue( string stKey, string stDefault )
        {
            if ( _ts == null )
            {
                return stDefault;
            }
            return _ts.GetStringValue( _PATH + stKey, stDefault );
        }

        #region Target specific tasks data

        /// <summary>
        /// <p>Determines whether the target system supports specifying intervals with microsecond precision.</p> 
        /// <p>Values of the INTERVAL tasks are interpreted accordingly.</p>
        /// <p>(Default allows milliseconds only.)</p>
        /// </summary>
        public bool SupportMicroseconds { get { return LocalTargetSettings.SupportMicroseconds.GetBoolValue( _ts ); } }

        /// <summary>
        /// <p>Defines whether the target system supports tasks with kind of task FREEWHEELING (background tasks).</p>
        /// <p>(By default true.)</p>
        /// </summary>
        public bool SupportFreewheeling { get { return LocalTargetSettings.SupportFreewheeling.GetBoolValue( _ts ); } }

        /// <summary>
        /// <p>Determines whether the target supports the kind of task INTERVAL. </p>
        /// <p>(By default true.)</p>
        /// </summary>
        public bool SupportInterval { get { return LocalTargetSettings.SupportInterval.GetBoolValue( _ts ); } }

        /// <summary>
        /// <p>Determines whether the target system supports tasks with kind of task EXTERNAL (with ExternalEvent).</p>
        /// <p>(By default true.)</p>
        /// </summary>
        public bool SupportExternal { get { return LocalTargetSettings.SupportExternal.GetBoolValue( _ts ); } }

        /// <summary>
        /// <p>Determines whether the target system supports tasks with kind of task EVENT.</p>
        /// <p>(By default true.)</p>
        /// </summary>
        public bool SupportEvent { get { return LocalTargetSettings.SupportEvent.GetBoolValue( _ts ); } }


        /// <summary>
        /// <p>Determines whether the target system supports an additional sensitivity configuration for the WatchDog.</p>
        /// <p>This additional sensitivity configuration is only valid for <see cref="KindOfTask.Interval">Interval</see>,
        /// <see cref="KindOfTask.Event">Event</see> and <see cref="KindOfTask.ExternalEvent">External</see> tasks.</p>
        /// <p>(By default false.)</p>
        /// </summary>
        /// <seealso cref="TaskConfig.ITask.SingleWatchSensCtrl">ITask.SingleWatchSensCtrl</seealso>
        /// <seealso cref="TaskConfig.ITask.WatchSensBaseLimitTime">ITask.WatchSensBaseLimitTime</seealso>
        /// <seealso cref="TaskConfig.ITask.WatchSensBaseLimitCycles">ITask.WatchSensBaseLimitCycles</seealso>
        /// <seealso cref="TaskConfig.ITask.WatchSensVarLimitTime">ITask.WatchSensVarLimitTime</seealso>
        /// <seealso cref="TaskConfig.ITask.WatchSensVarLimitCycles">ITask.WatchSensVarLimitCycles</seealso>
        /// <seealso cref="MaxWatchDogSensitivity">MaxWatchDogSensitivity</seealso>
        public bool SupportExtendedWatchdog { get { return LocalTargetSettings.SupportExtendedWatchdog.GetBoolValue( _ts ); } }


        /// <summary>
        /// <p>Maximum value for the WatchDog Time in microseconds.</p>
        /// <p>(By default 1000000.)</p>
        /// </summary>
        public UInt32 WatchDogTimeMax { get { return (UInt32)LocalTargetSettings.WatchdogtimeMaxUs.GetIntValue( _ts ); } }


        /// <summary>
        /// <p>If the target has no special requirements for the max value of sensitivity, the default value
        /// is returned. Default value is 3.</p>
        /// <p>The maximum value for the marginal sensitivity is returned.</p>
        /// </summary>
        public Int32 MaxWatchDogSensitivity { get { return LocalTargetSettings.MaxWatchdogSensitivity.GetIntValue( _ts ); } }

        /// <summary>
        /// <p>Defines whether the target system supports tasks with kind of task Status.</p>
        /// <p>(By default false.)</p>
        /// </summary>
        public bool SupportStatus { get { return LocalTargetSettings.SupportStatus.GetBoolValue( _ts ); } }

        /// <summary>
        /// <p>The maximum number of tasks on the target is returned.</p>
        /// <p>For a description on how to determine this value, see the documentation
        /// for the ELREVIAControl runtime system.</p>
        /// <p>For example for ELREVIAControl V3</p>
        /// <list type="bullet">
        ///     <item>32 for PC targets</item>
        ///     <item>16 for embedded targets</item>
        /// </list>
        /// </summary>
        public int MaxNumOfTasks { get { return LocalTargetSettings.MaxNumOfTasks.GetIntValue( _ts ); } }

        /// <summary>
        /// <p>The maximum number of EVENT tasks is returned. If there is no limit, int.MaxValue is returned.</p>
        /// </summary>
        public int MaxEventTasks { get { return LocalTargetSettings.MaxEventTasks.GetIntValue( _ts ); } }

        /// <summary>
        /// <p>The maximum number of STATUS tasks is returned. If there is no limit, int.MaxValue is returned.</p>
        /// </summary>
        public int MaxStatusTasks { get { return LocalTargetSettings.MaxStatusTasks.GetIntValue( _ts ); } }


        /// <summary>
        /// <p>The maximum number of INTERVAL tasks is returned. </p>
        /// <p>For a description on how to determine this value, see the documentation
        /// for the ELREVIA Control runtime system.</p>
        /// <p>For example for ELREVIA Control V3</p>
        /// <list type="bullet">
        ///     <item>8 for PC targets</item>
        ///     <item>4 for embedded targets</item>
        /// </list>
        /// </summary>
        public int MaxIntervalTasks { get { return LocalTargetSettings.MaxIntervalTasks.GetIntValue( _ts ); } }


        /// <summary>
        /// <p>The maximum number of EXTERNAL tasks is returned. If there is no limit, int.MaxValue is returned.</p>
        /// </summary>
        public int MaxExternalEvents { get { return LocalTargetSettings.MaxExternalEvents.GetIntValue( _ts ); } }


        /// <summary>
        /// <p>The maximum number of tasks with kind of task FREEWHEELING is returned. 
        /// If there is no limit, int.MaxValue is returned.</p>
        /// </summary>
        public int MaxFreeTasks { get { return LocalTargetSettings.MaxFreeTasks.GetIntValue( _ts ); } }

        /// <summary>
        /// <p>Default priority of a new IEC-task. By default this is <c>15</c> for runtime controls up to version 3.4.</p>
        /// <p>See also <see cref="TargetTaskInfo.MinTaskPriority">MinTaskPriority</see>.</p>
        /// </summary>
        public int DefaultTaskPriority
        {
            get
            {
                if ( _ts == null )
                {
                    return MinTaskPriority;
                }
                // The minimum priority is used as the fallback both without target settings and
                // when the target does not define a default priority.
                return _ts.GetIntValue( LocalTargetSettings.DefaultTaskPriority.Path, MinTaskPriority );
            }
        }

        /// <summary>
        /// <p>The minimum possible task priority is returned.</p>
        /// <p>For the ELREVIA Control runtime system, the value 6 is the minimum for default IEC tasks.</p>
        /// </summary>
        public int MinTaskPriority { get { return LocalTargetSettings.MinTaskPriority.GetIntValue( _ts ); } }

        /// <summary>
        /// <p>The maximum possible task priority is returned.</p>
        /// <p>For the ELREVIA Control runtime system, the value 31 is the maximum.</p>
        /// </summary>
        public int MaxTaskPriority { get { return LocalTargetSettings.MaxTaskPriority.GetIntValue( _ts ); } }

        /// <summary>
        /// <p>Informations on the priorities of the target system.</p>
        /// <p>Special priorities can be returned for this system. The name (tag) of the respective priority is the key
        /// and the priority the value.</p>
        /// <p>For example:</p>
        /// <p>&lt;tagname, tagvalue&gt;</p>
        /// <p>&lt;filesaccess, 4&gt;</p>
        /// <p>By default empty.</p>
        /// </summary>
        public Dictionary<string, string> PriorityInfo
        {
            get
            {
                // The dictionary is built once and cached; a missing section or an exception
                // returns null without caching, so the read is retried on the next access.
                if ( _htPriorityInfo == null )
                {
                    try
                    {
                        ITargetSection tsPriorities = GetTaskConfigSubSection( "priorityinfo" );
                        if ( tsPriorities == null )
                        {
                            return null;
                        }
                        _htPriorityInfo = new Dictionary<string, string>();
                        foreach ( ITargetSetting tsP in tsPriorities.Settings )
                        {
                            if ( tsP.Name.StartsWith( "priority-" ) )
                            {
                                string o_p = (string)tsP.DefaultValue;
                                // Empty values are skipped, and for a repeated name only the first
                                // entry is kept.
                                if ( !String.IsNullOrEmpty( o_p ) && !_htPriorityInfo.ContainsKey( tsP.Name ) )
                                {
                                    _htPriorityInfo.Add( tsP.Name, o_p );
                                }
                            }
                        }
                    }
                    catch ( Exception )
                    {
                        return null;
                    }
                }
                return _htPriorityInfo;
            }
        }
        private Dictionary<string, string> _htPriorityInfo = null;

        /// <summary>
        /// <p>Default value for the cycle time.</p>
        /// <p>Sets the default value for the INTERVAL of the task.</p>
        /// </summary>
        public string CycleTimeDefault { get { return LocalTargetSettings.CycleTimeDefault.GetStringValue( _ts ); } }

        /// <summary>
        /// <p>Specifies whether an external event always has the same cycle time or if the cycle time is variable.</p>
        /// <p>If the target has a fixed cycle time, this attribute is set to true and the cycle time will not be displayed 
        /// for external event configuration, since it cannot change during runtime. </p>
        /// <p>If there is no cycle time for 'CycleTimeDefault', the first exerted event will define the regular
        /// length of the interval times.</p>
        /// </summary>
        public bool bExternalEventCycleTime { get { return LocalTargetSettings.ExternalEventCycletime.GetBoolValue( _ts ); } }

        /// <summary>
        /// <p>Minimum permitted value for the task interval of the target, for example, in ms.</p>
        /// <p>A value of <c>0</c> means that this value is not used for the data validation. </p>
        /// </summary>
        public uint CycleTimeMin { get { return (uint)LocalTargetSettings.CycleTimeMinUs.GetIntValue( _ts ); } }

        /// <summary>
        /// <p>Maximum permitted value for the task interval of the target, for example, in ms.</p>
        /// <p>A value of 0 means that this value is not used for the data validation. </p>
        /// </summary>
        public uint CycleTimeMax { get { return (uint)LocalTargetSettings.CycleTimeMaxUs.GetIntValue( _ts ); } }

        /// <summary>
        /// <p>List of all possible values for the interval. If this string is emtpy, the values of the cycle time min. and
        /// the cycle time max. as well as the modulo value are used.</p>
        /// </summary>
        public string SystemTick { get { return LocalTargetSettings.SystemTick.GetStringValue( _ts ); } }

        /// <summary>
        /// <p>Time base of the target for task intervals, for example, 10 (ms).</p>
        /// </summary>
        public uint CycleTimeModulo
        {
            get
            {
                int nTimeSlicePlcPercent = LocalTargetSettings.TimeSlicePlcPercent.GetIntValue( _ts );
                // A zero percentage means no timeslice is configured, and 0 is returned as "no
                // time base".
                if ( nTimeSlicePlcPercent == 0 )
                {
                    return 0;
                }

                int uFreeTimeunits = 0;
                int uPlcTimeunits = 0;
                // The timeslice percentage is turned into a ratio of PLC units to free units, and
                // the modulo is their sum: 40 gives 2+3=5, 25 gives 1+3=4, 50 gives 1+1=2, 30
                // gives 3+7=10. Multiples of 20 are tested before multiples of 25, so 100 takes
                // this branch and yields 5+0=5.
                if ( nTimeSlicePlcPercent % 20 == 0 )
                {
                    uPlcTimeunits = (int)nTimeSlicePlcPercent / 20;
                    uFreeTimeunits = 5 - uPlcTimeunits;
                }
                else if ( nTimeSlicePlcPercent % 25 == 0 )
                {
                    if ( nTimeSlicePlcPercent == 25 )
                    {
                        uPlcTimeunits = 1;
                        uFreeTimeunits = 3;
                    }
                    else if ( nTimeSlicePlcPercent == 50 )
                    {
                        uPlcTimeunits = 1;
                        uFreeTimeunits = 1;
                    }
                    else if ( nTimeSlicePlcPercent == 75 )
                    {
                        uPlcTimeunits = 3;
                        uFreeTimeunits = 1;
                    }
                }
                else
                {
                    // Integer division drops the remainder, so 35 gives 3 PLC units and 7 free
                    // units; the sum is always 10 on this path for values from 0 to 100.
                    uPlcTimeunits = (int)nTimeSlicePlcPercent / 10;
                    uFreeTimeunits = 10 - uPlcTimeunits;
                }

                return (uint)(uPlcTimeunits + uFreeTimeunits);
            }
        }

        /// <summary>
        /// <p>Provides access to an <see cref="IApplicationDefinedTask">IApplicationDefinedTask</see> object via a task key.</p>
        /// <p>Such an object provides access to language elements which are fixed, but determined by the actual device
        /// configuration.</p>
        /// <p>Sets of language elements supported by this mechanism can be specified by vendors of other devices.</p>
        /// <p>The intended usage is as follows: Arbitrary task name <c>task</c>; call <c>NewTargetTaskInfo.GetApplicationDefinedTask("task");</c> 
        /// and check result against <c>null</c>. If the result is not <c>null</c> the task <c>task</c> must be provided.
        /// </p>
        /// </summary>
        public IApplicationDefinedTask GetApplicationDefinedTask( string stTaskKey )
        {
            if ( _ts == null )
            {
                return null;
            }

            // Without target settings null is returned before the key is checked, so a null key
            // only throws when settings are present.
            if ( stTaskKey == null )
                throw new ArgumentNullException( "stTaskKey" );
            return ( ApplicationDefinedTaskInfo.ReadIfFound( _ts, _PATH, stTaskKey ) );
        }
        public class ApplicationDefinedTaskInfo : MyXMLStored, IApplicationDefinedTask2, IApplicationDefinedTask
        {
            private int _iDefaultPriority;
            private string _stCycleTimeDefault;
            private string _stKindOfTask;
            private string _stEventName;

            private ApplicationDefinedTaskInfo( int iDefaultPriority, string stCycleTimeDefault, string stKindOfTask, string stEventName )
            {
                _iDefaultPriority = iDefaultPriority;
                _stCycleTimeDefault = stCycleTimeDefault;
                _stKindOfTask = stKindOfTask;
                _stEventName = stEventName;
            }

            #region IApplicationDefinedTask Members

            public int DefaultTaskPriority
            {
                get { return ( _iDefaultPriority ); }
            }

            public string CycleTimeDefault
            {
                get { return ( _stCycleTimeDefault ); }
            }

            internal static IApplicationDefinedTask ReadIfFound( ITargetSettings ts, string stPath, string stTaskKey )
            {
                Debug.Assert( ts != null );
                Debug.Assert( stPath != null );
                Debug.Assert( stTaskKey != null );

                // The lookup path is taskconfiguration\applicationtasks\<key>; null means the
                // target does not declare this task.
                string stDeviceTasksPath = GetPath( stPath, @"applicationtasks", stTaskKey );
                ITargetSection tsDeviceTasks = FindSectionByPath( ts, stDeviceTasksPath );
                if ( tsDeviceTasks == null )
                    return ( null );

                // Missing entries fall back to priority 0 and null strings; DefaultKindOfTask and
                // DefaultEventName turn null into Cyclic and an empty string.
                return new ApplicationDefinedTaskInfo( ts.GetIntValue( GetPath( stDeviceTasksPath, "defaulttaskpriority" ), 0 ),
                                                       ts.GetStringValue( GetPath( stDeviceTasksPath, "cycletimedefault" ), null ),
                                                       ts.GetStringValue( GetPath( stDeviceTasksPath, "defaultkindoftask" ), null ),
                                                       ts.GetStringValue( GetPath( stDeviceTasksPath, "defaulteventname" ), null ) );
            }

            private static string GetPath( params string[] stsPath )
            {
                StringBuilder o_sb = new StringBuilder();
                for ( int i = 0; i < stsPath.Length; ++i )
                {
                    string stPath = stsPath[ i ];
                    o_sb.Append( stPath );
                    if ( i < stsPath.Length - 1 )
                    {
                        // A separator is added only between parts and only where the part does not
                        // already end in one, so "taskconfiguration\" plus "applicationtasks"
                        // gives a single backslash.
                        if ( !stPath.EndsWith( "/" ) && !stPath.EndsWith( "\\" ) )
                        {
                            o_sb.Append( @"\" );
                        }
                    }
                }
                return o_sb.ToString();
            }

            private static ITargetSection FindSectionByPath( ITargetSettings ts, string stPath )
            {
                Debug.Assert( ts != null );
                Debug.Assert( stPath != null );

                // Both slash kinds are accepted and empty segments are dropped, so doubled
                // separators do not produce empty section names.
                string[] stsPath = stPath.Split( new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries );

                // get section by path
                ITargetSectionCollection tslSections = ts.Sections;
                ITargetSection tsFound = null;
                foreach ( string stSectionName in stsPath )
                {
                    if ( tslSections == null )
                        return ( null );
                    tsFound = tslSections[ stSectionName ];
                    if ( tsFound == null )
                        return ( null );
                    tslSections = tsFound.SubSections;
                }

                return ( tsFound );
            }

            public KindOfTask DefaultKindOfTask
            {
                get
                {
                    if ( String.IsNullOrEmpty( _stKindOfTask ) )
                    {
                        return KindOfTask.Cyclic;
                    }
                    else if ( _stKindOfTask.Equals( "Cyclic", StringComparison.OrdinalIgnoreCase ) )
                    {
                        return KindOfTask.Cyclic;
                    }
                    else if ( _stKindOfTask.Equals( "Freewheeling", StringComparison.OrdinalIgnoreCase ) )
                    {
                        return KindOfTask.Freewheeling;
                    }
                    else if ( _stKindOfTask.Equals( "Event", StringComparison.OrdinalIgnoreCase ) )
                    {
                        return KindOfTask.Event;
                    }
                    else if ( _stKindOfTask.Equals( "ExternalEvent", StringComparison.OrdinalIgnoreCase ) )
                    {
                        return KindOfTask.ExternalEvent;
                    }
                    else if ( _stKindOfTask.Equals( "Status", StringComparison.OrdinalIgnoreCase ) )
                    {
                        return KindOfTask.Status;
                    }

                    // Unknown kind names fall back to Cyclic, the same as an empty value.
                    return KindOfTask.Cyclic;
                }
            }

            public string DefaultEventName
            {
                get
                {
                    if ( String.IsNullOrEmpty( _stEventName ) )
                    {
                        return String.Empty;
                    }
                    else
                    {
                        return _stEventName;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// <p>Specifies whether the target system checks for duplicated priorities.</p>
        /// </summary>
        public bool ProhibitDuplicatePriorities { get { return LocalTargetSettings.ProhibitDuplicatePriorities.GetBoolValue( _ts ); } }

        #endregion

        #region System events declared in target settings

        /// <summary>
        /// <p>List of system events of the target system.</p>
        /// </summary>
        [Obsolete( "Use SystemEvents instead." )]
        public ISystemEventInfo[] SystemEvents { get { return null; } }

        public ICollection<ISysEvent> SystemEventList
        {
            get
            {
                if ( _alSysEventList == null )
                {
                    ReadSystemEvents();
                }
                // ReadSystemEvents always assigns the list, so Values is never read from null
                // here.
                return _alSysEventList.Values;
            }
        }

        SortedList<string, ISysEvent> _alSysEventList = null;

        public ICollection<string> SystemEventLibraries
        {
            get
            {
                // The library list is cached after the first read, including the empty result when
                // no system events section exists.
                if ( _stlSystemEventLibraries == null )
                {
                    _stlSystemEventLibraries = new LList<string>();
                    ITargetSection sec = GetTaskConfigSubSection( "systemevents" );
                    if ( sec == null )
                    {
                        return ( _stlSystemEventLibraries );
                    }
                    foreach ( ITargetSetting setting in sec.Settings )
                    {
                        if ( setting.Name == "library" )
                        {
                            try
                            {
                                // A setting whose value cannot be cast to string is skipped.
                                _stlSystemEventLibraries.Add( (string)setting.DefaultValue );
                            }
                            catch ( Exception )
                            {
                            }
                        }
                    }
                }
                return ( _stlSystemEventLibraries );
            }
        }
        LList<string> _stlSystemEventLibraries = null;


        private void ReadSystemEvents()
        {
            if ( _alSysEventList == null )
                _alSysEventList = new SortedList<string, ISysEvent>();

            ITargetSection tsPriorities = GetTaskConfigSubSection( "systemevents" );
            if ( tsPriorities == null )
            {
                return;
            }

            foreach ( ITargetSection tsSE in tsPriorities.SubSections )
            {
                if ( tsSE.Name == "systemevent" )
                {
                    SysEvent se = new SysEvent();
                    // Events are keyed by name in a sorted list, so the result is ordered by name
                    // and a later event with an already used name is dropped.
                    if ( se.ReadFromSection( tsSE ) )
                        if ( !_alSysEventList.ContainsKey( se.Eventname ) )
                            _alSysEventList.Add( se.Eventname, se );
                }
            }
        }

        private ITargetSection GetTaskConfigSubSection( string stSectionName )
        {
            ITargetSection tsTaskConfiguration = GetTaskConfigSection();
            if ( tsTaskConfiguration == null )
            {
                return ( null );
            }

            foreach ( ITargetSection tsSub in tsTaskConfiguration.SubSections )
            {
                // Section names are compared in lower case, so the argument must be passed in
                // lower case to match.
                if ( tsSub.Name.ToLowerInvariant() == stSectionName )
                {
                    return ( tsSub );
                }
            }
            return ( null );
        }

        private ITargetSection GetTaskConfigSection()
        {
            if ( _ts == null )
            {
                return ( null );
            }

            foreach ( ITargetSection ts in _ts.Sections )
            {
                // The top-level section name is matched case-sensitively, unlike the subsections
                // below it.
                if ( ts.Name == "taskconfiguration" )
                {
                    return ( ts );
                }
            }
            return ( null );
        }

        #region External events declared in target settings

        /// <summary>
        /// <p>List of external events of the target.</p>
        /// <p>These data are taken from the target settings, if the xml-element <c>&lt;taskconfiguration></c>.
        /// &lt;externalevents> exists and contains valid data.</p>
        /// </summary>
        public IExternalEventInfo[] ExternalEvents
        {
            get
            {
                if ( _ts == null )
                {
                    return ( new NewExternalEventInfo[ 0 ] );
                }

                string s = LocalTargetSettings.ExternalEvents.GetCDATAValue( _ts );
                // An empty CDATA value means no external events are configured.
                if ( s == String.Empty )
                    return ( new NewExternalEventInfo[ 0 ] );

                // External resolvers are switched off on both the reader and the document so the
                // embedded XML cannot pull in external entities or DTDs.
                XmlTextReader reader = new XmlTextReader( new StringReader( s ) );
                reader.XmlResolver = null;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load( reader );
                XmlElement root = doc.DocumentElement;
                if ( root == null || !root.LocalName.Equals( "externalevents" ) )
                    return ( new NewExternalEventInfo[ 0 ] );

                XPathNavigator nav = root.CreateNavigator();
                // get all external events
                ArrayList alExternalEvents = new ArrayList();
                XPathNodeIterator eventIter = nav.Select( "externalevent" );
                while ( eventIter.MoveNext() )
                {
                    try
                    {
                        // If any single event fails to read, the whole result is an empty array
                        // rather than a partial list.
                        alExternalEvents.Add( new NewExternalEventInfo( eventIter.Current ) );
                    }
                    catch ( Exception )
                    {
                        return ( new NewExternalEventInfo[ 0 ] );
                    }
                }

                NewExternalEventInfo[] eaEvents = new NewExternalEventInfo[ alExternalEvents.Count ];
                alExternalEvents.CopyTo( eaEvents );
                return ( eaEvents );
            }
        }

        /// <summary>
        /// <p>List of project parameters independent from a specific task.</p>
        /// <p>An empty parameter list is returned.</p>
        /// </summary>
        public IParamList CustomParameters
        {
            get
            {
                return ( new ParamList() );
            }
        }

        /// <summary>
        /// <p>Returns a list of project parameters which are relevant for a task with the kind of task INTERVAL.</p>
        /// <p>An empty parameter list is returned.</p>
        /// </summary>
        public IParamList IntervalParameters
        {
            get
            {
                return ( new ParamList() );
            }
        }

        /// <summary>
        /// <p>Returns a list of project parameters which are relevant for a task with the kind of task EVENT.</p>
        /// <p>An empty parameter list is returned.</p>
        /// </summary>
        public IParamList EventParameters
        {
            get
            {
                return ( new ParamList() );
            }
        }

        /// <summary>
        /// <p>Returns a list of project parameters which are relevant for a task with the kind of task FREEWHEELING.</p>
        /// <p>An empty parameter list is returned.</p>
        /// </summary>
        public IParamList FreewheelingParameters
        {
            get
            {
                return ( new ParamList() );
            }
        }

        /// <summary>
        /// <p>Return a list of project parameters of an external event.</p>
        /// <p>If no external event with the specified name stEvent exists, 
        /// an empty parameter list is returned.</p>
        /// </summary>
        /// <param name="stEvent">Event name of the escribed external event.</param>
        /// <returns>IParamList</returns>
        public IParamList GetExternalEventParameters( string stEvent )
        {
            IExternalEventInfo ei = GetExternalEvent( stEvent );
            if ( ei == null )
            {
                return ( new ParamList() );
            }

            return ( ei.Parameters );
        }

        /// <summary>
        /// <p>Returns the external event with the specified name.</p>
        /// <p>Always returns <c>null</c>.</p>
        /// </summary>
        /// <param name="stEvent">Event name of the desired external event.</param>
        /// <returns>IExternalEventInfo</returns>
        public IExternalEventInfo GetExternalEvent( string stEvent )
        {
            return null;
        }

        #endregion
        #endregion ELREVIAControlV3

        public bool SupportNewParentSyncTaskType
        {
            get
            {
                // All three conditions are required: runtime 3.5.13 or later, a compiler of at
                // least 3.5.13, and byte support on the target. The runtime version string must
                // parse as a Version, otherwise the constructor throws.
                return new Version( LocalTargetSettings.RuntimeVersion.GetStringValue( _ts ) ) >= s_version_351300 && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 13, 0 ) && LocalTargetSettings.ByteSupport.GetBoolValue( _ts );
            }
        }       


        public ICollection<ITaskGroup> TaskGroups
        {
            get
            {
                // An empty list is re-read on each access as well as a null one, but
                // ReadDefaultTaskGroups always leaves at least one entry.
                if ( _alTaskGroups == null || _alTaskGroups.Count == 0 )
                {
                    ReadDefaultTaskGroups();
                }
                return _alTaskGroups;
            }
        }

        public ITaskGroup DefaultTaskGroup
        {
            get
            {
                if ( _alTaskGroups == null || _alTaskGroups.Count == 0 )
                {
                    ReadDefaultTaskGroups();
                }
                return _alTaskGroups[0];
            }
        }

        private void ReadDefaultTaskGroups()
        {
            _alTaskGroups = new List<ITaskGroup>();
            ITargetSection sec = GetTaskConfigSubSection( "taskgroups" );
            if ( sec != null )
            {
                foreach ( ITargetSection taskgroup in sec.SubSections )
                {
                    if ( taskgroup.Name == "taskgroup" )
                    {
                        TaskGroup tg = new TaskGroup();
                        if ( tg.ReadFromSection( taskgroup ) )
                        {
                            tg.DefaultGroup = true;
                            _alTaskGroups.Add( tg );
                        }
                    }
                }
            }
            // Groups read from the settings are all marked as default groups; the fallback group
            // is added only when none of them could be read.
            if ( _alTaskGroups.Count == 0 )
            {
                // With no configured task group, one default "IEC-Tasks" group is created on the
                // first listed core, or on -2 when no cores are listed; this keeps
                // DefaultTaskGroup able to return element 0.
                int nDefaultCpu = -2;
                IList<int> cores = MultiCoreCores;
                if ( cores.Count > 0 )
                {
                    nDefaultCpu = cores[ 0 ];
                }
                _alTaskGroups.Add( new TaskGroup( "IEC-Tasks", nDefaultCpu, true, false ) );
            }
        }
        private List<ITaskGroup> _alTaskGroups = null;

        public bool TaskGroupsEditable { get { return SupportMulticore && LocalTargetSettings.TaskGroupsEditable.GetBoolValue( _ts ); } }
        
        public bool SupportMulticore
        {
            get
            {
                return new Version( LocalTargetSettings.RuntimeVersion.GetStringValue( _ts ) ) >= s_version_351200 && LocalTargetSettings.SupportMulticore.GetBoolValue( _ts );
            }
        }

        public bool MultiCore
        {
            get
            {
                // From 3.5.12 on, multicore depends on the explicit support flag and a non-empty
                // core list; older runtimes only need a core list other than a single -2.
                if ( new Version( LocalTargetSettings.RuntimeVersion.GetStringValue( _ts ) ) >= s_version_351200 )
                {
                    if ( !SupportMulticore )
                        return false;
                    if ( MultiCoreCores.Count == 0 )
                        return false;
                }
                else
                {
                    IList<int> cores = MultiCoreCores;
                    if ( cores.Count == 0 || ( cores.Count == 1 && cores[ 0 ] == -2 ) )
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// <p>Provides a list of the CPU-cores that are supported by the target.</p>
        /// </summary>
        public IList<int> MultiCoreCores
        {
            get
            {
                List<int> coreList = new List<int>();
                string cores = string.Empty;
                // Runtimes before 3.5.12 read the older multicore-cores setting with "-2" as
                // default, which MultiCore treats as "no multicore".
                if ( new Version( LocalTargetSettings.RuntimeVersion.GetStringValue( _ts ) ) < s_version_351200 )
                    cores = APEnvironment.TargetSettingsProvider.GetSetting( @"taskconfiguration\multicore-cores", "-2" ).GetStringValue( _ts );
                else
                    cores = LocalTargetSettings.MultiCoreCores.GetStringValue( _ts );

                // The core list is a comma-separated mix of single numbers and "min-max" ranges,
                // for example "0,2-4" gives 0,2,3,4. Duplicates are added only once and the order
                // of first appearance is kept.
                foreach ( string coreString in cores.Split( new char[] { ',' } ) )
                {
                    int coreNumber = -1;
                    // A plain number is tried first so that a negative value such as the "-2"
                    // default parses as one core and is not split as a range.
                    if ( int.TryParse( coreString.Trim(), out coreNumber ) )
                    {
                        if ( !coreList.Contains( coreNumber ) )
                            coreList.Add( coreNumber );
                        continue;
                    }
                    // A range needs exactly two non-negative bounds with max strictly greater than
                    // min; "3-3", "4-2" and unparsable parts are skipped without error.
                    string[] rangeMinMax = coreString.Split( new char[] { '-' } );
                    if ( rangeMinMax.Length == 2 )
                    {
                        int rangeMin = -1;
                        int rangeMax = -1;
                        if ( int.TryParse( rangeMinMax[ 0 ].Trim(), out rangeMin ) && rangeMin >= 0 &&
                             int.TryParse( rangeMinMax[ 1 ].Trim(), out rangeMax ) && rangeMax >= 0 && rangeMax > rangeMin )
                        {
                            for ( int i = rangeMin; i <= rangeMax; i += 1 )
                                if ( !coreList.Contains( i ) )
                                    coreList.Add( i );
                        }
                    }
                }
                return coreList;
            }
        }

        public bool OverrideTaskbindingAllowed
        {
            get
            {
                return false;
            }
        }

        public bool ConfigurableStackSize
        {
            get
            {
                // A compact download never allows a configurable stack size, whatever the runtime
                // version.
                if ( LocalTargetSettings.CompactDownload.GetBoolValue( _ts ) )
                    return false;

                return new Version( LocalTargetSettings.RuntimeVersion.GetStringValue( TargetSettings ) ) >= s_version_352100;
            }
        }

        public static Version s_version_351200 = new Version( "3.5.12.0" );
        public static Version s_version_351300 = new Version( "3.5.13.0" );
        internal static readonly Version s_version_352100 = new Version( 3, 5, 21, 0 );

        #region concrete classes

        public class NewExternalEventInfo : MyXMLStored, IExternalEventInfo
        {
            protected string _name;
            protected string _description;
            protected int _id;
            protected IParamList _parameters;

            public NewExternalEventInfo( XPathNavigator xPathNav )
            {
                _name = ReadString( xPathNav, "name", "" );
                _description = ReadString( xPathNav, "description", "" );
                _id = ReadInt( xPathNav, "id", -1 );
                _parameters = ReadParamList( xPathNav, "parameterlist" );
            }

            #region IExternalEventInfo Members

            public string Name
            {
                get { return ( _name ); }
            }

            public string Description
            {
                get { return ( _description ); }
            }

            public int ID
            {
                get { return ( _id ); }
            }

            public IParamList Parameters
            {
                get { return ( _parameters ); }
            }
            #endregion        
        }

        #endregion
    }

    public class MyXMLStored
    {
        protected string ReadString( XPathNavigator xPathNav, string stPath, string stDefault )
        {
            if ( xPathNav == null )
                return ( stDefault );
            XPathNodeIterator it = xPathNav.Select( stPath );
            if ( it.MoveNext() )
            {
                return ( it.Current.Value );
            }
            else
            {
                return ( stDefault );
            }
        }

        protected bool ReadBool( XPathNavigator xPathNav, string stPath, bool bDefault )
        {
            try
            {
                // The default is passed through as text and parsed back, so a missing node and an
                // unparsable value both end in bDefault.
                return bool.Parse( ReadString( xPathNav, stPath, bDefault.ToString() ) );
            }
            catch ( Exception )
            {
                return ( bDefault );
            }
        }

        protected int ReadInt( XPathNavigator xPathNav, string stPath, int nDefault )
        {
            try
            {
                return Int32.Parse( ReadString( xPathNav, stPath, nDefault.ToString() ) );
            }
            catch ( Exception )
            {
                return ( nDefault );
            }
        }

        protected ParamList ReadParamList( XPathNavigator xPathNav, string xPathToList )
        {
            ParamList paramList = new ParamList();
            if ( xPathNav == null )
                return ( paramList );
            XPathNodeIterator iter = xPathNav.Select( xPathToList );
            if ( !iter.MoveNext() )
                return ( paramList );
            XPathNavigator nav = iter.Current;
            // Each child element of the list node is one parameter; an empty list node gives an
            // empty parameter list.
            if ( !nav.MoveToFirstChild() )
                return ( paramList );

            do
            {
                // A clone is passed so that reading the parameter cannot move the navigator that
                // drives the sibling loop.
                IParameterBase param = ReadParameter( nav.Clone() );
                if ( param != null )
                    paramList.Add( param );
            }
            while ( nav.MoveToNext() );
            return ( paramList );
        }

        protected void ReadParameterBase( XPathNavigator nav, IParameterBase param )
        {
            param.Name = ReadString( nav, "name", "" );
            param.Description = ReadString( nav, "description", "" );
            param.XMLId = ReadInt( nav, "id", -1 );
        }

        protected IParameterBase ReadParameter( XPathNavigator nav )
        {
            if ( nav.Name.Equals( "bool" ) )
            {
                BoolParamConfig bParam = new BoolParamConfig();
                ReadParameterBase( nav, bParam );
                bParam.Default = ReadBool( nav, "default", false );
                return ( bParam );
            }
            else if ( nav.Name.Equals( "text" ) )
            {
                TextParamConfig tParam = new TextParamConfig();
                ReadParameterBase( nav, tParam );
                tParam.Default = ReadString( nav, "default", "" );
                return ( tParam );
            }
            else if ( nav.Name.Equals( "textselection" ) )
            {
                ChoiceParamConfig cParam = new ChoiceParamConfig();
                ReadParameterBase( nav, cParam );
                cParam.Default = ReadInt( nav, "default", 0 );
                XPathNodeIterator selIter = nav.Select( "selection" );
                ArrayList selList = new ArrayList();
                while ( selIter.MoveNext() )
                {
                    selList.Add( selIter.Current.Value );
                }
                // The choice values keep the document order of the selection elements; the default
                // is an index into them, 0 when missing.
                cParam.ChoiceValues = new string[ selList.Count ];
                selList.CopyTo( cParam.ChoiceValues );
                return ( cParam );
            }
            else
            {
                // Unknown element names are skipped without error.
                return ( null );
            }
        }
    }
}
