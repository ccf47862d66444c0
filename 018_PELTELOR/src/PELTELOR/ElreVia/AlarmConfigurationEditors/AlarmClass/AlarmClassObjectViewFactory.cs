/*
 * Creates alarm class editor views and says which object types they open. It accepts alarm class
 * objects that are not alarm class templates, which leaves templates to the template factory. The
 * name and description come from the Strings resources. Both icons are loaded by Utils.GetIcon
 * under one key.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    [TypeGuidAttribute("{A6E13154-5D75-4260-B649-C6CA0E67203D}")]
    internal sealed class AlarmClassObjectViewFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            return new AlarmClassObjectEditorView();
        }

        /// <summary>
        /// Only objectType is tested and embeddedObjectTypes is ignored. A type that implements
        /// both IAlarmClassObject and IAlarmClassTemplateObject returns false here.
        /// </summary>
        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            return typeof(IAlarmClassObject).IsAssignableFrom(objectType) &&
                ((!typeof(IAlarmClassTemplateObject).IsAssignableFrom(objectType)));
        }

        public System.Drawing.Icon LargeIcon
        {
            // The large icon is the same icon as the small one.
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return Strings.AlarmClassObjectEditor_Description; }
        }

        public string Name
        {
            get { return Strings.AlarmClassObject_Name; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmClassSmall"); }
        }
    }
}
