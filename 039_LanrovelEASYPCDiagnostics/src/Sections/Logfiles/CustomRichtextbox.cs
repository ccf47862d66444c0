namespace Lanrovel.EASYPCDiagnostics.Sections.Logfiles
{
    using System.Windows.Forms;

    /// <summary>
    /// Rich textbox which ignores errors while processing window messages
    /// </summary>
    public class CustomRichtextBox : RichTextBox
    {
        /// <summary>
        /// Overridden method which swallows exceptions thrown while processing a window message
        /// </summary>
        /// <param name="m">Contains the message information</param>
        protected override void WndProc(ref Message m)
        {
            // Any exception from the base message handling is discarded here and never propagates
            // to the caller of WndProc.
            try
            {
                base.WndProc(ref m);
            }
            catch
            {
            }
        }
    }
}
