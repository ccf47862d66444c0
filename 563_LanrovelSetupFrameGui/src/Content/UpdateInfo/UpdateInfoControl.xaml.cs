namespace Lanrovel.Setup.Frame.Gui.Content.UpdateInfo
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UpdateInfoControl.xaml
    /// </summary>
    public partial class UpdateInfoControl : UserControl
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="UpdateInfoControl"/> class.</summary>
        public UpdateInfoControl()
        {
            // InitializeComponent runs before UpdateLanguage here, while the other content
            // controls call UpdateLanguage first; keep the order in mind when comparing them.
            this.InitializeComponent();

            this.UpdateLanguage();
        }

        /// <summary>Initializes a new instance of the <see cref="UpdateInfoControl"/> class.</summary>
        /// <param name="viewmodel">The viewmodel.</param>
        public UpdateInfoControl(UpdateInfoViewModel viewmodel)
            : this()
        {
            // Set after the chained constructor so the bindings built by InitializeComponent
            // resolve against this view model.
            this.DataContext = viewmodel;
        }
        #endregion Constructors
    }
}
