/*
 * Presents an alarm group template reference to the alarm manager editor and re-fetches the
 * template from the alarm instance when the held one is null, has lost its meta object, or no
 * longer exists in the project. Name and Available run that check before answering. The qualified
 * name is cached in _name and recomputed after a reload or whenever it is empty. Icon and
 * AlarmGroupTemplateObject skip the check, so they show whatever state the last Name or Available
 * read left behind.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Adapter
{
    /// <summary>
    ///     DefaultAlarmGroupTemplateAdapter for handling default AlarmGroupTemplate references.
    /// </summary>
    internal sealed class DefaultAlarmGroupTemplateAdapter : IAlarmGroupTemplateAdapter
    {
        #region fields
        /// <summary>
        /// Replaced on each reload and may become null if the fetch finds nothing; the reload check
        /// and Available both allow for that.
        /// </summary>
        private IAlarmGroupTemplateObject _alarmGroupTemplate;
        private readonly IAlarmInstance _aii;
        private readonly int _iProjectHandle;
        private readonly Guid _alarmConfigObjectGuid;
        private readonly Guid _appObjectGuid;
        /// <summary>
        /// Cached qualified name, null until Name is read or a reload runs.
        /// </summary>
        private string _name;
        #endregion

        #region constructor
        /// <summary>
        ///     Constructor of AlarmGroupTemplateAdapter.
        /// </summary>
        /// <param name="alarmGroupTemplate">The alarm group template.</param>
        /// <param name="aii">The alarm instance interface.</param>
        /// <param name="projectHandle">Handle of current project.</param>
        /// <param name="alarmConfigGuid">The alarm configuration guid.</param>
        /// <param name="appObjectGuid">The application object guid.</param>
        internal DefaultAlarmGroupTemplateAdapter(IAlarmGroupTemplateObject alarmGroupTemplate, IAlarmInstance aii,
            int projectHandle, Guid alarmConfigGuid, Guid appObjectGuid)
        {
            Debug.Assert(alarmGroupTemplate != null, "DefaultAlarmGroupAdapter needs a valid IAlarmGroupTemplateObject instance");
            _alarmGroupTemplate = alarmGroupTemplate;
            _aii = aii;
            _iProjectHandle = projectHandle;
            _alarmConfigObjectGuid = alarmConfigGuid;
            _appObjectGuid = appObjectGuid;
        }
        #endregion

        #region helper methods
        /// <summary>
        ///     Reloads the AlarmGroupTemplateObject if it is missing or no longer exists in the project.
        /// </summary>
        private void ReloadAlarmGroupTemplateIfNecessary()
        {
            // Order matters: the null check guards the meta object read, and the meta object check
            // guards reading its handle and guid for the existence test.
            if (_alarmGroupTemplate == null || _alarmGroupTemplate.MetaObject == null ||
                !APEnvironment.ObjectMgr.ExistsObject(_alarmGroupTemplate.MetaObject.ProjectHandle, _alarmGroupTemplate.MetaObject.ObjectGuid))
            {
                // The template is fetched by the alarm configuration guid, while its qualified
                // name is built with the application object guid.
                _alarmGroupTemplate = _aii.GetAlarmGroupTemplate(_iProjectHandle, _alarmConfigObjectGuid);
                _name = AlarmInstanceUtilities.GetAlarmGroupTemplateQualifiedName(_alarmGroupTemplate, _aii, _iProjectHandle, _appObjectGuid);
            }
        }
        #endregion

        #region IAlarmGroupTemplateAdapter Members

        /// <inheritdoc />
        public string Name
        {
            get 
            {
                ReloadAlarmGroupTemplateIfNecessary();
                // Covers the first read when no reload happened; an empty result is rebuilt again
                // on every later read.
                if (string.IsNullOrEmpty(_name))
                {
                    _name = AlarmInstanceUtilities.GetAlarmGroupTemplateQualifiedName(_alarmGroupTemplate, _aii, _iProjectHandle, _appObjectGuid);
                }
                return _name;
            }
        }

        /// <inheritdoc />
        public bool Available
        {
            get
            {
                ReloadAlarmGroupTemplateIfNecessary();
                // Like the reload check, a missing template counts as unavailable.
                return _alarmGroupTemplate != null && _alarmGroupTemplate.MetaObject != null;
            }
        }

        /// <inheritdoc />
        public System.Drawing.Icon Icon
        {
            get 
            {
                // Uses only the cached name, so it returns null until Name has been read once.
                if (string.IsNullOrEmpty(_name) || _name.Contains(Strings.NotExisting))
                {
                    return null;
                }
                return InstanceAlarmModel.DetermineAGTIcon();
            }
        }

        /// <inheritdoc />
        public IAlarmGroupTemplateObject AlarmGroupTemplateObject
        {
            // No reload check here, so the reference can be stale or null until Name or Available
            // has run.
            get { return _alarmGroupTemplate; }
        }
        #endregion
    }
}
