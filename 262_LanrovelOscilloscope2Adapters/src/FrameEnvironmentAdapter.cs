using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;

namespace Lanrovel.Oscilloscope2.Adapters
{
    /// <summary>
    /// The oscilloscope's view of the engineering frame, shared by all tools (written from the
    /// tools' and views' calls): its temporary folder, regional culture and configuration, its
    /// error messages (a quiet error goes to the trace only), and a printed page's footer. The
    /// frame has no project file storage, large icon set or resources of its own for the
    /// oscilloscope, so the views keep theirs.
    /// </summary>
    internal sealed class FrameEnvironmentAdapter : IFrameEnvironmentAdapter
    {
        private static FrameEnvironmentAdapter instance;

        private readonly ITracing tracing = SystemManager.GetTracing(typeof(FrameEnvironmentAdapter));

        private FrameEnvironmentAdapter()
        {
        }

        public static FrameEnvironmentAdapter GetInstance()
        {
            return instance ?? (instance = new FrameEnvironmentAdapter());
        }

        public object FrameApplicationWindow => Form.ActiveForm;

        public string TemporaryDirectoryPath => SystemManager.TemporaryDirectory.FullName;

        public string WorkingDirectoryPath => Environment.CurrentDirectory;

        public IResourceProvider ResourceProvider => null;

        public bool IsProjectRepositoryAvailable => false;

        public bool IsLargeIconSetPreferred => false;

        public bool IsViewOnlyModeActive => false;

        public bool IsExternalSymbolFileLoadOptionActive => false;

        public bool IsAutomotiveAddOnInstalled => false;

        public CultureInfo RegionalCulture => CultureSettings.RegionalSettings;

        public int PanelBoxBackgroundColor => SystemColors.Control.ToArgb();

        public int PanelBoxLineColor => SystemColors.ControlDark.ToArgb();

        public int ActiveFilterBackgroundColor => SystemColors.Info.ToArgb();

        /// <summary>
        /// Writes the footer (name left, pages right) on the last line of the rectangle and
        /// returns the rest above it.
        /// </summary>
        public RectangleF PrintDocumentFrame(RectangleF rectF, Graphics graphics, string pages, string footerName)
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 8f))
            {
                float height = font.GetHeight(graphics);
                var footer = new RectangleF(rectF.Left, rectF.Bottom - height, rectF.Width, height);
                graphics.DrawString(footerName ?? string.Empty, font, Brushes.Black, footer);
                graphics.DrawString(pages ?? string.Empty, font, Brushes.Black, footer, new StringFormat { Alignment = StringAlignment.Far });
                return new RectangleF(rectF.Left, rectF.Top, rectF.Width, rectF.Height - height);
            }
        }

        public void SetGlobalToolOptionValue(string key, string value)
        {
            SystemManager.GetService<IConfiguration>().SetValue(StorageOption.ApplicationUser, key, value);
        }

        public string GetGlobalToolOptionValue(string key, string defaultValue)
        {
            return SystemManager.GetService<IConfiguration>()?.GetValue(key, defaultValue) ?? defaultValue;
        }

        public void ShowError(string text)
        {
            MessageBox.Show(FrameApplicationWindow as IWin32Window, text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowError(string text, Exception exception)
        {
            ShowError(text + Environment.NewLine + exception?.Message);
        }

        public void ShowQuietError(string text)
        {
            tracing.Error(text);
        }

        public void ShowQuietError(string text, Exception exception)
        {
            tracing.Exception(text, exception);
        }
    }
}
