/*
 * Read-only dialog that shows one event's details as text in a rich text box, set and read through
 * EventMessage.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.WindowsEventLog
{
	using System.Windows.Forms;

	public partial class EASYPCDiagnosticsEventLogForm : Form
    {
        public EASYPCDiagnosticsEventLogForm()
        {
            this.InitializeComponent();
        }

        public string EventMessage
        {
            get
            {
                return this.richTextBoxEventLog.Text;
            }

            set
            {
                this.richTextBoxEventLog.Text = value;
            }
        }
    }
}
