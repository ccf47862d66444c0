/*
 * Abstract user control base whose derived controls must provide InitializeControl to set
 * themselves up.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections
{
	using System.Windows.Forms;

	public abstract class SectionControl : UserControl
    {
        #region Public Methods
        public abstract void InitializeControl();
        #endregion Public Methods

        #region Private Methods
        private void InitializeComponent()
        {
			this.SuspendLayout();
			//
			// SectionControl
			// 
			this.Name = "SectionControl";
			this.ResumeLayout(false);
		}
        #endregion Private Methods
    }
}
