using System;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions.AlarmConfig
{
    /// <summary>
    /// Adds an alarm group below an alarm configuration; undo removes it by its stored GUID.
    /// </summary>
    internal sealed class AddAlarmGroupAction : AbstractObjectAddingAction, IUndoableAction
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
        /// The unique identifier of the added alarm group object.
        /// </summary>
        private Guid _gdAlarmGroup;

        #endregion


        #region Construction

        internal AddAlarmGroupAction(int iProjectHandle, Guid gdAlarmConfig, string stObjectName)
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
                return Strings.AddAlarmGroupAction_Description;
            }
        }

        public object Undo()
        {
            // An empty GUID marks that there is nothing to remove, so a repeated undo does
            // nothing.
            if (Guid.Empty != _gdAlarmGroup)
            {
                RemoveObjects(new Guid[] { _gdAlarmGroup });
                _gdAlarmGroup = Guid.Empty;
            }
            return this;
        }

        public object Redo()
        {
            // A new GUID on each redo, so the group that is recreated is a different object from
            // the one undone.
            _gdAlarmGroup = AddObject(APEnvironment.TryCreateAlarmGroupObject(), _gdAlarmConfig, _stObjectName, Guid.NewGuid());
            return this;
        }

        #endregion
    }
}
