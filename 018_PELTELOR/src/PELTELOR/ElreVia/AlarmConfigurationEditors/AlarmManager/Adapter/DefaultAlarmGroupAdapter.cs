using System;
using System.Diagnostics;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Adapter
{
    /// <summary>
    ///     DefaultAlarmGroupAdapter for handling default AlarmGroup references.
    /// </summary>
    internal sealed class DefaultAlarmGroupAdapter : IAlarmGroupAdapter
    {
        #region fields
        private IAlarmGroupObject _alarmGroup;
        private readonly IAlarmInstance _aii;
        private readonly int _iProjectHandle;
        private readonly Guid _parentObjectGuid;
        #endregion

        #region constructor
        /// <summary>
        ///     Constructor of DefaultAlarmGroupAdapter.
        /// </summary>
        /// <param name="alarmGroup">The alarm group.</param>
        /// <param name="aii">The alarm instance interface.</param>
        /// <param name="projectHandle">Handle of current project.</param>
        /// <param name="parentGuid">The parent alarm configuration guid.</param>
        internal DefaultAlarmGroupAdapter(IAlarmGroupObject alarmGroup, IAlarmInstance aii, int projectHandle, Guid parentGuid)
        {
            // Name and Available dereference the group without a null check, so a null group here
            // would fail on first access.
            Debug.Assert(alarmGroup != null, "DefaultAlarmGroupAdapter needs a valid IAlarmGroupObject instance");
            _alarmGroup = alarmGroup;
            _aii = aii;
            _iProjectHandle = projectHandle;
            _parentObjectGuid = parentGuid;
        }
        #endregion

        #region helper methods
        /// <summary>
        ///     Reloads the IAlarmGroupObject if it has no meta object.
        /// </summary>
        private void ReloadAlarmGroupIfNecessary()
        {
            if (_alarmGroup.MetaObject == null)
            {
                // The stored group lost its meta object, so it is fetched again by project handle
                // and parent guid; a found result replaces the cached reference for all later calls.
                IAlarmGroupObject reloadedGroup = _aii.GetAlarmGroupInstance(_iProjectHandle, _parentObjectGuid);
                if (reloadedGroup != null)
                {
                    _alarmGroup = reloadedGroup;
                }
            }
        }
        #endregion

        #region IAlarmGroupAdapter Members

        /// <inheritdoc />
        public string Name
        {
            get 
            {
                ReloadAlarmGroupIfNecessary();
                // Reload may still yield a group without a meta object; the not-found text is
                // shown instead of dereferencing null.
                if (_alarmGroup.MetaObject == null)
                {
                    return Strings.NoFound_Text;
                }
                return _alarmGroup.MetaObject.Name;
            }
        }

        /// <inheritdoc />
        public bool Available
        {
            get 
            {
                ReloadAlarmGroupIfNecessary();
                // Reloads first so availability reflects the current project rather than the stale
                // cached reference.
                return _alarmGroup.MetaObject != null;
            }
        }

        /// <inheritdoc />
        public System.Drawing.Icon Icon
        {
            get 
            {
                return InstanceAlarmModel.DetermineIcon();
            }
        }
        #endregion
    }
}
