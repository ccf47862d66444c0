using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

//Attention: Changes in this file with impact on the storage mechanism have to increase the Storage Version.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    // ***********************************************************************
    /// <summary><c>RemoteAlarmConfiguration</c></summary> 
    // ***********************************************************************
    [TypeGuid("{E38AC3DF-206C-42DA-A250-4C7E4C6A02AB}")]
    [StorageVersion("3.5.16.0")]
    public class RemoteAlarmConfiguration : GenericObject2, IRemoteAlarmConfiguration, IRemoteAlarmConfigInfo
    {
        /// <summary>
        /// Stored values; the serialization keys are the stored names and must not change without
        /// raising the storage version.
        /// </summary>
        [DefaultSerialization("CountLatchVariables")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private int _nCountLatchVariables = 0;
        [DefaultSerialization("CountAlarmMessages")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private int _nCountAlarmMessages = 0;
        [DefaultSerialization("AppName")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stApplication = string.Empty;
        [DefaultSerialization("AlarmsTransCountVar")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stTransCountVar = string.Empty;
        [DefaultSerialization("AlarmsStorageCountVar")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stStorageCountVar = string.Empty;
        [DefaultSerialization("AlarmClasses")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private LList<IRemoteAlarmClass> _lstAlarmClasses = new LList<IRemoteAlarmClass>();
        [DefaultSerialization("AlarmGroups")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private LList<IRemoteAlarmGroup> _lstAlarmGroups = new LList<IRemoteAlarmGroup>();

        #region CONSTRUCTOR
        public RemoteAlarmConfiguration()
        {
        }

        /// <summary>
        /// Copies only scalar values; the class and group lists stay empty.
        /// </summary>
        public RemoteAlarmConfiguration(IRemoteAlarmConfigInfo remoteAlarmConfigInfo)
        {
            this._stApplication = remoteAlarmConfigInfo.Application;
            this._nCountLatchVariables = remoteAlarmConfigInfo.CountLatchVariables;
            this._nCountAlarmMessages = remoteAlarmConfigInfo.CountAlarmMessages;
            this._stTransCountVar = remoteAlarmConfigInfo.AlarmsTransCountVar;
            this._stStorageCountVar = remoteAlarmConfigInfo.AlarmsStorageCountVar;
        }

        /// <param name="alarmConfigInfo">Instance of IAlarmConfigInfo2 needs an instance of StateTransitionInfo</param>
        public RemoteAlarmConfiguration(IAlarmConfigInfo2 alarmConfigInfo)
        {
            this._stApplication = alarmConfigInfo.Application;
            this._nCountLatchVariables = alarmConfigInfo.CountLatchVariables;
            // The source property is named CountMessages but is stored as CountAlarmMessages.
            this._nCountAlarmMessages = alarmConfigInfo.CountMessages;
            Debug.Assert(alarmConfigInfo.StateTransitionInfo != null, "Instance of IAlarmConfigInfo2 needs an instance of StateTransitionInfo");
            if (alarmConfigInfo.StateTransitionInfo != null)
            {
                this._stTransCountVar = alarmConfigInfo.StateTransitionInfo.ExprActive;
                this._stStorageCountVar = alarmConfigInfo.StateTransitionInfo.ExprHistoric;
            }
        }

        /// <summary>
        /// The given lists are stored as they are, not copied, so callers should not reuse them
        /// afterwards.
        /// </summary>
        public RemoteAlarmConfiguration(IAlarmConfigInfo2 alarmConfigInfo, LList<IRemoteAlarmClass> lstAlarmClasses, LList<IRemoteAlarmGroup> lstAlarmGroups) :
            this(alarmConfigInfo)
        {
            this._lstAlarmClasses = lstAlarmClasses;
            this._lstAlarmGroups = lstAlarmGroups;
        }
        #endregion

        #region IRemoteAlarmConfiguration Members

        /// <summary>
        /// Gets or sets the remote application's name.
        /// </summary>
        public string Application
        {
            get { return _stApplication; }
            set { _stApplication = value; }
        }

        /// <summary>
        /// Gets or sets the number of the remote alarm's latch variables.
        /// </summary>
        public int CountLatchVariables
        {
            get { return _nCountLatchVariables; }
            set { _nCountLatchVariables = value; }
        }

        /// <summary>
        /// Gets or sets the number of the remote alarm's messages.
        /// </summary>
        public int CountAlarmMessages
        {
            get { return _nCountAlarmMessages; }
            set { _nCountAlarmMessages = value; }
        }

        /// <summary>
        /// Gets or sets the remote expression for the number of the alarm's transitions.
        /// </summary>
        public string AlarmsTransCountVar
        {
            get { return _stTransCountVar; }
            set { _stTransCountVar = value; }
        }

        /// <summary>
        /// Expression describing the historic condition, optional. Variable type Bool (TRUE->current condition is matching)
        /// </summary>
        public string AlarmsStorageCountVar
        {
            get { return _stStorageCountVar; }
            set { _stStorageCountVar = value; }
        }

        /// <summary>
        /// Gets IEnumerable of remote alarm classes.
        /// </summary>
        public IEnumerable<IRemoteAlarmClass> AlarmClasses
        {
            get { return _lstAlarmClasses; }
        }

        /// <summary>
        /// Gets IEnumerable of remote alarm groups.
        /// </summary>
        public IEnumerable<IRemoteAlarmGroup> AlarmGroups
        {
            get { return _lstAlarmGroups; }
        }

        /// <summary>
        /// Adds an instance of the object RemoteAlarmClass to the list of alarm classes.
        /// </summary>
        public IRemoteAlarmClass AddAlarmClass(string stName)
        {
            // The list can be null after loading or assignment, so it is created on demand before
            // adding.
            IRemoteAlarmClass alarmClass = new RemoteAlarmClass(stName);
            if (this._lstAlarmClasses == null)
            {
                this._lstAlarmClasses = new LList<IRemoteAlarmClass>();
            }
            this._lstAlarmClasses.Add(alarmClass);
            return alarmClass;
        }

        /// <summary>
        /// Adds an instance of the object RemoteAlarmClass with an already mapped local class to the list of alarm classes.
        /// </summary>
        public IRemoteAlarmClass AddAlarmClass(string stName, string stMappedLocalAlarmClass)
        {
            IRemoteAlarmClass alarmClass = new RemoteAlarmClass(stName, stMappedLocalAlarmClass);
            if (this._lstAlarmClasses == null)
            {
                this._lstAlarmClasses = new LList<IRemoteAlarmClass>();
            }
            this._lstAlarmClasses.Add(alarmClass);
            return alarmClass;
        }

        /// <summary>
        /// Inserts an instance of the object RemoteAlarmClass.
        /// </summary>
        public IRemoteAlarmClass InsertAlarmClass(int nIndex, string stName)
        {
            IRemoteAlarmClass alarmClass = new RemoteAlarmClass(stName);
            if (this._lstAlarmClasses == null)
            {
                this._lstAlarmClasses = new LList<IRemoteAlarmClass>();
            }
            // The index must be between 0 and Count inclusive, as for a list insert.
            this._lstAlarmClasses.Insert(nIndex, alarmClass);
            return alarmClass;
        }

        /// <summary>
        /// Inserts an instance of the object RemoteAlarmClass with an already mapped local class.
        /// </summary>
        public IRemoteAlarmClass InsertAlarmClass(int nIndex, string stName, string stMappedLocalAlarmClass)
        {
            IRemoteAlarmClass alarmClass = new RemoteAlarmClass(stName, stMappedLocalAlarmClass);
            if (this._lstAlarmClasses == null)
            {
                this._lstAlarmClasses = new LList<IRemoteAlarmClass>();
            }
            this._lstAlarmClasses.Insert(nIndex, alarmClass);
            return alarmClass;
        }

        /// <summary>
        /// Removes an instance of the object RemoteAlarmClass.
        /// </summary>
        public void RemoveAlarmClass(int nIndex)
        {
            // There is no null check here, unlike the add methods; the index must refer to an
            // existing entry.
            this._lstAlarmClasses.RemoveAt(nIndex);
        }

        /// <summary>
        /// Removes all instances of the object RemoteAlarmClass.
        /// </summary>
        public void RemoveAlarmClasses()
        {
            // Does nothing when the list is null.
            this._lstAlarmClasses?.Clear();
        }

        /// <summary>
        /// Adds an instance of the object RemoteAlarmGroup to the list of alarm groups.
        /// </summary>
        public IRemoteAlarmGroup AddAlarmGroup(string stName, int nCountAlarms)
        {
            IRemoteAlarmGroup alarmGroup = new RemoteAlarmGroup(stName, nCountAlarms);
            if (this._lstAlarmGroups == null)
            {
                this._lstAlarmGroups = new LList<IRemoteAlarmGroup>();
            }
            this._lstAlarmGroups.Add(alarmGroup);
            return alarmGroup;
        }

        /// <summary>
        /// Inserts an instance of the object RemoteAlarmGroup.
        /// </summary>
        public IRemoteAlarmGroup InsertAlarmGroup(int nIndex, string stName, int nCountAlarms)
        {
            IRemoteAlarmGroup alarmGroup = new RemoteAlarmGroup(stName, nCountAlarms);
            if (this._lstAlarmGroups == null)
            {
                this._lstAlarmGroups = new LList<IRemoteAlarmGroup>();
            }
            this._lstAlarmGroups.Insert(nIndex, alarmGroup);
            return alarmGroup;
        }

        /// <summary>
        /// Removes an instance of the object RemoteAlarmGroup.
        /// </summary>
        public void RemoveAlarmGroup(int nIndex)
        {
            // There is no null check here; the index must refer to an existing group.
            this._lstAlarmGroups.RemoveAt(nIndex);
        }

        /// <summary>
        /// Removes all instances of the object RemoteAlarmGroup.
        /// </summary>
        public void RemoveAlarmGroups()
        {
            this._lstAlarmGroups?.Clear();
        }

        #endregion
    }
}
