/*
 * A factory that creates alarm group objects. It reports the same alarm group namespace as
 * AlarmGroupObject, a localized name and description, an embedded small icon and the base name
 * "AlarmGroup". Create returns a new AlarmGroupObject, matching the type that ObjectType reports.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{060F8799-F661-4043-8D59-FE05CD42AB6A}")]
    internal sealed class AlarmGroupObjectFactory : AlarmConfigurationChildObjectFactory, IObjectFactory
    {
        #region IObjectFactory

        /// <summary>
        /// Returns the same Guid as AlarmGroupObject.Namespace, so the factory and the objects it
        /// creates share one namespace.
        /// </summary>
        public Guid Namespace
        {
            get { return Guids.ALARM_GROUP_NAMESPACE; }
        }

        public string Name
        {
            get { return Strings.AlarmGroupObjectName; }
        }

        public string Description
        {
            get { return Strings.AlarmGroupObjectDescription; }
        }

        public override Icon SmallIcon
        {
            // The icon is fetched by its embedded resource name, together with this factory's
            // type, on every access.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupSmall.ico"); }
        }

        public string ObjectBaseName
        {
            get { return "AlarmGroup"; }
        }

        #endregion

        #region IObjectFactory Members

        public override IObject Create()
        {
            return new AlarmGroupObject();
        }

        /// <summary>
        /// Returns the type of the object.
        /// </summary>
        public Type ObjectType
        {
            get { return typeof (AlarmGroupObject); }
        }

        #endregion
    }
}
