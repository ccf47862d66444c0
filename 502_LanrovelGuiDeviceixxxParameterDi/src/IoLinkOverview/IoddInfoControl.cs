namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.IoLinkOverview
{
    using System;
    using System.Windows.Forms;

    using Iodd.Abstractions;

    /// <summary>
    /// A control displaying vendor related IODD information. 
    /// </summary>
    public partial class IoddInfoControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IoddInfoControl"/> class.
        /// </summary>
        public IoddInfoControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Init object properties.
        /// </summary>
        /// <param name="ioLinkDeviceDescription">The IODD object with variants and texts.</param>
        /// <param name="productId">The current productId for iolink device initialization.</param>
        [System.CLSCompliant(false)]
        public void Initialize(IoLinkDeviceDescription ioLinkDeviceDescription, string productId)
        {
            // Without a description only the warning is shown; the name fields and icons are left
            // as they were.
            if (ioLinkDeviceDescription == null)
            {
                this.pictureBoxWarning.Visible = true;
                this.labelWarning.Visible = true;
                return;
            }

            this.textBoxVendorText.Visible = true;
            this.textBoxVendorText.Text = ioLinkDeviceDescription.Vendor;

            this.textBoxDeviceName.Visible = true;
            this.textBoxDeviceName.Text = ioLinkDeviceDescription.GetDeviceName(productId);
                
            var vendorIcon = ioLinkDeviceDescription.GetVendorIcon();
            // A missing icon leaves the picture box untouched; it is only made visible when there
            // is an image.
            if (vendorIcon != null)
            {
                this.pictureBoxVendorLogo.Visible = true;
                this.pictureBoxVendorLogo.Image = vendorIcon;
            }

            // The device icon, like the name, depends on the product id.
            var deviceIcon = ioLinkDeviceDescription.GetDeviceIcon(productId);
            if (deviceIcon != null)
            {
                this.pictureBoxDeviceIcon.Visible = true;
                this.pictureBoxDeviceIcon.Image = deviceIcon;
            }
        }

        /// <summary>
        /// The clean up resources.
        /// </summary>
        /// <param name="disposing">If true clean up.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Images shown here came from the description and are disposed with the control,
                // so the control owns them and they must not be shared. Clearing the reference
                // afterwards keeps the picture box from painting a disposed image.
                if (this.pictureBoxDeviceIcon?.Image != null)
                {
                    this.pictureBoxDeviceIcon.Image.Dispose();
                    this.pictureBoxDeviceIcon.Image = null;
                }

                if (this.pictureBoxVendorLogo?.Image != null)
                {
                    this.pictureBoxVendorLogo.Image.Dispose();
                    this.pictureBoxVendorLogo.Image = null;
                }

                this.components?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
