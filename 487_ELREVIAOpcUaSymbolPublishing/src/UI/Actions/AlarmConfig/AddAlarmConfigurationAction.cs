/*
 * Adds an alarm configuration object under an application object as an undoable step, and strips
 * the alarm class, alarm group and alarm storage children found under it right after the add. The
 * configuration's GUID is chosen once in the constructor, so every Redo adds it again under the
 * same requested identifier. AlarmConfigGuid holds the GUID the object manager actually used while
 * the object exists, and Guid.Empty otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions.AlarmConfig
{
    internal sealed class AddAlarmConfigurationAction : AbstractObjectAddingAction, IUndoableAction
    {
        #region Fields

        /// <summary>
        /// The application object to add the alarm configuration object to.
        /// </summary>
        private readonly Guid _gdApplication;

        /// <summary>
        /// Alarm configuration to be created.
        /// </summary>
        private Guid _gdAlarmConfig;

        /// <summary>
        /// Created child objects of the alarm configuration object.
        /// </summary>
        private readonly List<Guid> _lstCreatedChildObjects;

        #endregion


        #region Construction

        internal AddAlarmConfigurationAction(int iProjectHandle, Guid gdApplication)
            : base(iProjectHandle)
        {
            _gdApplication = gdApplication;
            _lstCreatedChildObjects = new List<Guid>();
            // Fixed once here so that repeated Redo calls request the same identifier.
            _gdAlarmConfig = Guid.NewGuid();
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the unique identifier of the created alarm configuration object.
        /// </summary>
        internal Guid AlarmConfigGuid
        {
            get;
            private set;
        }

        #endregion


        #region IUndoableAction

        public string Description
        {
            get
            {
                return Strings.AddAlarmConfigurationAction_Description;
            }
        }

        /// <summary>
        /// Removes any recorded children first and then the configuration itself. With
        /// AlarmConfigGuid at Guid.Empty, as before the first Redo, only the child list is cleared.
        /// </summary>
        public object Undo()
        {
            foreach (var gdToRemove in _lstCreatedChildObjects)
            {
                RemoveObject(gdToRemove);
            }
            _lstCreatedChildObjects.Clear();
            if (Guid.Empty != AlarmConfigGuid)
            {
                RemoveObject(AlarmConfigGuid);
                AlarmConfigGuid = Guid.Empty;
            }
            return this;
        }

        public object Redo()
        {
            var alarmconfig = APEnvironment.TryCreateAlarmConfigurationObject();
            // The GUID returned by AddObject, not _gdAlarmConfig, is what the child lookups below
            // and a later Undo use.
            AlarmConfigGuid = AddObject(alarmconfig, _gdApplication, Strings.AlarmConfiguration, _gdAlarmConfig);

            // Delete default objects which are created when adding an alarm configuration object.
            RemoveObjects(APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(_iProjectHandle, typeof(IAlarmClassObject), AlarmConfigGuid).Select(mos => mos.ObjectGuid));
            // The lookups go by interface type below AlarmConfigGuid, so these removals can only
            // run after the add above has returned that GUID.
            RemoveObjects(APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(_iProjectHandle, typeof(IAlarmGroupObject), AlarmConfigGuid).Select(mos => mos.ObjectGuid));
            RemoveObjects(APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(_iProjectHandle, typeof(IAlarmStorageObject), AlarmConfigGuid).Select(mos => mos.ObjectGuid));

            return this;
        }

        #endregion
    }
}
