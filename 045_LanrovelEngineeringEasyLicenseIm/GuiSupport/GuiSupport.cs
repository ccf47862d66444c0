/*
 * Shows the user the test-licence state and builds tool window titles. The remaining trial days
 * are fetched from the licence manager service on every read, and both IsTestLicenseActive and the
 * hint message use that count. A title is the product title, then major and minor version, then a
 * service-pack number when the build is above zero, then the product state unless it is Product.
 */
namespace Lanrovel.Engineering.GuiSupport.Implementations
{
    using System.Globalization;
    using System.Resources;
    using System.Windows.Forms;

    using Lanrovel.Engineering.EasyLicense.Contracts.Services;
    using Lanrovel.Engineering.GuiSupport.Contracts.Services;

    /// <summary>
    /// Reads the test licence through the licence manager each time, so a trial that ends or is
    /// registered while the tool runs is seen at once.
    /// </summary>
    [Component]
    public class GuiSupport : IGuiSupport
    {
        /// <summary>
        /// The hint text and its caption are looked up in the current UI culture.
        /// </summary>
        private static readonly ResourceManager Resources = new ResourceManager("Lanrovel.Engineering.GuiSupport.Implementations.Properties.Resources", typeof(GuiSupport).Assembly);

        private readonly ITracing tracing;

        public GuiSupport()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        public bool IsTestLicenseActive
        {
            get { return this.RemainingTestDays > 0; }
        }

        public void ShowTestLicenseHint()
        {
            this.tracing.EnterService();
            // The remaining days are read again here and fill the hint's format argument, so the
            // message shows the count at the moment it is displayed.
            MessageBox.Show(
                string.Format(CultureInfo.CurrentCulture, Resources.GetString("TestLicenseHint", CultureInfo.CurrentUICulture), this.RemainingTestDays),
                Resources.GetString("TestLicense", CultureInfo.CurrentUICulture),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            this.tracing.LeaveService();
        }

        public string GetApplicationTitle(string productTitle, System.Version productVersion, Lanrovel.SignatureVerification.ProductState productState)
        {
            var title = new System.Text.StringBuilder(productTitle);
            if (productVersion != null)
            {
                title.AppendFormat(CultureInfo.InvariantCulture, " V{0}.{1}", productVersion.Major, productVersion.Minor);
                if (productVersion.Build > 0)
                {
                    title.AppendFormat(CultureInfo.InvariantCulture, " SP{0}", productVersion.Build);
                }
            }

            if (productState != Lanrovel.SignatureVerification.ProductState.Product)
            {
                title.AppendFormat(CultureInfo.InvariantCulture, " ({0})", productState);
            }

            return title.ToString();
        }

        /// <summary>0 when no test licence is registered or it has expired.</summary>
        private int RemainingTestDays
        {
            get
            {
                var licenseManager = SystemManager.GetService<ILicenseManager>();
                return licenseManager.GetRemainingTestDays(licenseManager.ReadTestLicense());
            }
        }
    }
}
