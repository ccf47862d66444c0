using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
    /// <summary>The I&amp;M form's box with the maker of the device that sent the I&amp;M0 record: vendor ID, name, address, web page.</summary>
    internal class IM0InfoControl : UserControl
    {
        private readonly TextBox infoTextBox = new TextBox();

        internal IM0InfoControl()
        {
            infoTextBox.Multiline = true;
            infoTextBox.ReadOnly = true;
            infoTextBox.Dock = DockStyle.Fill;
            Controls.Add(infoTextBox);
        }

        /// <summary>The text shown: one line each for the vendor ID and what the table knows of the maker.</summary>
        internal string InfoText
        {
            get { return infoTextBox.Text; }
        }

        internal void Display(ManufacturerDesc desc)
        {
            infoTextBox.Lines = new string[]
            {
                string.Format("Vendor ID: 0x{0:X4}", desc.VendorID),
                desc.Name,
                desc.Address,
                desc.URL
            };
        }
    }
}
