/*
 * Declares the two callback sides of an alarm class wizard: the view side starts up, reports
 * template changes and exposes the chosen template, while the model side receives the template
 * wrappers.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// All listeners for an alarm class wizard.
    /// </summary>
    internal interface IAlarmClassWizardViewListener
    {
        void Initialize();
        void TemplateChanged(IAlarmClassTemplateObject alarmClassTemplateObject);

        /// <summary>
        /// The template currently chosen in the wizard.
        /// </summary>
        IAlarmClassTemplateObject AlarmClassTemplate { get; }
    }

    internal interface IAlarmClassWizardModelListener
    {
        void SetAlarmClassTemplateInstances(ICollection<AlarmClassTemplateWrapper> templates);
    }

}
