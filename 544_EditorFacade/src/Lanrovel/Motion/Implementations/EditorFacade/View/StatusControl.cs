using System.Windows.Forms;


namespace Lanrovel.Motion.Implementations.EditorFacade.View
{
    partial class StatusControl : UserControl
    {

        internal bool IsMessageShown
        {
            get { return m_IsMessageShown; } 
             set { m_IsMessageShown = value; }
        }

        internal EditorFacadeView Presenter
        {
            get { return m_presenter; }
            set { m_presenter = value; }
        }


       bool m_IsMessageShown;

       EditorFacadeView m_presenter;

       private readonly Label _messageLabel = new Label();


        /// <summary>
        /// Initializes a new instance of the <see cref="StatusControl"/> class.
        /// </summary>
        public StatusControl()
        {
            InitializeComponent();


              // The label fills the overlay panel, so the message covers the whole control once
              // the overlay is in front.
              _messageLabel.Text = Resources.ResourceString15;
            _messageLabel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            _messageLabel.Anchor = AnchorStyles.Top;
            _messageLabel.Padding = new Padding(8);
            _messageLabel.Dock = DockStyle.Fill;
            OverlayInfo.Controls.Add(_messageLabel);
        }


        /// <summary>
        /// Brings the content panel to the front.
        /// </summary>
        public void ShowContent()
        {
            // Both panels fill the control; whichever was brought to the front last is the only
            // one visible.
            ContentPanel.BringToFront();
            // IsMessageShown tracks which panel is in front and must change together with
            // BringToFront.
            IsMessageShown = false;
        }

        /// <summary>
        /// Shows the given message in front of the content panel.
        /// </summary>
        public void ShowMessage(string text)
        {
            _messageLabel.Text = text;
            // The text is set before the overlay comes forward so a stale message is never
            // visible.
            OverlayInfo.BringToFront();
            IsMessageShown = true;
        }
    }
}
