using Lanrovel.Setup.Frame.Gui.Common.Events;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Lanrovel.Setup.Frame.Gui.Main.ViewModels;
using Prism.Events;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Lanrovel.Setup.Frame.Gui.Main.UserControls
{
    /// <summary>
    ///     Representation for the shell window
    /// </summary>
    /// <seealso cref="Window" />
    public partial class Shell : Window
    {
        private const string ThemeFileName = "SetupColorTheme.xml";

        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Initializes a new instance of the <see cref="Shell"/> class.
        /// </summary>
        public Shell()
        {
            // The language is set before InitializeComponent, so the XAML content is built with
            // the current culture.
            SetCulture();
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Shell" /> class.
        /// </summary>
        /// <param name="viewModel">Reference to <see cref="ShellModel" /></param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="themeReader">Reference to <see cref="IThemeReader" /></param>
        public Shell(ShellModel viewModel, IEventAggregator eventAggregator, IThemeReader themeReader)
            : this()
        {
            DataContext = viewModel;
            this.eventAggregator = eventAggregator;
            themeReader.ApplyFromFile(ThemeFileName);
        }

        private void SetCulture()
        {
            var xmlLanguage = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name);

            // The private field is set through reflection so that the language maps to the current
            // culture object itself. If the field is not found, this step is skipped.
            typeof(XmlLanguage)
              .GetField("_compatibleCulture", BindingFlags.NonPublic | BindingFlags.Instance)?
              .SetValue(xmlLanguage, CultureInfo.CurrentCulture);

            Language = xmlLanguage;
        }

        /// <summary>
        ///     Handles the Closing event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Only the main window's close is intercepted; other windows close normally.
            if (!Equals(Application.Current?.MainWindow, this))
            {
                return;
            }

            // The close is always cancelled here. ShellModel decides whether and how to quit.
            e.Cancel = true;
            eventAggregator.GetEvent<GuiClosingEvent>().Publish();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed.
            if (e.LeftButton == MouseButtonState.Pressed && Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.DragMove();
            }
        }
    }
}
