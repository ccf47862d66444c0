/*
 * Adds one alarm class object, with acknowledge method ACK, under a given alarm configuration
 * object as an undoable step. Redo creates a fresh object under a new GUID and remembers the GUID.
 * Undo removes that object and clears the GUID.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions.AlarmConfig
{
    internal sealed class AddAlarmClassAction : AbstractObjectAddingAction, IUndoableAction
    {
        #region Fields

        /// <summary>
        /// The unique identifier of the parent alarm configuration object.
        /// </summary>
        private readonly Guid _gdAlarmConfig;

        /// <summary>
        /// The name of the object to add.
        /// </summary>
        private readonly string _stObjectName;

        /// <summary>
        /// The unique identifier of the added alarm class object.
        /// </summary>
        private Guid _gdAlarmClass;

        #endregion


        #region Construction

        internal AddAlarmClassAction(int iProjectHandle, Guid gdAlarmConfig, string stObjectName)
            : base(iProjectHandle)
        {
            _gdAlarmConfig = gdAlarmConfig;
            _stObjectName = stObjectName;
        }

        #endregion


        #region IUndoableAction

        public string Description
        {
            get
            {
                return Strings.AddAlarmClassAction_Description;
            }
        }

        public object Undo()
        {
            // Guid.Empty means nothing is currently added, so Undo before any Redo, or a second
            // Undo in a row, does nothing.
            if (Guid.Empty != _gdAlarmClass)
            {
                RemoveObjects(new Guid[] { _gdAlarmClass });
                _gdAlarmClass = Guid.Empty;
            }
            return this;
        }

        public object Redo()
        {
            var alarmclass = APEnvironment.TryCreateAlarmClassObject();
            alarmclass.AcknowledgeMethod = PELTELOR.ElreVia.AlarmConfigurationObjects.AcknowledgeMethod.ACK;
            // A new GUID is requested on each Redo, so repeated Redo/Undo cycles create distinct
            // objects; the GUID returned by AddObject is kept for Undo.
            _gdAlarmClass = AddObject(alarmclass, _gdAlarmConfig, _stObjectName, Guid.NewGuid());
            return this;
        }

        #endregion
    }
}
