using System;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Implementations.HelpManager.FileReading;
using Lanrovel.Engineering.HelpManager.Contracts.Model;

namespace Lanrovel.Implementations.HelpManager
{
    /// <summary>
    /// Describes the pdf files which are present in the product.
    /// </summary>
    /// <remarks>
    /// Very first class to be used while opening product help. It resolves the given product name (SoftwareProductText)
    /// and check if product help exist, if not it falls back to the main help.
    /// </remarks>
    public class HelpPDFFiles
    {
        
        /// <summary>
        /// Force the constructor to load the tracing file.
        /// </summary>
        internal HelpPDFFiles()
        {
            // Stays false until a non-empty product name resolves to a mapped PDF, so
            // ShowProductHelp falls back to the main help.
            this.IsProductHelpFound = false;

            // Force the constructor to load the tracing file.
            SystemManager.GetTracing(this);
        }

        #region Properties
        /// <summary>
        /// Gets or sets the single help control.
        /// </summary>
        protected Form SingleHelpControl { get; set; }

        /// <summary>
        /// Gets or sets the full name product help.
        /// </summary>
        /// <value>The full name product help.</value>
        protected string FullNameProductHelp { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is product help found.
        /// </summary>
        protected bool IsProductHelpFound { get; set; }

        /// <summary>
        /// Gets or sets the name of the product.
        /// when the name is set, the method will fetch for the help in the mapping xml for the given product and
        /// will set the full name of the pdf (Product) file to FullNameProductHelp
        /// </summary>
        /// <value>The name of the product.</value>
        protected string ProductName
        {
            set
            {
                // An empty or null name clears the found flag but keeps the previous name and file
                // path.
                if (!string.IsNullOrEmpty(value))
                {
                    this.productNameForHelp = value;
                    // The lookup runs once here, so a package installed later is not seen until
                    // the name is set again.
                    this.FullNameProductHelp =
                        PdfFileReader.Instance.GetPDFFileNameBySoftwareProduct(value);
                    this.IsProductHelpFound = !string.IsNullOrEmpty(this.FullNameProductHelp);
                }
                else
                {
                    this.IsProductHelpFound = false;
                }
            }

            get { return productNameForHelp; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the name of the product for help.
        /// </summary>
        /// <param name="productNameValue">The product name value.</param>
        public void SetProductNameForHelp(string productNameValue)
        {
            this.ProductName = productNameValue;
        }

        /// <summary>
        /// Gets whether the main help PDF file exists.
        /// </summary>
        /// <returns></returns>
        public bool MainHelpPDFFileExists()
        {
            // The main help is the PDF whose mapping file lists "Help" under the Product tag.
            var  mainHelpFile =
                PdfFileReader.Instance.GetPDFFileNameBySoftwareProduct(MainHelpIdentificationString);

            return !string.IsNullOrEmpty(mainHelpFile);
        }

        /// <summary>
        /// Gets the product help PDF file exists.
        /// </summary>
        /// <returns></returns>
        public bool ProductHelpPDFFileExists()
        {
            // Unlike the setter, this looks the file up again, so it can differ from
            // IsProductHelpFound if packages changed.
            var productHelp = PdfFileReader.Instance.GetPDFFileNameBySoftwareProduct(this.ProductName);
            return !string.IsNullOrEmpty(productHelp);
        }

        /// <summary>
        /// Shows the main help.
        /// </summary>
        /// <returns></returns>
        public bool ShowMainHelp()
        {
            var mainHelpFile = PdfFileReader.Instance.GetPDFFileNameBySoftwareProduct(MainHelpIdentificationString);
            if (string.IsNullOrEmpty(mainHelpFile))
            {
                // Every path returns true, even when nothing opens; the user has already been told
                // by this message box.
                MessageBox.Show(this.HelpControl, Properties.Resources.NotFoundPDFForHelp,
                    Properties.Resources.NotFoundPDFForHelpCaption);
                return true;
            }

            this.ShowPDFHelp(mainHelpFile);
            return true;
        }

        /// <summary>
        /// Shows help for the software product.
        /// </summary>
        /// <returns></returns>
        public bool ShowProductHelp()
        {
            // Relies on the flag set by ProductName; without a product name this always falls back
            // to the main help.
            if (this.IsProductHelpFound)
            {
                return this.ShowPDFHelp(this.FullNameProductHelp);
            }

            return this.ShowMainHelp();
        }

        /// <summary>
        /// Shows help for the software product index.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        public bool ShowIndexHelp(string keyword)
        {
            // The keyword is not used; index help opens the same document as product help.
            return this.ShowProductHelp();
        }

        /// <summary>
        /// Shows help for the specified target context.
        /// </summary>
        /// <param name="helpTargetContext">The help target context.</param>
        /// <returns></returns>
        public bool ShowHelpByHelpTargetContext(HelpTargetContext helpTargetContext)
        {
            switch (helpTargetContext)
            {
                case HelpTargetContext.ProductContext:
                    return this.ShowProductHelp();
                case HelpTargetContext.LanrovelHelpContext:
                    return this.ShowMainHelp();
                default:
                    // Any context other than the two handled ones gets the not-found message
                    // instead of a fallback.
                    MessageBox.Show(this.HelpControl, Properties.Resources.NotFoundPDFForHelp,
                        Properties.Resources.NotFoundPDFForHelpCaption);
                    return true;
            }
        }

        /// <summary>
        /// Shows help for the simple data set.
        /// </summary>
        /// <param name="helpFiles">The help files.</param>
        /// <returns></returns>
        public bool ShowSimpleHelp(string[] helpFiles)
        {
            // The first name that maps to a PDF wins; later names are never tried, and an empty
            // array goes straight to the message.
            foreach (var helpFile in helpFiles)
            {
                var helpFilePdf = PdfFileReader.Instance.GetPDFFileByHelpFileName(helpFile);

                if (!String.IsNullOrEmpty(helpFilePdf))
                {
                    this.ShowPDFHelp(helpFilePdf);
                    return true;
                }
            }

            MessageBox.Show(this.HelpControl, Properties.Resources.NotFoundPDFForHelp,
                Properties.Resources.NotFoundPDFForHelpCaption);
            return true;
        }

        /// <summary>
        /// Shows simple help for a specified helpFile.
        /// </summary>
        /// <param name="helpFile">The help file.</param>
        /// <returns></returns>
        public bool ShowSimpleHelp(string helpFile)
        {
            var helpFilePdf = PdfFileReader.Instance.GetPDFFileByHelpFileName(helpFile);
            if (string.IsNullOrEmpty(helpFilePdf))
            {
                MessageBox.Show(this.HelpControl, Properties.Resources.NotFoundPDFForHelp,
                    Properties.Resources.NotFoundPDFForHelpCaption);
                return true;
            }
            return this.ShowPDFHelp(helpFilePdf);
        }
        #endregion

        #region Helper
        /// <summary>
        /// Gets the help control.
        /// </summary>
        protected Form HelpControl
        {
            // Created lazily and never shown; it only serves as the owner window so message boxes
            // have a parent.
            get { return this.SingleHelpControl ?? (this.SingleHelpControl = new Form { Visible = false }); }
        }

        /// <summary>
        /// Determines whether [is main help missing].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is main help missing]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMainHelpMissing()
        {
            if (string.IsNullOrEmpty(PdfFileReader.Instance.GetPDFFileNameBySoftwareProduct(MainHelpIdentificationString)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Show help by PDFHelp
        /// </summary>
        /// <param name="pdfName"></param>
        public bool ShowPDFHelp(string pdfName)
        {
            // A mapping file can name a PDF that is not installed beside it, so existence is
            // checked before starting it.
            if (!File.Exists(pdfName))
            {
                System.Windows.Forms.MessageBox.Show(this.HelpControl, Properties.Resources.NotFoundPDFForHelp,
                                                     Properties.Resources.NotFoundPDFForHelpCaption);
                return true;
            }

            try
            {
                // Opens the file with the shell's associated viewer; a failure here usually means
                // no PDF viewer is registered.
                System.Diagnostics.Process.Start(pdfName);
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(this.HelpControl,
                                                     Properties.Resources.NoPDFHelpFilesInstalledText,
                                                     Properties.Resources.NoPDFHelpFilesInstalledCaption);
                return true;
            }

            return true;
        }

        /// <summary>
        /// Gets the main help identification string.
        /// </summary>

        protected static string MainHelpIdentificationString { get; } = "Help";

        /// <summary>
        /// The key word of the product.
        /// </summary>
        private string productNameForHelp;
        #endregion
    }
}
