/*
 * Paints like the standard grid view, except that any exception thrown during painting is caught
 * and discarded rather than propagated.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Common
{
    using System.Windows.Forms;

    /// <summary>
    /// Class representing the data grid view
    /// </summary>
    public class DataGridView : System.Windows.Forms.DataGridView
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
            }
            catch (System.Exception)
            {

            }
        }
    }
}
