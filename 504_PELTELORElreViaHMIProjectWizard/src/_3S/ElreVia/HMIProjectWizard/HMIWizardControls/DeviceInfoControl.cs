/*
 * Shows a description of one device: an icon, a picture and a rich-text block of captioned
 * properties, or a centred italic message when no device is given. SetDeviceToDisplay picks
 * between the two displays, substituting embedded default images when the device supplies none. It
 * builds the text through AddRichText and GetGroupsString. The constructor starts with the empty
 * display.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using APDevice = PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls
{
    public class DeviceInfoControl : UserControl
    {
        #region Declaration

        private System.ComponentModel.IContainer components = null;
        protected RichTextBox _richTextBox;
        protected PictureBox _iconPictureBox;
        protected PictureBox _imagePictureBox;

        #endregion Declaration

        #region Constructor

        public DeviceInfoControl()
        {
            InitializeComponent();
            SetDeviceToDisplay(null, false);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Fallback icon, loaded from the assembly resources each time it is read.
        /// </summary>
        private static Icon DeviceIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(DeviceInfoControl), "_3S.ElreVia.HMIProjectWizard.Resources.DeviceIconLarge.ico");
            }
        }

        /// <summary>
        /// Shows the default nothing-selected text when devDesc is null.
        /// </summary>
        public void SetDeviceToDisplay(APDevice.IDeviceDescription devDesc, bool bVendorSpecific)
        {
            SetDeviceToDisplay(devDesc, bVendorSpecific, Strings.DeviceInformationNothingSelected);
        }

        public void SetDeviceToDisplay(APDevice.IDeviceDescription devDesc, bool bVendorSpecific, string stEmptyDisplayInfotext)
        {
            if (devDesc != null)
            {
                _iconPictureBox.Visible = true;
                Icon icon = devDesc.DeviceInfo.Icon;
                if (icon != null)
                {
                    _iconPictureBox.Image = icon.ToBitmap();
                }
                else
                {
                    _iconPictureBox.Image = Bitmap.FromHicon(DeviceIcon.Handle);
                }

                _imagePictureBox.Visible = true;
                Image image = devDesc.DeviceInfo.Image;
                if (image == null)
                {
                    image = APEnvironment.Engine.ResourceManager.GetBitmap(GetType(), "_3S.ElreVia.HMIProjectWizard.Resources.DefaultDeviceBitmap.bmp");
                }
                _imagePictureBox.Image = image;
                // Images smaller than the box in both dimensions are shown at their own size,
                // centred; anything else is scaled to fit. Example: a 48x48 image in a 100x80 box
                // is centred, while a 120x60 one is zoomed.
                if (image.Height < _imagePictureBox.Size.Height && image.Width < _imagePictureBox.Size.Width)
                {
                    _imagePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
                }
                else
                {
                    _imagePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                }

                // Cleared first so the text starts at the top; each AddRichText call inserts at
                // the caret, so the lines appear in call order.
                _richTextBox.Clear();
                _richTextBox.SelectionAlignment = HorizontalAlignment.Left;
                Core.Device.IDeviceIdentification ident = devDesc.DeviceIdentification;
                APDevice.IDeviceInfo devDescInfo = devDesc.DeviceInfo;
                AddRichText(_richTextBox, Strings.DeviceInformationName, devDescInfo.Name);
                AddRichText(_richTextBox, Strings.DeviceInformationVendor, devDescInfo.Vendor);
                // Groups come from vendor families when bVendorSpecific is true, otherwise from
                // device categories.
                AddRichText(_richTextBox, Strings.DeviceInformationGroups, GetGroupsString(devDesc, bVendorSpecific));
                AddRichText(_richTextBox, Strings.DeviceInformationVersion, ident.Version);
                AddRichText(_richTextBox, Strings.DeviceInformationModelNumber, devDescInfo.OrderNumber);
                AddRichText(_richTextBox, Strings.DeviceInformationDescription, devDescInfo.Description);
            }
            else
            {
                SetEmptyDisplay(stEmptyDisplayInfotext);
            }
        }

        public void SetEmptyDisplay(string stDisplayInfo)
        {
            _iconPictureBox.Visible = false;
            _imagePictureBox.Visible = false;
            _richTextBox.Clear();
            // Alignment and font set on the empty selection apply to the text inserted next.
            _richTextBox.SelectionAlignment = HorizontalAlignment.Center;                
            using (Font font = new Font(this.Font, FontStyle.Italic))
            {
                _richTextBox.SelectionFont = font;
                _richTextBox.SelectedText = stDisplayInfo;
            }
        }

        private static string GetGroupsString(APDevice.IDeviceDescription deviceDescription, bool bVendorSpecific)
        {
            StringBuilder sb = new StringBuilder();
            bool bFirstIter = true;
            if (bVendorSpecific)
            {
                string[] families = deviceDescription.DeviceInfo.Families;
                if (families != null)
                {
                    foreach (string id in families)
                    {
                        // A separator is added before each entry once a name has been written. A
                        // failed or missing lookup adds no name but can still leave a separator.
                        if (bFirstIter == false)
                            sb.Append(", ");
                        try
                        {
                            APDevice.IDeviceFamily devGroup = APEnvironment.DeviceRepository.GetDeviceFamily(id);
                            if (devGroup != null)
                            {
                                sb.Append(devGroup.Name);
                                bFirstIter = false;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else
            {
                int[] categories = deviceDescription.DeviceInfo.Categories;
                if (categories != null)
                {
                    foreach (int cat in categories)
                    {
                        if (bFirstIter == false)
                            sb.Append(", ");
                        try
                        {
                            APDevice.IDeviceCategory devGroup = APEnvironment.DeviceRepository.GetDeviceCategory(cat);
                            if (devGroup != null)
                            {
                                sb.Append(devGroup.Name);
                                bFirstIter = false;
                            }
                        }
                        catch
                        { }
                    }
                }
            }
            // Trimming removes a separator left at the end when the last lookups fail. Example:
            // families A and B where only A resolves give "A, ", which becomes "A".
            return sb.ToString().Trim(' ', ',');
        }

        private void AddRichText(RichTextBox textBox, string stCaption, string stValue)
        {
            using (Font boldFont = new Font(this.Font, FontStyle.Bold))
            {
                textBox.SelectionFont = boldFont;
                // The caption goes in bold followed by a space, then the value in the control's
                // regular font and a line break.
                textBox.SelectedText = stCaption + " ";
                textBox.SelectionFont = this.Font;
                textBox.SelectedText = stValue + "\n";
            }
        }
        #endregion Methods

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceInfoControl));
            _richTextBox = new RichTextBox();
            _iconPictureBox = new PictureBox();
            _imagePictureBox = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)_iconPictureBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_imagePictureBox).BeginInit();
            SuspendLayout();
            // 
            // _richTextBox
            // 
            resources.ApplyResources(_richTextBox, "_richTextBox");
            _richTextBox.BackColor = SystemColors.Control;
            _richTextBox.BorderStyle = BorderStyle.None;
            _richTextBox.Name = "_richTextBox";
            _richTextBox.ReadOnly = true;
            // 
            // _iconPictureBox
            // 
            resources.ApplyResources(_iconPictureBox, "_iconPictureBox");
            _iconPictureBox.Name = "_iconPictureBox";
            _iconPictureBox.TabStop = false;
            // 
            // _imagePictureBox
            // 
            resources.ApplyResources(_imagePictureBox, "_imagePictureBox");
            _imagePictureBox.Name = "_imagePictureBox";
            _imagePictureBox.TabStop = false;
            // 
            // DeviceInfoControl
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            Controls.Add(_richTextBox);
            Controls.Add(_iconPictureBox);
            Controls.Add(_imagePictureBox);
            Name = "DeviceInfoControl";
            ((System.ComponentModel.ISupportInitialize)_iconPictureBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)_imagePictureBox).EndInit();
            ResumeLayout(false);
        }

        #endregion Designer
    }
}
