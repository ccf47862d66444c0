/*
 * Hosts the editor view and binds it to the injected EditorViewModel. DataContext is set in the
 * constructor after InitializeComponent, and set again from OnImportsSatisfied once MEF has
 * satisfied the imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Lanrovel.SafetyParameterEditor.ViewModels;

namespace Lanrovel.SafetyParameterEditor.Views
{
    /// <summary>
    /// Interaction logic for SafetyParameterEditorControl.xaml
    /// </summary>
    public partial class SafetyParameterEditorControl : UserControl, IPartImportsSatisfiedNotification
    {
        internal EditorViewModel ViewModel { get; set; }

        public SafetyParameterEditorControl(EditorViewModel viewmodel)
        {
            this.ViewModel = viewmodel;
            this.InitializeComponent();
            this.DataContext = ViewModel;
        }

        public void OnImportsSatisfied()
        {
            this.DataContext = ViewModel;
        }
    }
}
