using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard
{
    /// <summary>
    /// User control for the configuration of the alarm class wizard.
    /// </summary>
    public partial class AlarmClassWizardPage : UserControl, IValidateableControl, IAlarmClassWizardModelListener
    {
        /// <summary>
        /// True while the controller refills the combo box. This keeps SelectedIndexChanged, raised
        /// by Clear and by setting SelectedIndex, from reporting a template change.
        /// </summary>
        private bool _bFromController = false;
        private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));
        /// <summary>
        /// The controller for model wisard page.
        /// </summary>
        private IAlarmClassWizardViewListener _alarmClassWizardViewListener = null;

        /// <summary>
        /// Creates an instance of the alarm class wizard page and sets up the controller.
        /// </summary>
        public AlarmClassWizardPage()
        {
            InitializeComponent();

            // The controller is created after InitializeComponent. Only Initialize, run from
            // VisibleChanged, fills the template list.
            _alarmClassWizardViewListener = new AlarmClassWizardController(this);
        }

        /// <summary>
        /// The control holding the initial object name.
        /// </summary>
        internal Control ObjectNameControl
        {
            get { return _nameTextBox; }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
        }

        #region IValidateableControl Members

        /// <summary>
        /// Returns if the control is valid.
        /// </summary>
        /// <remarks>The given OUT parameters may be empty.</remarks>
        /// <param name="stMessage">Returns an aditional error message.</param>
        /// <param name="failedControl">The control which is invalid.</param>
        /// <returns>true if the AlarmClassWizardPage is valid.</returns>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            // Always valid: every selection, including no template, is accepted.
            return true;
        }

        #endregion

        #region IAlarmClassWizardModelListener Members

        /// <summary>
        /// Fills the template combobox with the given items and selects the first item.
        /// </summary>
        /// <param name="templates">The alarm class template sources to choose from.</param>
        public void SetAlarmClassTemplateInstances(ICollection<AlarmClassTemplateWrapper> templates)
        {
            _bFromController = true;
            // The finally block resets the flag even when loading an icon throws, so later user
            // selections are still reported.
            try
            {
                _cmbTemplates.Items.Clear();

                Icon ico = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.NoAlarmClassTemplateSmall.ico");
                // The no-template entry is always at index 0. Its tag is an empty string, so
                // casting it to a template gives null.
                IconComboBoxItem noTemplateItem = new IconComboBoxItem(Strings.NoAlarmClassTemplate_Text, ico, string.Empty);
                _cmbTemplates.Items.Add(noTemplateItem);
                if (templates != null && 0 < templates.Count)
                {
                    Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmClassTemplateSmall.ico");
                    foreach (AlarmClassTemplateWrapper template in templates)
                    {
                        IconComboBoxItem iconCmbItem = new IconComboBoxItem(template.QualifiedName, icon, template.Object);
                        _cmbTemplates.Items.Add(iconCmbItem);
                    }
                }
                else
                {
                    // Without templates, the combo box and its label are hidden and only the
                    // no-template entry stays selected.
                    _cmbTemplates.Visible = false;
                    _lblCopyFromTemplate.Visible = false;
                }
                // The flag suppresses the event, so the model is reset explicitly. Null matches
                // the entry at index 0.
                _cmbTemplates.SelectedIndex = 0; // auto selects the first item, possibly the no template item

                // update the model with the selected template
                _alarmClassWizardViewListener.TemplateChanged(null);
            }
            finally
            {
                _bFromController = false;
            }
        }

        internal IAlarmClassTemplateObject AlarmClassTemplate
        {
            get { return _alarmClassWizardViewListener.AlarmClassTemplate; }
        }

        #endregion

        private void _cmbTemplates_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_bFromController == false)
            {
                // Entries other than IconComboBoxItem are ignored.
                IconComboBoxItem item = _cmbTemplates.SelectedItem as IconComboBoxItem;
                if (null != item)
                {
                    // IconComboBoxItem do not have a description , e.g. no template is selected
                    _alarmClassWizardViewListener.TemplateChanged(item.Tag as IAlarmClassTemplateObject);
                }
            }
        }

        /// <summary>
        /// Runs on every visibility change, hiding included. The template list is rebuilt only
        /// when the page is shown, and the selection then returns to no template.
        /// </summary>
        private void AlarmClassWizardPage_VisibleChanged(object sender, System.EventArgs e)
        {
            if (Visible)
                _alarmClassWizardViewListener.Initialize();
        }
    }
}
