#region Using directives

using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

#endregion


namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Factory for <see cref="DatabaseFileAlarmStorageTemplateObject">alarm storage templates</see>.
    /// </summary>
    [TypeGuid("{CED79666-9336-424E-87AA-8CBA5B280036}")]
    internal sealed class DatabaseFileAlarmStorageTemplateObjectFactory : AlarmConfigurationTemplateObjectFactory, IObjectFactory
    {
        #region IObject implementation

        public Guid Namespace
        {
            // The factory has to report the same namespace as the template object it creates.
            get { return Guids.ALARM_STORAGE_TEMPLATE_NAMESPACE; }
        }

        #endregion

        #region IObjectFactory implementation

        public new string Name
        {
            get { return Strings.DatabaseFileAlarmStorageTemplateObjectName; }
        }

        public new string Description
        {
            get { return Strings.DatabaseFileAlarmStorageTemplateObjectDescription; }
        }

        public override Icon SmallIcon
        {
            get
            {
                IResourceManager rm = APEnvironment.Engine.ResourceManager;
                // The resource path has to match the embedded resource name exactly, or no icon is
                // found.
                return rm.GetIcon(this.GetType(), @"PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmStorageTemplateSmall.ico");
            }
        }

        public new string ObjectBaseName
        {
            get { return "AlarmStorageTemplate"; }
        }

        public override IObject Create()
        {
            return new DatabaseFileAlarmStorageTemplateObject();
        }

        public Type ObjectType
        {
            get { return typeof(DatabaseFileAlarmStorageTemplateObject); }
        }

        /// <summary>
        /// Determines whether the object can be a child object of the object <paramref name="parentObject"/>.
        /// DatabaseFileAlarmStorageTemplateObjects are template objects and thus have no parent object.
        /// </summary>
        /// <param name="parentObject">The object to check.</param>
        /// <returns><c>true</c>, if the <paramref name="parentObject"/> is null; <c>false</c> otherwise.</returns>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            // Templates live at top level; any parent rejects them.
            return parentObject == null;
        }
        #endregion
    }

    /// <summary>
    /// Useful as a template when only a database-file-alarm-storage is available.
    /// </summary>
    [TypeGuid("{5E465C76-4920-42CC-8A86-697EF82A0F6D}")]
    [StorageVersion("3.5.4.0")]
	internal sealed class DatabaseFileAlarmStorageTemplateObject : AbstractAlarmStorageObject, IDatabaseFileAlarmStorageTemplateObject, IDatabaseFileAlarmStorageObject
    {
        /// <see cref="IDatabaseFileAlarmStorageTemplateObject"/>
        public IDatabaseFileAlarmStorageObject CreateAlarmStorage()
        {
            // A new storage is built from the template's current settings; the template stays
            // unchanged.
            DatabaseFileAlarmStorageObject alarmStorageObject = new DatabaseFileAlarmStorageObject();
            base.Copy(this, alarmStorageObject);
            return alarmStorageObject;
        }

        /// <summary>
        /// Determines whether the object can be a child object of the object <paramref name="parentObject"/>.
        /// DatabaseFileAlarmStorageTemplateObjects are template objects and thus have no parent object.
        /// </summary>
        /// <param name="parentObject">The object to check.</param>
        /// <returns><c>true</c>, if the <paramref name="parentObject"/> is null; <c>false</c> otherwise.</returns>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            // Kept in line with the factory's rule so that templates are never nested.
            return parentObject == null;
        }

        #region AbstractAlarmStorageObject implementation

        public override Guid Namespace
        {
            get { return Guids.ALARM_STORAGE_TEMPLATE_NAMESPACE; }
        }

        #endregion
    }
}
