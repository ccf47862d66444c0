/*
 * Modal WPF window that offers two service-state options as radio buttons and exposes the choice
 * as IsSTOChecked. ShowControl opens it with ShowDialog and blocks until OK or Cancel sets
 * DialogResult, which WPF uses to close a modal window. ControlResult passes that value through,
 * and callers can read IsSTOChecked after ShowControl returns.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Lanrovel.Safety.Services;

namespace Lanrovel.SafetyParameterEditor.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SetServiceStateDialog : Window, ISetServiceStateDialog
    {
        /// <summary>
        /// False until the STO radio button is checked; afterwards it reflects whichever of the two
        /// buttons was checked last.
        /// </summary>
        private bool isStoChecked;

        public SetServiceStateDialog()
        {
            new Microsoft.Xaml.Behaviors.DefaultTriggerAttribute(typeof(Trigger), typeof(Microsoft.Xaml.Behaviors.TriggerBase), null);
            InitializeComponent();
        }

        #region Implementation of IDialogControl

        public void ShowControl()
        {
            this.ShowDialog();
        }

        public bool? ControlResult
        {
            get
            {
                return this.DialogResult;
            }
            set
            {
                this.DialogResult = value;
            }
        }

        #endregion

        public bool IsSTOChecked
        {
            get
            {
                return this.isStoChecked;
            }
            set
            {
                this.isStoChecked = value;
            }
        }

        private void RdbSS1_OnChecked(object sender, RoutedEventArgs e)
        {
            this.IsSTOChecked = false;
        }

        private void RdbSTO_OnChecked(object sender, RoutedEventArgs e)
        {
            this.IsSTOChecked = true;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it, and the value
            // becomes ControlResult.
            this.DialogResult = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
