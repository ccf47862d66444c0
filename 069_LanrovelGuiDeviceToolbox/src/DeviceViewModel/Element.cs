/*
 * Base view model for every tree node: it holds the project element it stands for and a set of
 * bindable display states. Each setter stores the value and raises property change every time,
 * even when the value is the same.
 */
namespace Lanrovel.Gui.DeviceToolbox.DeviceViewModel
{
    using Lanrovel.Engineering.WpfInfrastructure;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Node of the device trees: one project element with its text and the states the trees show.
    /// </summary>
    public abstract class Element : BindableObject
    {
        private string text;
        private bool isSelected;
        /// <summary>
        /// Nodes start visible and enabled, while selected and modified start false.
        /// </summary>
        private bool isVisible = true;
        private bool isEnabled = true;
        private bool isModified;
        private string reasonForDisabling;

        protected Element(IProjectElement projectElement)
        {
            this.ProjectElement = projectElement;
            // The initial text is the element's display name, or null when no project element is
            // given; subclasses such as Device replace it through the protected Text setter.
            this.text = projectElement?.DisplayName;
        }

        public IProjectElement ProjectElement { get; }

        /// <summary>
        /// The internal setter lets only code in this assembly attach a node to its parent; it
        /// stays null until set.
        /// </summary>
        public Element Parent { get; internal set; }

        public string Text
        {
            get => this.text;
            protected set { this.text = value; this.OnPropertyChanged(); }
        }

        public bool IsSelected
        {
            get => this.isSelected;
            set { this.isSelected = value; this.OnPropertyChanged(); }
        }

        public bool IsVisible
        {
            get => this.isVisible;
            set { this.isVisible = value; this.OnPropertyChanged(); }
        }

        public bool IsEnabled
        {
            get => this.isEnabled;
            set { this.isEnabled = value; this.OnPropertyChanged(); }
        }

        public bool IsModified
        {
            get => this.isModified;
            set { this.isModified = value; this.OnPropertyChanged(); }
        }

        public string ReasonForDisabling
        {
            get => this.reasonForDisabling;
            set { this.reasonForDisabling = value; this.OnPropertyChanged(); }
        }

        /// <summary>
        /// Set on the devices listed by the double axes selection dialog.
        /// </summary>
        public bool IsDoubleAxesViewModelDevice { get; set; }
    }
}
