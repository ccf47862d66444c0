/*
 * Placeholder for a tab whose section is not present in the current report.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Lanrovel.EASYPCDiagnostics.Sections
{
    public partial class EmptySectionControl : UserControl
    {
        [ExcludeFromCodeCoverage]
        public EmptySectionControl()
        {
            InitializeComponent();
        }
    }
}
