/*
 * Creates alarm class template editor views and accepts any type assignable to
 * IAlarmClassTemplateObject. The name and description come from the Strings resources. The large
 * icon reuses the small icon, which Utils.GetIcon loads under the template key.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    [TypeGuidAttribute("{DF8BA1F9-8D8B-4BCB-B433-8A1BA59728EF}")]
    internal sealed class AlarmClassTemplateObjectViewFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            return new AlarmClassTemplateObjectEditorView();
        }

        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // This also accepts types that implement IAlarmClassObject, which is the complement of
            // the plain alarm class factory's test. embeddedObjectTypes is not consulted.
            return typeof(IAlarmClassTemplateObject).IsAssignableFrom(objectType);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return Strings.AlarmClassTemplateObjectEditor_Description; }
        }

        public string Name
        {
            get { return Strings.AlarmClassTemplateObject_Name; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmClassTemplateSmall"); }
        }
    }
}
