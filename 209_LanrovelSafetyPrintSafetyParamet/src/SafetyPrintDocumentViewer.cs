using System.Windows;
using System.Windows.Controls;

namespace Lanrovel.Safety.PrintSafetyParameterset
{
    /// <summary>
    /// Document viewer of the print preview whose find bar can be hidden.
    /// </summary>
    public class SafetyPrintDocumentViewer : DocumentViewer
    {
        private Visibility findControlVisibility = Visibility.Visible;

        /// <summary>
        /// Gets or sets the visibility of the find bar (the template's PART_FindToolBarHost).
        /// </summary>
        public Visibility FindControlVisibilty
        {
            get { return this.findControlVisibility; }
            set
            {
                this.findControlVisibility = value;
                this.ApplyFindControlVisibility();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.ApplyFindControlVisibility();
        }

        private void ApplyFindControlVisibility()
        {
            if (this.GetTemplateChild("PART_FindToolBarHost") is FrameworkElement findBar)
            {
                findBar.Visibility = this.findControlVisibility;
            }
        }
    }
}
